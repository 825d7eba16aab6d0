/*
 * Sends one local file to a peer over TCP on port 13852 and reports its progress through
 * callbacks. run connects to the address in mib and registers the transfer with transferHandler.
 * It then writes a header with service code 53, followed by the sender address and mime fields,
 * and reads a 4-byte reply code. A reply of 1 ends the exchange with only a notice. Any other
 * value makes run send the UTF-16LE name, the length and then the file body in 32 KiB chunks,
 * raising progress, cancel and completion events on eventHandler along the way. The remaining
 * members are self-contained string and bit helpers.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

using ZallaRia.bean;
using ZallaRia.common;

namespace ZallaRia.net
{
    class FileSendClient
    {

        public delegate void tcpEventHandler (TcpArgBean arg);
        /// <summary>
        /// This field uses TcpServer's delegate type rather than the nested tcpEventHandler. run
        /// invokes it without a null check, so it must be assigned before run starts.
        /// </summary>
        public TcpServer.tcpEventHandler eventHandler = null;
        
		private MyInfoBean mib;
        private FileInfo fileInfo;
        private string uid;
        private string oIp;
        private Socket mSocket;
		private string mime = null;
        
		/// <summary>
		/// run calls this once, right after connecting, so setTransferHandler must supply it first.
		/// </summary>
		private deleTransferInfo transferHandler = null;
        
        public FileSendClient(MyInfoBean mib, FileInfo fileInfo, string uid, string oIp, string mime)
        {
            this.mib = mib;
            this.fileInfo = fileInfo;
            this.oIp = oIp;
			this.mime = mime;
			this.uid = uid;
		}
        
        /// <summary>
        /// The unused state object lets this run as a thread or pool callback. Any failure in the
        /// handshake reaches the outer catch, which raises 250. A connect failure gets there before
        /// transferInfo has its uid or file entry.
        /// </summary>
        public void run (Object obj)
        {
            NetworkStream ns = null;
            BinaryReader br = null;
            BinaryWriter bw = null;
            int num = 0;
            TransferInfoBean transferInfo = new TransferInfoBean();
            try
            {
                IPAddress target = IPAddress.Parse(mib.getIp());

                IPEndPoint endPoint = new IPEndPoint(target, 13852);

                mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                mSocket.Connect(endPoint);

                ns = new NetworkStream(mSocket);
                bw = new BinaryWriter(ns);
                br = new BinaryReader(ns);
                transferInfo.setUid(mib.getUid());
                transferInfo.setDirection("S");

                FileInfoBean fib = new FileInfoBean();
                fib.setFilename(fileInfo.Name);
				fib.setTotalSize (fileInfo.Length);
                fib.setDirection("S");
				fib.setTo(mib.getUid());
                // The socket is handed to the file entry so that code holding the entry can reach
                // the connection.
                fib.setSocket(mSocket);
                transferInfo.addFibList(fib);

                TcpArgBean arg = new TcpArgBean();
                arg.Msg = 201;
                arg.Str = "S";
                arg.Obj1 = transferInfo;
                transferHandler(arg);
                
                Header header = new Header();
                header.setPrefix("QWER");
                header.setVersion("1.00");
                header.setUid(uid);
                header.setIp(oIp);
                header.setService(53);

                byte[] headerBytes = header.getBytes();
                bw.Write(headerBytes);
                bw.Flush();

                Utils.writeUTF (bw, string.Format ("{0,-15}", oIp));
                bw.Flush();

                Utils.writeUTF(bw, string.Format("{0,-8}", mime));
                bw.Flush();

                // This blocks until the peer answers. The value chooses between the overwrite
                // notice and the body transfer below.
                byte[] replyCodeBytes = br.ReadBytes(4);
                num = Conversion.ToInt32(replyCodeBytes);
                if (num == 1)
                {
					// File Overwrite 
					arg = new TcpArgBean();
					arg.Msg = 240;
					arg.Str = mib.getUid();
					arg.Obj1 = transferInfo;
					eventHandler(arg);
				} else {
					// File Not Exist
					arg = new TcpArgBean();
					arg.Msg = 203;
					arg.Str = mib.getUid();
					arg.Obj1 = transferInfo;
					arg.Obj2 = mib.getIp();
					eventHandler (arg);

					Utils.writeUTFUnicode (bw, Utils.getUTF16LEFilename (fileInfo.Name));
					bw.Flush();
					Utils.writeLong(bw, fileInfo.Length);
					bw.Flush();
					
					FileStream fis = null;
					try {
						fis = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read);
						byte[] array = new byte[32768];
						long accumulated = 0;
						long now = Utils.CurrentTimeMillis();
						long readCount = 0;
						long lastCheckTime = 0;
						
						// The loop stops at end of file, on cancel, or once accumulated reaches
						// the length captured in fileInfo. For an empty file the body never runs,
						// so no progress event fires and the state is not set to 2, but the
						// completion event still follows.
						while ((readCount = fis.Read(array, 0, 32768)) > 0) {
							// This is checked before each chunk is written, so a cancel set on the
							// entry or the transfer from elsewhere takes effect within one 32 KiB
							// chunk.
							if (fib.getState() < 0 || fileInfo.Exists == false || transferInfo.getState() < 0) {
								// user request cancel
								fib.setState (-2);
								transferInfo.setState (-2);

								// notify user cancel
								TcpArgBean arg2 = new TcpArgBean ();
								arg2.Msg = 250;
								arg2.Str = mib.getUid ();
								arg2.Obj1 = transferInfo;
								eventHandler (arg2);
								break;
							}
							
							bw.Write(array, 0, (int)readCount);
							accumulated += readCount;
							fib.setTransferedSize (accumulated);
							
							lastCheckTime = Utils.CurrentTimeMillis ();
							
							// Progress events are limited to one per 100 ms or more, rather than
							// one per chunk.
							if (lastCheckTime - now > 100) {
								now = lastCheckTime;

								TcpArgBean arg2 = new TcpArgBean ();
								arg2.Msg = 211;
								arg2.Str = mib.getUid ();
								arg2.Obj1 = fib;
								// The percentage comes from bytes sent: 16384 of 65536 gives 25.
								// Multiplying before dividing keeps whole-percent precision, and
								// the long arithmetic holds large file sizes.
								arg2.Arg1 = (int)((accumulated*100)/fib.getTotalSize ());
								eventHandler (arg2);
							}
							
							if (accumulated == fib.getTotalSize()) {
								fib.setState (2);
								break;
							}
						}
						
						bw.Flush();
						fis.Close();
					} catch (Exception ex) {
						// exception 으로 인했을 경우 파일 Cancel 처리함.
						if (fis != null) fis.Close();
						// Both the entry and the transfer are marked cancelled, so anything
						// polling their state sees the read or write failure.
						fib.setState (-2);
						transferInfo.setState (-2);
						
						TcpArgBean arg2 = new TcpArgBean ();
						arg2.Msg = 250;
						arg2.Str = mib.getUid ();
						arg2.Obj1 = transferInfo;
						eventHandler (arg2);
					}
					
					// This event is raised after the body loop however it ended, including cancel
					// or a read failure, and always with Arg1 set to 1.
					TcpArgBean targ = new TcpArgBean ();
					targ.Msg = 204;
					targ.Str = mib.getUid ();
					targ.Obj1 = transferInfo;
					targ.Arg1 = 1;
					eventHandler (targ);
				}
             }
            catch (Exception e)
            {
                Console.Write("Exception : filesendclient");
	            TcpArgBean arg = new TcpArgBean ();
				arg.Msg = 250;
				arg.Str = mib.getUid ();
				arg.Obj1 = transferInfo;
				eventHandler (arg);
            }
            finally
            {
                // Closing the writer also closes the network stream. The socket is closed
                // separately because a NetworkStream built from a socket this way does not own it.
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

		public void setTransferHandler(deleTransferInfo transferHandler) {
			this.transferHandler = transferHandler;
		}

        /// <summary>
        /// This is a logical right shift: casting to uint makes zeros fill the top bits. So -16
        /// shifted by 28 gives 15, where a signed shift gives -1.
        /// </summary>
        private static int TripleRightShift(int number, int shift)
        {
            return (int)(((uint)number) >> shift);
        }

        private String GetUnicodeString(String s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s)
            {
                sb.Append("\\u");
                sb.Append(string.Format("{0:x4}", (int)c));
            }
            return sb.ToString();
        }

        /// <summary>
        /// This percent-encodes the UTF-8 bytes of the input, so "é" becomes %C3%A9. Empty or null
        /// input returns the text "Parameter Is Empty", and an encoding exception returns its
        /// source and message, both as ordinary strings.
        /// </summary>
        public string Utf8Encode(string sParam)
        {
            string returnValue;
            string sResult = string.Empty;

            returnValue = sParam;

            if (sParam == string.Empty || sParam == null)
            {
                sResult = "Parameter Is Empty";
                return sResult;
            }

            System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();

            try
            {
                byte[] encodedBytes = utf8.GetBytes(returnValue);
                foreach (byte b in encodedBytes)
                {
                    sResult = sResult + string.Format("%{0:X2}", b);
                }

                sResult = sResult.ToUpper();
            }
            catch (Exception ex)
            {
                sResult = "Exception Err |" + ex.Source.ToString() + "|" + ex.Message.ToString();
            }

            return sResult;
        }
    }
}
