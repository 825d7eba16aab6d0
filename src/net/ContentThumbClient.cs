/*
 * Downloads one thumbnail for a content entry from its host over TCP port 13852 and returns it as
 * a 190 by 190 image. run sends a service 50 header with this client's uid and IP. Next come the
 * trimmed MIME type padded to 16 characters, the thumb id and the file name. The reply is a 4-byte
 * length followed by that many image bytes, gathered into memory, decoded as a bitmap and resized
 * onto the thumbnail background colour. The returned ThumbBean also carries the file name without
 * its extension; on any exception the bean is returned without those values being set.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Drawing;

using ZallaRia.bean;
using ZallaRia.common;

namespace ZallaRia.net
{
    public class ContentThumbClient
    {
        private Header hostHeader = null;
        private Header myHeader = null;
        private ContentBean contentBean = null;
        private Socket mSocket = null;
        /// <summary>
        /// Created once per client, so repeated run calls return and overwrite the same instance.
        /// </summary>
        private ThumbBean thumbBean = new ThumbBean();

        public ContentThumbClient(Header myHeader, Header header, ContentBean contentBean)
        {
            this.myHeader = myHeader;
            this.hostHeader = header;
            this.contentBean = contentBean;
            // The content entry is flagged through setWrite as soon as a client is built for it,
            // before any network call.
            contentBean.setWrite(true);
        }

        public ThumbBean run()
        {

            string name = null;

            NetworkStream stream = null;
            BinaryWriter writer = null;
            BinaryReader reader = null;


            try
            {
                IPAddress local = IPAddress.Parse(hostHeader.getIp());
                IPEndPoint iep1 = new IPEndPoint(local, 13852);
                mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                Header header = new Header();
                header.setPrefix("QWER");
                header.setVersion("1.00");
                header.setUid(myHeader.getUid());
                header.setIp(myHeader.getIp());
                header.setService(50);
                mSocket.Connect(iep1);
                stream = new NetworkStream(mSocket);
                writer = new BinaryWriter(stream);
                reader = new BinaryReader(stream);
                writer.Write(header.getBytes());
                writer.Flush();
                String mimetype = String.Format("{0,-16}", contentBean.getMimetype().Trim());
                writer.Write(Conversion.StrToBytes(mimetype));
                writer.Flush();
                Utils.writeLong(writer, contentBean.getThumbid());
                writer.Flush();
                Utils.writeUTFUnicode(writer, contentBean.getFilename());
                writer.Flush();
                byte[] content = null;
                int contentLength = 0;

                MemoryStream ms = new MemoryStream();
                byte[] bytes = reader.ReadBytes(4);
                contentLength = Conversion.ToInt32(bytes);
                content = new byte[32768];
                int remaining = contentLength;
                // Reads in chunks of up to 32 KB until the announced length is consumed or the
                // stream ends; e.g. 70000 bytes arrive as 32768, 32768 and 4464.
                while (remaining > 0)
                {
                    int n = reader.Read(content, 0, Math.Min(remaining, content.Length));
                    if (n <= 0)
                        break;
                    ms.Write(content, 0, n);
                    remaining -= n;
                }
                ms.Flush();
                // Rewound so that Bitmap decodes from the first byte rather than from the end of
                // the buffer.
                ms.Position = 0;
                String thumbFilePath = Utils.getFileName(contentBean.getFilename());
                int lastDot = thumbFilePath.LastIndexOf(".");
                if (lastDot >= 0)
                    thumbFilePath = thumbFilePath.Substring(0, thumbFilePath.Length - (thumbFilePath.Length - lastDot));
                name = thumbFilePath;
                System.Drawing.Image image = new Bitmap(ms);
                thumbBean.ThumbImage = Utils.resizeImage(image, new Size(190,
                    190), Const.COLOR_THUMB_BACKGROUND);
                thumbBean.ThumbPath = name;


            }
            catch (SocketException e)
            {
                Console.WriteLine("ContentListClient exception : " + e.ToString());
            }
            catch (Exception e)
            {
                Console.WriteLine("ContentListClient exception : " + e.ToString());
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
                    Console.WriteLine("ContentListClient final exception : " + e.ToString());
                }
            }
            return thumbBean;
        }
    }
}
