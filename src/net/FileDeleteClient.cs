/*
 * Asks a host over TCP port 13852 to delete files and their ids. run sends a service 89 header
 * carrying the caller's uid and IP, then that IP padded to 15 characters and the MIME number
 * padded to 8, and reads a 4-byte answer. An answer of 1 raises event 240 with Arg1 1 and ends the
 * exchange. Any other answer is followed by the file count and then each file name and each id as
 * UTF-16 text. Errors are logged and the socket is closed in every case.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;


using System.Collections.Generic;

using ZallaRia.bean;
using ZallaRia.common;

namespace ZallaRia.net
{
    public class FileDeleteClient
    {
        private String hostIp = null;

        private String mimeNo = null;
        private String oIp = null;
        private List<String> files;
        private List<String> idList;
        private Socket mSocket = null;
        private Header mHeader = null;

        /// <summary>
        /// Invoked only when the host answers 1, so it must be set whenever that answer is
        /// possible.
        /// </summary>
        public TcpServer.tcpEventHandler eventHandler = null;

        public FileDeleteClient(String hostIp, String mimeNo, Header header, List<String> files, List<String> idList)
        {
            this.hostIp = hostIp;
            this.mimeNo = mimeNo;
            this.files = files;
            this.idList = idList;
            mHeader = header;
        }

        /// <summary>
        /// obj is not read; all input comes from the constructor.
        /// </summary>
        public void run(Object obj)
        {
            NetworkStream stream = null;
            BinaryWriter bw = null;
            BinaryReader br = null;
            try
            {
                IPAddress local = IPAddress.Parse(hostIp);
                IPEndPoint iep1 = new IPEndPoint(local, 13852);
                mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                Header header = new Header();
                header.setPrefix("QWER");
                header.setVersion("1.00");
                header.setUid(mHeader.getUid());
                header.setIp(mHeader.getIp());
                header.setService(89);
                mSocket.Connect(iep1);
                stream = new NetworkStream(mSocket);
                bw = new BinaryWriter(stream);
                br = new BinaryReader(stream);
                bw.Write(header.getBytes());
                bw.Flush();
                Utils.writeUTF(bw, String.Format("{0,-15}", mHeader.getIp()));
                bw.Flush();
                Utils.writeUTF(bw, String.Format("{0,-8}", mimeNo));
                bw.Flush();
                int ret = Conversion.ToInt32(br.ReadBytes(4));
                if (ret == 1)
                {
                    TcpArgBean arg = new TcpArgBean();
                    arg.Msg = 240;
                    arg.Arg1 = 1;
                    eventHandler(arg);
                }
                else {
                    // A null list is sent as a count of 0, so the host still receives its 4-byte
                    // big-endian count.
                    if (files != null)
                        bw.Write(Conversion.Int32ToBytesBE(files.Count));
                    else
                        bw.Write(Conversion.Int32ToBytesBE(0));
                    bw.Flush();
                    if (files != null && files.Count > 0)
                    {
                        foreach (String element in files)
                        {
                            Utils.writeUTFUnicode(bw, Utils.getUTF16LEFilename(element));
                            bw.Flush();
                        }
                    }
                    // Ids are written straight after the file names with no count of their own;
                    // the count sent above covers only files.
                    if (idList != null && idList.Count > 0)
                    {
                        foreach (String element in idList)
                        {
                            Utils.writeUTFUnicode(bw, Utils.getUTF16LEFilename(element));
                            bw.Flush();
                        }
                    }
                }

            }
            catch (SocketException e)
            {
                Console.WriteLine("FileDeleteClient exception : " + e.ToString());
            }
            catch (Exception e)
            {
                Console.WriteLine("FileDeleteClient exception : " + e.ToString());
            }
            finally
            {
                // Closing sits in its own try so that an error while closing is logged rather than
                // thrown from run.
                try
                {
                    if (bw != null) bw.Close();
                    if (br != null) br.Close();
                    if (stream != null) stream.Close();
                    if (mSocket != null)
                    {
                        mSocket.Close();
                        mSocket = null;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("FileDeleteClient final exception : " + e.ToString());
                }
            }
        }
    }
}
