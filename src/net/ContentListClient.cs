/*
 * Fetches one page of a remote host's content list over TCP port 13852 and hands the parsed
 * entries to the UI delegate. run sends a service 49 header carrying this client's uid and IP. It
 * follows this with the host IP padded to 15 characters, the MIME type padded to 8 as raw bytes,
 * the search keyword and the offset as a 4-byte big-endian integer. The host answers with a 4-byte
 * entry count followed by fixed 1596-byte records, each turned into a ContentBean. The finished
 * list goes out as UI message 108 with the numeric MIME type; failures before that point are only
 * logged.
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
    class ContentListClient
    {
        /// <summary>
        /// Shared by all instances and called once per run that gets past the request, so it must
        /// be set first.
        /// </summary>
        public static ThreadUIDelegate uideligate;
        private Header mHeader;
        private Header mMyHeader;
        private String mMimetype;
        private String mKeyword;
        private int mOffset;
        private Socket mSocket = null;


        public ContentListClient(Header myheader, Header header, int mimetype, string keyword, int offset)
        {
            mMyHeader = myheader;
            mHeader = header;
            // Kept as text because it is padded into the request; it is converted back to a number
            // for the UI message.
            mMimetype = mimetype.ToString();
            mKeyword = keyword;
            mOffset = offset;
        }

        public void run()
        {
            NetworkStream stream = null;
            BinaryWriter writer = null;
            BinaryReader reader = null;

            try
            {
                IPAddress local = IPAddress.Parse(mHeader.getIp());
                IPEndPoint iep1 = new IPEndPoint(local, 13852);
                mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                Header header = new Header();
                header.setPrefix("QWER");
                header.setVersion("1.00");
                header.setUid(mMyHeader.getUid());
                header.setIp(mMyHeader.getIp());
                header.setService(49);
                mSocket.Connect(iep1);
                stream = new NetworkStream(mSocket);
                writer = new BinaryWriter(stream);
                reader = new BinaryReader(stream);
                writer.Write(header.getBytes());
                writer.Flush();
                Utils.writeUTF(writer, String.Format("{0,-15}", mHeader.getIp()));
                writer.Flush();
                String mimetype = String.Format("{0,-8}", mMimetype);
                writer.Write(Conversion.StrToBytes(mimetype));
                writer.Flush();
                Utils.writeUTF(writer, mKeyword);
                writer.Flush();
                writer.Write(Conversion.Int32ToBytesBE(mOffset));
                writer.Flush();

                byte[] bytesCount = reader.ReadBytes(4);
                int count = Conversion.ToInt32(bytesCount);

                List<ContentBean> mContentList = new List<ContentBean>();

                int item_i = 0;
                byte[] contents = null;
                int j = 0;

                // Stops after count records or once the socket no longer reports itself connected;
                // a count of zero yields an empty list that is still delivered.
                for (; mSocket.Connected && item_i < count; item_i++)
                {
                    try
                    {
                        // Each record is a fixed 1596 bytes; ReadBytes returns fewer only when the
                        // stream ends, and an empty result is skipped rather than added.
                        contents = reader.ReadBytes(1596);


                        if (contents.Length > 0)
                        {
                            ContentBean bean = new ContentBean();
                            bean.setRead(true);
                            bean.setBytes(contents);
                            mContentList.Add(bean);
                            Console.WriteLine("ContentList[" + (j++) + "] filename = " + bean.getFilename()
                                    + ", mimetype = " + bean.getMimetype());
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure on one record ends the loop but keeps the records already
                        // read, which are still sent below.
                        Console.WriteLine("ContentListClient exception : " + e.ToString());
                        break;
                    }
                }

                uideligate(108, Utils.strToInt32(mMimetype), mContentList, 0);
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
        }
    }
}
