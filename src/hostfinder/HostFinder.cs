using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using ZallaRia.bean;
using ZallaRia.common;

namespace ZallaRia.hostfinder
{
    /// <summary>
    /// Finds the hosts on the LAN over UDP. Every PERIOD ms it broadcasts its own header and drops
    /// the hosts silent for three periods. A
    /// newcomer gets the own header back as ECHO, so both sides know each other at once. A new own
    /// header hands the known hosts on again, as HostPanel filters them by the own password.
    /// </summary>
    public class HostFinder
    {
        public static event ExternHandler SendExternEvent;

        private const int PERIOD = 3000;

        private Header mHeader = null;
        private volatile UdpClient mUdp = null;
        private volatile bool mAnnounce = false;
        private Dictionary<string, Header> mHostMap = new Dictionary<string, Header>();
        private Dictionary<string, long> mTimeMap = new Dictionary<string, long>();
        private readonly Object syncLock = new Object();

        /// <summary>
        /// Form1 hands in its TransferManager; hosts are dropped on silence alone, so that Form1's
        /// REMOVE_HOST handler can cancel the transfers registered with them.
        /// </summary>
        public HostFinder(TransferManager transferMgr)
        {
        }

        /// <summary>
        /// Binds the port and announces. While running it only takes the header and announces
        /// again.
        /// </summary>
        public void start(Header myHeader)
        {
            lock (syncLock)
            {
                mHeader = myHeader;
                mAnnounce = true;
                if (mUdp != null)
                {
                    return;
                }
                try
                {
                    UdpClient udp = new UdpClient();
                    udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    udp.Client.ReceiveTimeout = 500;
                    udp.EnableBroadcast = true;
                    udp.Client.Bind(new IPEndPoint(IPAddress.Any, Const.Port.UDP));
                    mUdp = udp;
                    Thread thread = new Thread(new ParameterizedThreadStart(run));
                    thread.IsBackground = true;
                    thread.Start(udp);
                }
                catch (Exception e)
                {
                    Console.WriteLine("HostFinder start exception : " + e.ToString());
                }
            }
        }

        public void stop()
        {
            lock (syncLock)
            {
                if (mUdp != null)
                {
                    mUdp.Close();
                    mUdp = null;
                }
                mHostMap.Clear();
                mTimeMap.Clear();
            }
        }

        public void setHeader(Header header)
        {
            mHeader = header;
            mAnnounce = true;
        }

        public Header getHeaderFromUid(String uid)
        {
            Header header = null;
            lock (syncLock)
            {
                mHostMap.TryGetValue(uid, out header);
            }
            return header;
        }

        private void run(Object obj)
        {
            UdpClient udp = (UdpClient)obj;
            IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
            long lastSend = 0;
            while (udp == mUdp)
            {
                try
                {
                    if (mAnnounce || Utils.CurrentTimeMillis() - lastSend >= PERIOD)
                    {
                        lastSend = Utils.CurrentTimeMillis();
                        expire(mAnnounce);
                        mAnnounce = false;
                        // The header is changed in place by its owner, so it is read at each send.
                        byte[] bytes = mHeader.getBytes();
                        IPAddress broadcast = IPAddress.Parse(Conversion.getBroadcastIP(mHeader.getIp()));
                        udp.Send(bytes, bytes.Length, new IPEndPoint(broadcast, Const.Port.UDP));
                    }
                    receive(udp, udp.Receive(ref remote), remote);
                }
                catch (Exception)
                {
                    // Receive timeouts land here too. Closing the socket in stop ends the loop.
                }
            }
        }

        private void receive(UdpClient udp, byte[] packet, IPEndPoint remote)
        {
            // Fewer than 50 bytes make setBytes throw, which run catches.
            Header header = new Header();
            header.setBytes(packet);
            String uid = header.getUid();
            // Own broadcasts come back to this socket as well.
            if (!header.getPrefix().Equals(Const.AppInfo.PREFIX) || uid.Equals(mHeader.getUid()))
            {
                return;
            }
            bool isNew;
            bool isChanged;
            Dictionary<string, Header> hosts;
            lock (syncLock)
            {
                if (udp != mUdp)
                {
                    return;
                }
                Header old = null;
                isNew = !mHostMap.TryGetValue(uid, out old);
                isChanged = isNew || !old.getIp().Equals(header.getIp()) || !old.getData().SequenceEqual(header.getData());
                mHostMap[uid] = header;
                mTimeMap[uid] = Utils.CurrentTimeMillis();
                hosts = new Dictionary<string, Header>(mHostMap);
            }
            if (isNew && header.getService() != Const.HostFinderMsg.ECHO)
            {
                Header echo = new Header();
                echo.setBytes(mHeader.getBytes());
                echo.setService(Const.HostFinderMsg.ECHO);
                byte[] bytes = echo.getBytes();
                udp.Send(bytes, bytes.Length, new IPEndPoint(remote.Address, Const.Port.UDP));
            }
            if (isChanged)
            {
                sendEvent(hosts, ExternMessageID.ADD_HOST);
            }
        }

        private void expire(bool refresh)
        {
            List<string> lost = new List<string>();
            Dictionary<string, Header> hosts;
            lock (syncLock)
            {
                foreach (KeyValuePair<string, long> item in mTimeMap)
                {
                    // A cancelled transfer stays registered, and Form1 cancels a running one on REMOVE_HOST.
                    if (Utils.CurrentTimeMillis() - item.Value > PERIOD * 3)
                    {
                        lost.Add(item.Key);
                    }
                }
                foreach (string uid in lost)
                {
                    mHostMap.Remove(uid);
                    mTimeMap.Remove(uid);
                }
                hosts = new Dictionary<string, Header>(mHostMap);
            }
            foreach (string uid in lost)
            {
                sendEvent(uid, ExternMessageID.REMOVE_HOST);
            }
            if (lost.Count > 0 || refresh)
            {
                sendEvent(hosts, ExternMessageID.ADD_HOST);
            }
        }

        private void sendEvent(Object obj, int message)
        {
            try
            {
                ExternHandler handler = SendExternEvent;
                if (handler != null)
                {
                    handler(obj, message, 0);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("HostFinder event exception : " + e.ToString());
            }
        }
    }
}
