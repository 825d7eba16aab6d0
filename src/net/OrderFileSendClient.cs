/*
 * Sends a single file path to the peer at mib's address on port 13852 under service code 72, then
 * closes without reading a reply. Unlike the list sender, it writes the UTF-16LE path first,
 * before the sender address, uid and mime, which are padded to 15, 12 and 8 characters.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.IO;

using ZallaRia.bean;
using ZallaRia.common;

namespace ZallaRia.net
{
	internal class OrderFileSendClient {
		
		MyInfoBean mib = null;
		private string filepath;
		private string uid;
		private string ip;
        private Socket mSocket;
		private string mime;

		public OrderFileSendClient(MyInfoBean mib, string filepath, string ip, string uid, string mime) {
			this.mib = mib;
			this.filepath = filepath;
			this.ip = ip;
			this.uid = uid;
			this.mime = mime;
		}
        
        /// <summary>
        /// The state argument is ignored. Errors while connecting or writing are logged to the
        /// console and raise no callback, so the caller gets no signal of a failed send.
        /// </summary>
        public void run (Object obj)
        {
            NetworkStream ns = null;
            BinaryReader br = null;
            BinaryWriter bw = null;
            try
            {
				IPAddress target = IPAddress.Parse(mib.getIp());
                
				IPEndPoint endPoint = new IPEndPoint(target, 13852);
                
				mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // This sets a three-second limit on reads, though nothing is read here.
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
				header.setService (72);
				bw.Write (header.getBytes());
				bw.Flush();

				// The same UTF-16LE name conversion as the list sender is applied, but here to the
				// whole path as given.
				Utils.writeUTFUnicode (bw, Utils.getUTF16LEFilename (filepath));
                bw.Flush();
				
				Utils.writeUTF (bw, string.Format ("{0,-15}", ip));
				bw.Flush();
				
				Utils.writeUTF (bw, string.Format ("{0,-12}", uid));
				bw.Flush();

				Utils.writeUTF(bw, string.Format("{0,-8}", mime));
				bw.Flush();
            }
            catch (Exception e)
            {
                Console.WriteLine("OrderFileSendClient exception : " + e.ToString());
            }
            finally
            {
                // Close failures are caught and dropped, so cleanup never throws out of run.
                try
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
                catch (Exception e)
                {
                }
            }
        }
    }
}
