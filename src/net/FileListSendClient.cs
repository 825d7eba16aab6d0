/*
 * Uploads one file of a batch to a receiver through the host at mib's IP on TCP port 13852 and
 * reports every stage through events. run first obtains the batch as a TransferInfoBean. When
 * files is set it builds the batch from the given paths and announces it with message 202;
 * otherwise it fetches the batch from transferHandler with message 205. It then sends a service 54
 * header addressed to oIp, the routing fields, the 1-based position and batch size, and waits for
 * a 4-byte answer. Unless index 0 gets an answer of 1, the file at index is streamed in 32 KB
 * chunks, with cancellation checked and progress reported, and the run ends with message 204, 212
 * or 250.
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
    class FileListSendClient
    {
        /// <summary>
        /// Must be assigned before run, since every outcome, including failure, is reported through
        /// it.
        /// </summary>
        public TcpServer.tcpEventHandler eventHandler = null;

        private MyInfoBean mib;
        private String uid = null;
        private String oIp = null;
        private Socket mSocket = null;
        private String[] files;
        private String list = null;
        private int index = 0;
        private String mMimetype = null;
        private FileInfo fileInfo = null;
        /// <summary>
        /// Set through setTransferHandler; run calls it on both batch paths, so it must be set
        /// before run.
        /// </summary>
        private deleTransferInfo transferHandler;

        public FileListSendClient(MyInfoBean mib, String[] files, int index, String uid, String oIp,
            String mimetype)
        {
            this.mib = mib;
            this.oIp = oIp;
            this.files = files;
            this.index = index;
            mMimetype = mimetype;
            this.files = files;
            this.uid = uid;
        }

        public void run(Object b)
        {
            NetworkStream ns = null;
            BinaryReader inputStream = null;
            BinaryWriter outputStream = null;
            int isError = 0;
            int persist = 0;
            // Number of files in the batch, sent to the receiver after the position.
            int size = 0;
            TransferInfoBean tib = new TransferInfoBean();
            int service = 54;

            try
            {

                IPAddress local = IPAddress.Parse(mib.getIp());
                IPEndPoint iep1 = new IPEndPoint(local, 13852);
                mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                mSocket.Connect(iep1);
                ns = new NetworkStream(mSocket);
                outputStream = new BinaryWriter(ns);
                inputStream = new BinaryReader(ns);

                tib.setUid(mib.getUid());

                if (files != null)
                {
                    foreach (String element in files)
                    {
                        FileInfoBean fib = new FileInfoBean();
                        FileInfo fileInfo1 = new FileInfo(element);
                        // Missing or empty files are left out, so size and the list positions
                        // count only files that will actually be sent.
                        if (fileInfo1.Exists && fileInfo1.Length != 0)
                        {
                            fib.setFilename(fileInfo1.FullName);

                            fib.setTotalSize(fileInfo1.Length);
                            fib.setDirection("S");
                            fib.setTo(mib.getUid());
                            // Every entry shares this run's socket, which the finally block closes
                            // when run ends.
                            fib.setSocket(mSocket);
                            tib.addFibList(fib);
                            size++;

                        }

                    }
                    TcpArgBean arg = new TcpArgBean();
                    arg.Msg = 202;
                    arg.Str = "S";
                    arg.Obj1 = tib;
                    transferHandler(arg);

                }
                else
                {
                    TcpArgBean arg1 = new TcpArgBean();
                    arg1.Msg = 205;
                    arg1.Str = "S";
                    arg1.Obj1 = tib;
                    // In this branch the batch comes back from the handler and replaces the empty
                    // bean created above.
                    tib = (TransferInfoBean)transferHandler(arg1);
                    size = tib.getTotalCnt();
                }

                List<FileInfoBean> fibList2 = tib.getFibList();
                // index selects the file for this run and must lie within the list; otherwise the
                // exception lands in the outer catch and message 250 is raised.
                FileInfoBean fib1 = fibList2[index];

                List<FileInfoBean> fibList1 = tib.getFibList();
                if (fibList1.Count < 1)
                {
                    service = 87;
                }
                Header header = new Header();
                header.setPrefix("QWER");
                header.setVersion("1.00");
                header.setUid(uid);
                header.setIp(oIp);
                header.setService(service);
                outputStream.Write(header.getBytes());
                outputStream.Flush();
                // Only service 54 carries the routing fields and file data; otherwise the header
                // alone is sent.
                if (service == 54)
                {
                    TcpArgBean arg = new TcpArgBean();
                    arg.Msg = 203;
                    arg.Str = mib.getUid();
                    arg.Obj1 = tib;
                    arg.Arg1 = index;
                    arg.Obj2 = mib.getIp();
                    // Message 203 is raised before any routing fields are written, carrying the
                    // batch, the index and the host IP.
                    eventHandler(arg);
                    Utils.writeUTF(outputStream, String.Format("{0,-15}", oIp));
                    outputStream.Flush();

                    Utils.writeUTF(outputStream, String.Format("{0,-8}", mMimetype));
                    outputStream.Flush();
                    Utils.writeUTF(outputStream, String.Format("{0,-15}", mib.getIp()));
                    outputStream.Flush();
                    Utils.writeUTF(outputStream, String.Format("{0,-12}", mib.getUid()));
                    outputStream.Flush();
                    // The position is sent 1-based: index 0 goes out as 1.
                    outputStream.Write(Conversion.Int32ToBytesBE(index + 1));
                    outputStream.Flush();

                    outputStream.Write(Conversion.Int32ToBytesBE(size));
                    outputStream.Flush();
                    byte[] bytes = inputStream.ReadBytes(4);
                    persist = Conversion.ToInt32(bytes);

                    // Only an answer of 1 for index 0 aborts with message 240 and sends no file
                    // data; the same answer for a later index continues with the send.
                    if (persist == 1 && index == 0)
                    {
                        //not persist
                        isError = 1;
                        TcpArgBean arg1 = new TcpArgBean();
                        arg1.Msg = 240;
                        arg1.Str = mib.getUid();
                        arg1.Obj1 = tib;
                        eventHandler(arg1);
                    }
                    else
                    {
                        // Both branches take the file path of the batch entry at index.
                        if (files != null)
                        {
                            fileInfo = new FileInfo(fib1.getFilename());
                        }
                        else
                        {
                            fibList1 = tib.getFibList();
                            fileInfo = new FileInfo(fibList1[index].getFilename());
                        }

                        // The name and length go ahead of the raw file bytes written in the loop
                        // below.
                        Utils.writeUTFUnicode(outputStream, Utils.getUTF16LEFilename(fileInfo.Name));
                        outputStream.Flush();
                        Utils.writeLong(outputStream, (long)fileInfo.Length);
                        outputStream.Flush();
                        try
                        {
                            FileStream fis = null;
                            try
                            {
                                fis = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read);
                                byte[] buffer = new byte[32768];
                                long sentSize = 0;
                                int n;
                                long time = Utils.CurrentTimeMillis();
                                while ((n = fis.Read(buffer, 0, 32768)) > 0)
                                {
                                    // A negative state on the file or the batch means
                                    // cancellation: message 250 is raised and the loop stops
                                    // before this chunk is written.
                                    if (fib1.getState() < 0 || tib.getState() < 0)
                                    {
                                        isError = 1;
                                        TcpArgBean arg1 = new TcpArgBean();
                                        arg1.Msg = 250;
                                        arg1.Str = mib.getUid();
                                        arg1.Arg1 = index;
                                        eventHandler(arg1);
                                        break;
                                    }

                                    outputStream.Write(buffer, 0, n);
                                    sentSize += n;
                                    fib1.setTransferedSize((long)sentSize);
                                    long time2 = Utils.CurrentTimeMillis();
                                    // Progress is raised at most once per elapsed second, not per
                                    // chunk. Arg1 is the percentage: 3,000,000 of 10,000,000 bytes
                                    // gives 30. The product is computed as a long, so large files
                                    // do not overflow it.
                                    if (time2 - time > 1000)
                                    {
                                        time = time2;
                                        TcpArgBean arg1 = new TcpArgBean();
                                        arg1.Msg = 211;
                                        arg1.Str = mib.getUid();
                                        arg1.Obj1 = fib1;
                                        arg1.Arg1 = (int)(sentSize * 100 / fib1.getTotalSize());
                                        eventHandler(arg1);
                                    }
                                    // Reaching the recorded total marks the file as done (state 2)
                                    // and ends the loop.
                                    if (sentSize == fib1.getTotalSize())
                                    {
                                        //transfer complete.
                                        fib1.setState(2);
                                        break;
                                    }
                                }
                                outputStream.Flush();
                            }
                            catch (Exception e)
                            {
                                isError = 1;
                                //error transfer
                                fib1.setState(-2);
                                // On a failed transfer every entry still pending is marked -2 as
                                // well, while finished (2) and already negative entries keep their
                                // state.
                                foreach (FileInfoBean file in tib.getFibList())
                                {
                                    if (file.getState() != 2 && file.getState() >= 0)
                                        file.setState(-2);
                                }
                                tib.setState(-2);

                                TcpArgBean arg2 = new TcpArgBean();
                                arg2.Msg = 250;
                                arg2.Str = mib.getUid();
                                arg2.Obj1 = tib;
                                arg2.Arg1 = index;
                                eventHandler(arg2);

                            }
                            finally
                            {
                                if (fis != null) fis.Close();
                            }

                        }
                        catch (Exception e)
                        {
                            isError = 1;
                            TcpArgBean arg1 = new TcpArgBean();
                            arg1.Msg = 250;
                            arg1.Str = mib.getUid();
                            arg1.Obj1 = tib;
                            arg1.Arg1 = index;
                            eventHandler(arg1);

                        }


                        if (isError == 0)
                        {
                            TcpArgBean arg1 = new TcpArgBean();
                            // The last file ends the batch with 204; otherwise 212 carries the
                            // next index. With 3 files, index 2 yields 204 and index 0 yields 212
                            // with Arg1 1.
                            if (index + 1 == tib.getTotalCnt())
                            {
                                arg1.Msg = 204;
                            }
                            else
                            {
                                arg1.Msg = 212;
                            }
                            arg1.Str = mib.getUid();
                            arg1.Obj1 = tib;
                            arg1.Arg1 = index + 1;
                            eventHandler(arg1);
                        }
                    }

                }



            }
            catch (Exception e)
            {
                // Any failure outside the file loop, including connecting or an index out of
                // range, is reported as 250 with the batch and index.
                TcpArgBean arg2 = new TcpArgBean();
                arg2.Msg = 250;
                arg2.Str = mib.getUid();
                arg2.Obj1 = tib;
                arg2.Arg1 = index;
                eventHandler(arg2);

            }
            finally
            {
                if (outputStream != null) outputStream.Close();
                if (inputStream != null) inputStream.Close();
                if (ns != null) ns.Close();
                if (mSocket != null) mSocket.Close();
            }

        }

        public void setTransferHandler(deleTransferInfo transferHandler)
        {
            this.transferHandler = transferHandler;
        }

        public delegate void tcpEventHandler(TcpArgBean arg);
    }
}
