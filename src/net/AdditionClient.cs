using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Drawing;

using ZallaRia.bean;
using ZallaRia.common;

namespace ZallaRia.net
{
    /// <summary>
    /// Fetches a host's profile picture over service 51. The handler always gets message 107 with a
    /// MyInfoBean holding the host uid and the picture, or a null picture on failure.
    /// </summary>
    public class AdditionClient
    {
        public hostThumbEventHandler handler;
        private String ip = null;
        private String uid = null;
        private Socket mSocket = null;

        public AdditionClient(String ip, String uid)
        {
            this.ip = ip;
            this.uid = uid;
        }

        public void run()
        {
            MyInfoBean bean = new MyInfoBean();
            bean.setUid(uid);

            NetworkStream stream = null;
            BinaryWriter writer = null;
            BinaryReader reader = null;

            try
            {
                IPAddress local = IPAddress.Parse(ip);
                IPEndPoint iep1 = new IPEndPoint(local, 13852);
                mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                Header header = new Header();
                header.setPrefix("QWER");
                header.setVersion("1.00");
                // The header carries the host's own uid and address.
                header.setUid(uid);
                header.setIp(ip);
                header.setService(51);
                mSocket.Connect(iep1);
                stream = new NetworkStream(mSocket);
                writer = new BinaryWriter(stream);
                reader = new BinaryReader(stream);
                writer.Write(header.getBytes());
                writer.Flush();
                byte[] content = null;
                int contentLength = 0;

                MemoryStream ms = new MemoryStream();
                byte[] bytes = reader.ReadBytes(4);
                // The reply is a 4-byte length followed by the image bytes, as for service 50.
                contentLength = Conversion.ToInt32(bytes);
                content = new byte[32768];
                int remaining = contentLength;
                while (remaining > 0)
                {
                    int n = reader.Read(content, 0, Math.Min(remaining, content.Length));
                    if (n <= 0)
                        break;
                    ms.Write(content, 0, n);
                    remaining -= n;
                }
                ms.Flush();
                // ms is left open for as long as the image is in use. Image.FromStream throws on an
                // empty or broken reply, which leaves the picture null; under Mono new Bitmap(ms)
                // would not throw there.
                bean.setThumb(Image.FromStream(ms));
            }
            catch (SocketException e)
            {
                Console.WriteLine("AdditionClient exception : " + e.ToString());
            }
            catch (Exception e)
            {
                Console.WriteLine("AdditionClient exception : " + e.ToString());
            }
            finally
            {
                try
                {
                    if (writer != null) writer.Close();
                    if (reader != null) reader.Close();
                    if (stream != null) stream.Close();
                    if (mSocket != null)
                    {
                        mSocket.Close();
                        mSocket = null;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("AdditionClient final exception : " + e.ToString());
                }
            }
            handler(Const.HostPanelMsg.UPDATE_THUMBNAIL, bean);
        }

        public delegate void hostThumbEventHandler(int message, Object obj);
    }
}
