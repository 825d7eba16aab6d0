using System;
using System.Net;
using System.Net.Sockets;

using ZallaRia.bean;

namespace ZallaRia.hostfinder
{
    /// <summary>
    /// Announces this PC once: the whole header, with its DataBean as data, in one datagram to the
    /// broadcast address. HostFinder repeats the announcement while it runs.
    /// </summary>
    public class FinderClient
    {
        private String mBroadcastIp = null;
        private int mPort;
        private Header mHeader = null;

        public FinderClient(String broadcastIp, int port, Header header)
        {
            this.mBroadcastIp = broadcastIp;
            this.mPort = port;
            this.mHeader = header;
        }

        public void start()
        {
            UdpClient udp = null;
            try
            {
                udp = new UdpClient();
                udp.EnableBroadcast = true;
                byte[] bytes = mHeader.getBytes();
                udp.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Parse(mBroadcastIp), mPort));
            }
            catch (Exception e)
            {
                Console.WriteLine("FinderClient exception : " + e.ToString());
            }
            finally
            {
                if (udp != null) udp.Close();
            }
        }
    }
}
