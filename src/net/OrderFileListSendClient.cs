/*
 * Sends a list of file names to the peer at mib's address on port 13852 under service code 85,
 * without reading any reply. After the header come the sender address padded to 15 characters, the
 * uid padded to 12, the mime padded to 8, the entry count and then each name in UTF-16LE. Failures
 * are only written to the console.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.IO;

using ZallaRia.bean;
using ZallaRia.common;

namespace ZallaRia.net {
	internal class OrderFileListSendClient {
		
		MyInfoBean mib = null;
		private string mime;
		private string uid;
		private string ip;
        private Socket mSocket;
		private string[] list = null;

		public OrderFileListSendClient(MyInfoBean mib, string[] list, string ip, string uid, string mime) 
		{
			this.mib = mib;
			this.uid = uid;
			this.ip = ip;
			this.list = list;
			this.mime = mime;
		}
        
        /// <summary>
        /// The state argument is ignored, which lets the method serve as a thread or pool callback.
        /// A null list fails after the header and padded fields have already been sent, and the
        /// exception is only logged.
        /// </summary>
        public void run (object b)
        {
            NetworkStream ns = null;
            BinaryReader br = null;
            BinaryWriter bw = null;
            try
            {
				IPAddress target = IPAddress.Parse(mib.getIp());
                
				IPEndPoint endPoint = new IPEndPoint(target, 13852);
                
				mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // This sets a three-second limit on reads, though this method reads nothing
                // itself.
                mSocket.ReceiveTimeout = 3 * 1000;
				mSocket.Connect(endPoint);
                
				ns = new NetworkStream(mSocket);
				bw = new BinaryWriter(ns);
				br = new BinaryReader(ns);

				Header header = new Header ();
				header.setPrefix ("QWER");
				header.setVersion ("1.00");
				header.setUid (uid);
				header.setIp (ip);
				header.setService (85);
				bw.Write (header.getBytes());
				bw.Flush();

				Utils.writeUTF (bw, string.Format ("{0,-15}", ip));
                bw.Flush();

				Utils.writeUTF (bw, string.Format ("{0,-12}", uid));
				bw.Flush();

				Utils.writeUTF (bw, string.Format ("{0,-8}", mime));
				bw.Flush();

				// The count goes out before the names, so they follow a known number of entries.
				// An empty list sends a count of 0 and no names.
				bw.Write(Conversion.Int32ToBytesBE(list.Length));
				bw.Flush();
				
				foreach (string tmp in list) {
					// Each name is flushed on its own, in the order the array holds them.
					Utils.writeUTFUnicode (bw, Utils.getUTF16LEFilename (tmp));
					bw.Flush();
				}
            }
            catch (Exception e)
            {
                Console.WriteLine("OrderFileListSendClient exception : " + e.ToString());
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
