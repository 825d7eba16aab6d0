/*
 * Sends a file name and MIME type to the address held in bean, then a URL to the peer at ip, both
 * over TCP port 13852. run first sends a service 86 header, the MIME type and the file name to
 * bean's address. It skips this when no filename is given or when ip equals bean's own IP. The
 * 4-byte reply becomes nError, and the URL's last segment is then percent-escaped. Only when
 * nError is still 1 is a second connection opened to ip, carrying a service 56 header and the URL;
 * any other reply raises UI message 301 with bean's uid instead. Both exchanges log and swallow
 * exceptions.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ZallaRia.common;

using ZallaRia.bean;

namespace ZallaRia.net
{
    class AddressClient
    {

        /// <summary>
        /// Shared by every instance and invoked only when the first reply is not 1, so it must be
        /// assigned before such a run.
        /// </summary>
        public static ThreadUIDelegate uideligate;
        private MyInfoBean bean = null;
        private string filename = null;
        private String url = null;
        private String uid = null;
        private String ip = null;
        private String mime = null;
        private Socket mSocket = null;

        public AddressClient(String url, String filename, MyInfoBean bean, String ip, String uid, String mime)
        {
            this.url = url;
            this.bean = bean;
            this.ip = ip;
            this.uid = uid;
            this.mime = mime;
            this.filename = filename;
        }

        public void run()
        {
            NetworkStream stream = null;
            BinaryReader reader = null;
            BinaryWriter br = null;
            // Starts at 1, so a skipped or failed first exchange still leads on to the service 56
            // send below.
            int nError = 1;
            try
            {
                if (filename != null && !ip.Equals(bean.getIp()))
                {
                    IPAddress local = IPAddress.Parse(bean.getIp());
                    IPEndPoint iep1 = new IPEndPoint(local, 13852);
                    mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    mSocket.Connect(iep1);
                    stream = new NetworkStream(mSocket);
                    br = new BinaryWriter(stream);
                    reader = new BinaryReader(stream);
                    Header header = new Header();
                    header.setPrefix("QWER");
                    header.setVersion("1.00");
                    header.setUid(uid);
                    header.setIp(ip);
                    header.setService(86);
                    br.Write(header.getBytes());
                    br.Flush();
                    // The MIME text is left-aligned and space-padded to at least 8 characters,
                    // e.g. "3" becomes "3" followed by seven spaces.
                    Utils.writeUTF(br, String.Format("{0,-8}", mime));
                    br.Flush();
                    Utils.writeUTFUnicode(br, Utils.getUTF16LEFilename(filename));
                    br.Flush();

                    byte[] bytes = reader.ReadBytes(4);
                    nError = Conversion.ToInt32(bytes);

                    int index = url.LastIndexOf("/");
                    String fileName = url.Substring(index + 1, url.Length - index - 1);
                    fileName = Uri.EscapeDataString(fileName);
                    url = url.Substring(0, index + 1) + fileName;
                }
            }
            catch (Exception)
            {
                Console.Write("Exception : AddressClient");
            }
            finally
            {
                if (br != null) br.Close();
                if (reader != null) reader.Close();
                if (stream != null) stream.Close();
                if (mSocket != null) mSocket.Close();
            }

            if (nError == 1)
            {
                try
                {
                    IPAddress local = IPAddress.Parse(ip);
                    IPEndPoint iep1 = new IPEndPoint(local, 13852);
                    mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    mSocket.Connect(iep1);
                    stream = new NetworkStream(mSocket);
                    br = new BinaryWriter(stream);
                    reader = new BinaryReader(stream);
                    Header header = new Header();
                    header.setPrefix("QWER");
                    header.setVersion("1.00");
                    header.setUid(uid);
                    header.setIp(ip);
                    header.setService(56);
                    br.Write(header.getBytes());
                    br.Flush();
                    Utils.writeUTFUnicode(br, url);
                    br.Flush();
                }
                catch (Exception)
                {
                    Console.Write("Exception : AddressClient");
                }
                finally
                {
                    if (br != null) br.Close();
                    if (reader != null) reader.Close();
                    if (stream != null) stream.Close();
                    if (mSocket != null) mSocket.Close();
                }
            }
            else
            {
                uideligate(301, bean.getUid(), null, null);
            }

        }
    }
}
