/*
 * Stands in for the main window around this PC's TCP server. The constructor starts the server
 * with Transfer as the transfer-lookup callback and Handle as the event callback. Tests follow
 * what the server reports through Events or WaitFor. Transfer keeps TransferInfoBeans in a
 * TransferManager keyed by the bean's string, and Handle renames finished temp files and clears
 * the busy state. Dispose stops the server so its fixed port is freed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ZallaRia.bean;
using ZallaRia.common;
using ZallaRia.net;

namespace ZallaRia.Tests
{
    /// <summary>
    /// This PC's servers as ServerManager starts them, with the transfer bookkeeping Form1 does in
    /// callbackTransferInfo and tcpServerEventHandler: register and look up transfers, move a
    /// received .wc to its name, and end the busy state.
    /// </summary>
    internal sealed class PeerGlue : IDisposable
    {
        /// <summary>
        /// This is the server's own uid, and tests use it both as the target uid and as the peer
        /// they address.
        /// </summary>
        public const string Uid = "100000000001";
        public readonly ServerManager Servers = new ServerManager();
        public readonly TransferManager Transfers = new TransferManager();
        public readonly List<TcpArgBean> Events = new List<TcpArgBean>();
        /// <summary>
        /// Optional hook that runs on the raising thread after each event is recorded. Tests use it
        /// to act in the middle of a transfer.
        /// </summary>
        public Action<TcpArgBean> OnEvent;

        public PeerGlue()
        {
            MyInfoBean me = new MyInfoBean();
            me.setUid(Uid);
            me.setIp("127.0.0.1");
            Servers.startTcpServer(me, Transfer, Handle);
        }

        /// <summary>
        /// Each REGISTER_ message stores the bean and returns null, and GET_TRANSFERINFO returns
        /// the stored bean. Any other message gets null.
        /// </summary>
        public TransferInfoBean Transfer(TcpArgBean bean)
        {
            switch (bean.Msg)
            {
                case Const.TcpMsgEvent.REGISTER_SEND_FILE:
                case Const.TcpMsgEvent.REGISTER_SEND_FILELIST:
                case Const.TcpMsgEvent.REGISTER_RECEIVE_FILE:
                case Const.TcpMsgEvent.REGISTER_RECEIVE_FILELIST:
                    Transfers.put(bean.Str, (TransferInfoBean)bean.Obj1);
                    return null;
                case Const.TcpMsgEvent.GET_TRANSFERINFO:
                    return Transfers.get(bean.Str, (TransferInfoBean)bean.Obj1);
            }
            return null;
        }

        public void Handle(TcpArgBean bean)
        {
            if (bean.Msg == Const.TcpMsgEvent.END_RECEIVE_FILE_ITEM || bean.Msg == Const.TcpMsgEvent.END_RECEIVE_FILE)
            {
                List<FileInfoBean> fibs = ((TransferInfoBean)bean.Obj1).getFibList();
                // END_RECEIVE_FILE refers to the last file in the list. END_RECEIVE_FILE_ITEM
                // refers to the one at Arg1 - 1, so Arg1 counts from 1: Arg1 of 2 selects index 1,
                // the second file.
                string name = fibs[bean.Msg == Const.TcpMsgEvent.END_RECEIVE_FILE ? fibs.Count - 1 : bean.Arg1 - 1].getFilename();
                // The move happens only if the temp file exists. File.Move throws if a file with
                // the target name is already there.
                if (File.Exists(Utils.getTempFilename(name))) File.Move(Utils.getTempFilename(name), name);
            }
            if (bean.Msg == Const.TcpMsgEvent.END_RECEIVE_FILE || bean.Msg == Const.TcpMsgEvent.ERROR_RECEIVE_FILE)
            {
                // Both the end and the error message return the server to NORMAL, so the next
                // sender is not refused as busy.
                Servers.setState(Const.TCPState.NORMAL);
            }
            lock (Events) { Events.Add(bean); }
            if (OnEvent != null) OnEvent(bean);
        }

        /// <summary>
        /// Polls every 50 ms. Any matching event recorded before the call also counts, so one wait
        /// cannot tell repeated transfers apart.
        /// </summary>
        public bool WaitFor(int msg, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                lock (Events) { if (Events.Exists(e => e.Msg == msg)) return true; }
                Thread.Sleep(50);
            }
            return false;
        }

        public void Dispose()
        {
            Servers.stop(ServerManager.SERVER_TCP);
        }
    }
}
