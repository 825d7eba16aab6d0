/*
 * Polls a peer on port 13862 for its playback position using service code 81, with an empty uid
 * and ip in the header. A status byte of 1 is followed by position, volume and a one-byte play
 * flag, which go to handler as a PlayBean with code 3. Any other status raises message 83 on
 * tcpHandler with the target address and uid. Exceptions are swallowed without any callback.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.IO;

using System.Windows.Forms;

using ZallaRia.widget;
using ZallaRia.bean;
using ZallaRia.common;

namespace ZallaRia.net {
	internal class RequestCurrentPostion {

		public delegate void hostThumbEventHandler(int message, object obj);
		/// <summary>
		/// This is used only when the status is 1, and must be set before run in that case.
		/// </summary>
		public hostThumbEventHandler handler = null;

		/// <summary>
		/// This is used only when the status is not 1. The event carries the target address in Obj1
		/// and the uid in Obj2.
		/// </summary>
		public TcpServer.tcpEventHandler tcpHandler = null;

        private string targetIp;
		private string uid;
		private Socket mSocket;
        
        public RequestCurrentPostion (string targetIp, string uid)
        {
            this.targetIp = targetIp;
			this.uid = uid;
        }
        
        public void run ()
        {
            NetworkStream ns = null;
            BinaryReader br = null;
            BinaryWriter bw = null;
            try
            {
                IPAddress target = IPAddress.Parse(targetIp);
                IPEndPoint endPoint = new IPEndPoint(target, 13862);
                mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                mSocket.Connect(endPoint);

                ns = new NetworkStream(mSocket);
                bw = new BinaryWriter(ns);
                br = new BinaryReader(ns);

                Header header = new Header ();
				header.setPrefix ("QWER");
				header.setVersion ("1.00");
				header.setUid ("");
				header.setIp ("");
				header.setService (81);
				bw.Write (header.getBytes());
				bw.Flush();

				// If the peer closes before sending the status, ReadBytes returns an empty array
				// and indexing it throws. The empty catch then ends run with no callback.
				byte[] state = br.ReadBytes (1);
				if (state [0] == 1) {
					int position = Conversion.ToInt32 (br.ReadBytes (4));
					int volume = Conversion.ToInt32 (br.ReadBytes (4));
					byte[] isPlay = br.ReadBytes (1);

					PlayBean playBean = new PlayBean ();
					playBean.Position = position;
					playBean.Volume = volume;
					// The flag is handed over as the raw one-byte array, not as a bool.
					playBean.setPlay (isPlay);

					handler(3, playBean);
				} else {
					TcpArgBean arg = new TcpArgBean ();
					arg.Msg = 83;
					arg.Obj1 = targetIp;
					arg.Obj2 = uid;
					tcpHandler(arg);
				}
            }
            catch (Exception e)
            {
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
