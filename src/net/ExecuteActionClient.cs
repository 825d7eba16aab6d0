/*
 * Sends a word to a peer's service on TCP port 13862 and reports a zero reply through handler. run
 * connects to targetIp, writes a service 82 header whose IP field is the target itself, then the
 * word as Unicode text, and waits for a single reply byte.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ZallaRia.common;

using ZallaRia.bean;

namespace ZallaRia.net
{
    class ExecuteActionClient
    {

        /// <summary>
        /// Must be set before run; it is called only when the reply byte is 0.
        /// </summary>
        public hostThumbEventHandler handler;
        private String targetIp = null;
        private String uid = null;
        private String mWord = null;
        private Socket mSocket = null;

        public ExecuteActionClient(String targetIp, String uid, String word)
        {
            this.targetIp = targetIp;
            this.mWord = word;
            this.uid = uid;
        }

        public void run()
        {

            NetworkStream stream = null;
            BinaryReader reader = null;
            BinaryWriter br = null;
            try
            {
                IPAddress local = IPAddress.Parse(targetIp);
                IPEndPoint iep1 = new IPEndPoint(local, 13862);
                mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                mSocket.Connect(iep1);
                stream = new NetworkStream(mSocket);
                br = new BinaryWriter(stream);
                reader = new BinaryReader(stream);
                Header header = new Header();
                header.setPrefix("QWER");
                header.setVersion("1.00");
                header.setUid(uid);
                header.setIp(targetIp);
                header.setService(82);
                br.Write(header.getBytes());
                br.Flush();
                Utils.writeUTFUnicode(br, mWord);
                br.Flush();

                // Only a 0 byte triggers message 2 and any other value is ignored; an empty read
                // makes value[0] throw into the catch below, which just logs.
                byte[] value = reader.ReadBytes(1);
                if (value[0] == 0)
                {
                    handler(2, "");
                }
            }
            catch (Exception)
            {
                Console.Write("Exception : filesendclient");
            }
            finally
            {
                if (br != null) br.Close();
                if (reader != null) reader.Close();
                if (stream != null) stream.Close();
                if (mSocket != null) mSocket.Close();
            }
        }

        public delegate void hostThumbEventHandler(int message, Object obj);
    }
}
