/*
 * Sends one notice to another host over TCP. run connects to the given address on port 13852 and
 * writes a header carrying service 88 and the uid. It then writes the uid and demander strings and
 * the index as a 4-byte big-endian int, and closes without reading anything back. The constructor
 * only stores the values, so run does all the work and opens a new socket on each call.
 */
using System;
using System.Net.Sockets;
using System.Net;
using System.IO;
using ZallaRia.common;
using ZallaRia.bean;
namespace ZallaRia.net
{
    public class TransferCancelClient
    {
        private String mIp = null;
        private String mUid = null;
        private String mDemander = null;
        private int mIdx;

        private Socket mSocket = null;

        public TransferCancelClient(String ip, String uid, String demander, int idx)
        {
            mIp = ip;
            mUid = uid;
            mDemander = demander;
            mIdx = idx;
        }

        public void run()
        {
            NetworkStream networkStream = null;
            BinaryReader dataInputStream = null;
            BinaryWriter dataOutputStream = null;

            try
            {
                // IPAddress.Parse throws FormatException on a malformed address; only IO and
                // socket errors are caught below, so that exception reaches the caller after the
                // finally block runs.
                IPAddress ipAddress = IPAddress.Parse(mIp);
                IPEndPoint ipEnd = new IPEndPoint(ipAddress, 13852);
                mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                mSocket.Connect(ipEnd);

                networkStream = new NetworkStream(mSocket);

                dataOutputStream = new BinaryWriter(networkStream);
                dataInputStream = new BinaryReader(networkStream);

                Header header = new Header();
                header.setPrefix("QWER");
                header.setVersion("1.00");
                header.setUid(mUid);
                // The header carries the destination address, the same one connected to above.
                header.setIp(mIp);
                header.setService(88);


                dataOutputStream.Write(header.getBytes());
                dataOutputStream.Flush();

                Utils.writeUTF(dataOutputStream, mUid);  // 취소하는 사람 보낸사람
                dataOutputStream.Flush();

                Utils.writeUTF(dataOutputStream, mDemander);  // 파일 보낸사람
                dataOutputStream.Flush();

                // The index goes out as 4 bytes in big-endian order: 5 is sent as 00 00 00 05.
                dataOutputStream.Write(Conversion.Int32ToBytesBE(mIdx));
                dataOutputStream.Flush();
            }
            catch (System.IO.IOException ex)
            {
                Console.WriteLine("[TransferCancelClient] IOException 1: " + ex.Message);
            }
            catch (SocketException ex)
            {
                Console.WriteLine("[TransferCancelClient] SocketException : " + ex.Message);
            }
            finally
            {
                try
                {
                    if (dataOutputStream != null)
                        dataOutputStream.Close();
                    if (dataInputStream != null)
                        dataInputStream.Close();
                    if (networkStream != null)
                        networkStream.Close();
                    if (mSocket != null)
                        mSocket.Close();
                }
                catch (System.IO.IOException ex)
                {
                    Console.WriteLine("[TransferCancelClient] IOException 2 : " + ex.Message);
                }
            }

        }
    }
}
