/*
 * Asks the peer at targetIp on port 13852, under service code 84, for the file list entry at
 * index. After the header it sends the local address, uid and mime, padded to 15, 12 and 8
 * characters, then the index, and reads no reply. If any step throws, the caller's TcpArgBean is
 * reused with Msg set to 251 and passed to eventHandler.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.IO;

using ZallaRia.bean;
using ZallaRia.common;
using ZallaRia.widget;

namespace ZallaRia.net {
	internal class ReceiveFileList {

		public delegate void tcpEventHandler (TcpArgBean arg);
		/// <summary>
		/// This field is typed with TcpServer's delegate rather than the nested one. It must be set
		/// before run, because the catch calls it without a null check.
		/// </summary>
		public TcpServer.tcpEventHandler eventHandler = null;
        private string mTargetIp;
		private int index;
		private string ip;
		private string uid;
		private string mime;

		/// <summary>
		/// The caller owns this object and it is changed in place on failure, so the caller sees
		/// Msg turned to 251.
		/// </summary>
		private TcpArgBean arg = null;

        private Socket mSocket;

        public ReceiveFileList(string targetIp, int index, string ip, string uid, string mime, TcpArgBean arg)
        {
            mTargetIp = targetIp;
            this.index = index;
            this.ip = ip;
            this.uid = uid;

            this.mime = mime;
			this.arg = arg;
        }

        /// <summary>
        /// The state argument is ignored. Only the failure path raises an event; a successful send
        /// returns silently.
        /// </summary>
        public void run (Object obj)
        {
            NetworkStream ns = null;
            BinaryReader br = null;
            BinaryWriter bw = null;
            try
            {
                IPAddress target = IPAddress.Parse(mTargetIp);
                IPEndPoint endPoint = new IPEndPoint(target, 13852);
                mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                mSocket.Connect(endPoint);

                ns = new NetworkStream(mSocket);
                bw = new BinaryWriter(ns);
                br = new BinaryReader(ns);
                
                Header header = new Header ();
				header.setPrefix ("QWER");
				header.setVersion ("1.00");
				header.setUid (uid);
				header.setIp (ip);
				header.setService (84);
				bw.Write (header.getBytes());
				bw.Flush();

				Utils.writeUTF (bw, string.Format ("{0,-15}", ip));
                bw.Flush();

				Utils.writeUTF (bw, string.Format ("{0,-12}", uid));
				bw.Flush();

				Utils.writeUTF (bw, string.Format ("{0,-8}", mime));
				bw.Flush();

				// The index is written last, after the padded fields, through
				// Conversion.Int32ToBytesBE.
				bw.Write(Conversion.Int32ToBytesBE(index));
				bw.Flush();
            }
            catch (Exception e)
            {
				arg.Msg = 251;
				eventHandler (arg);
            }
            finally
            {
                if (bw != null)
                {
                    bw.Close();
                }

                if (br != null)
                {
                    br.Close();
                }

                if (ns != null)
                {
                    ns.Close();
                }

                if (mSocket != null)
                {
                    mSocket.Close();
                }
            }
        }
    }
}
