/*
 * Sends a numeric message id to the peer at mTargetIp on port 13852 using service code 73. run
 * builds the header, connects, writes the header and then the id through
 * Conversion.Int32ToBytesBE, and closes without reading a reply. Errors are written to the console
 * and not passed on.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.IO;

using ZallaRia.bean;
using ZallaRia.common;

namespace ZallaRia.net {
	public class SendShortMessage {
		
		private string mTargetIp;
		private int mMessageId;
        
        private Socket mSocket;
		private string mUid;
		private string mIp;
        
        public SendShortMessage(string targetIp, int msgId, string uid, string ip)
        {
            mTargetIp = targetIp;
            mMessageId = msgId;

			this.mUid = uid;
			this.mIp = ip;
        }
        
        /// <summary>
        /// The state argument is ignored. The header is built before Connect, so a connect failure
        /// leaves only the console log.
        /// </summary>
        public void run (object obj)
        {
            NetworkStream ns = null;
            BinaryWriter bw = null;
            BinaryReader br = null;
            try
            {
                IPAddress target = IPAddress.Parse(mTargetIp);
                
				IPEndPoint endPoint = new IPEndPoint(target, 13852);
                
				mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

				Header header = new Header ();
				header.setPrefix ("QWER");
				header.setVersion ("1.00");
				header.setUid (mUid);
				header.setIp (mIp);
				header.setService (73);

                mSocket.Connect(endPoint);

                ns = new NetworkStream(mSocket);
				bw = new BinaryWriter(ns);
				br = new BinaryReader(ns);
                
				bw.Write (header.getBytes());
				bw.Flush();

                bw.Write(Conversion.Int32ToBytesBE(mMessageId));
                bw.Flush();
            }
            catch (SocketException e)
            {
                // Socket errors and all other exceptions are logged the same way, and neither is
                // rethrown.
                Console.WriteLine("SendShortMessage exception : " + e.ToString());
            }
            catch (Exception e)
            {
                Console.WriteLine("SendShortMessage exception : " + e.ToString());
            }
            finally
            {
                // Failures while closing are logged rather than thrown out of run.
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
                        // Clearing the field drops the reference to the closed socket once run is
                        // done with it.
                        mSocket = null;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("ContentListClient final exception : " + e.ToString());
                }
            }
        }
    }
}
