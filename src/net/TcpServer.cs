/*
 * Accepts peer connections asynchronously and serves each one on a background thread: OnReceive
 * reads the header, dispatches on its service number, reads that service's body, answers on the
 * same socket or hands the work on, and closes the connection in every case. Status is shared by
 * all connection threads and the owner; receiveFile checks and claims it under syncLock so that
 * only one new receive starts at a time. Events go to handler through raise, and transfers are
 * registered or looked up through transferHandler, so both should be set before start. Multi-file
 * transfers go one connection per file: the receiving side asks for the next index through
 * ReceiveFileList, and the sending side continues through FileListSendClient.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ZallaRia.bean;
using ZallaRia.common;

namespace ZallaRia.net
{
    /// <summary>
    /// Peer server on port 13852. Each connection sends a 50-byte header and the body of one
    /// service; it is served on its own thread and closed afterwards.
    /// </summary>
    public class TcpServer
    {
        public delegate void tcpEventHandler(TcpArgBean arg);
        /// <summary>
        /// Called on the connection threads, never on the UI thread.
        /// </summary>
        public tcpEventHandler handler = null;

        /// <summary>
        /// Also held by receiveFile while it tests and sets BUSY, so two concurrent first files
        /// cannot both claim the server.
        /// </summary>
        private readonly Object syncLock = new Object();

        /// <summary>
        /// 0 normal, 1 busy receiving (Const.TCPState). Form1 sets it back to 0 when a receive ends.
        /// </summary>
        public int Status
        {
            get
            {
                lock (syncLock)
                {
                    return this.status;
                }
            }
            set
            {
                lock (syncLock)
                {
                    this.status = value;
                }
            }
        }

        MyInfoBean mMyInfoBean;
        int mPort;
        int status;
        Socket serverSocket = null;
        // The receive in progress, so a cancel from its sender can stop it.
        TransferInfoBean mRecvTib = null;

        deleTransferInfo transferHandler = null;

        public TcpServer(MyInfoBean mib, int port)
        {
            mMyInfoBean = mib;
            mPort = port;
        }

        public void setTransferHandler(deleTransferInfo transferHandler)
        {
            this.transferHandler = transferHandler;
        }

        public void setMyInfoBean(MyInfoBean mib)
        {
            mMyInfoBean = mib;
        }

        public void start()
        {
            try
            {
                serverSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                serverSocket.Bind(new IPEndPoint(IPAddress.Any, mPort));
                // A backlog of 4 pending connections; further ones may be refused by the OS until
                // accepts catch up.
                serverSocket.Listen(4);
                serverSocket.BeginAccept(new AsyncCallback(OnAccept), null);
            }
            catch (Exception)
            {
                // A bind failure, for example a port already in use, is only logged; the server
                // then accepts nothing.
                Console.Write("Tcp Server start()");
            }
        }

        public void stop()
        {
            // Closing the listener completes the pending BeginAccept; EndAccept then throws in
            // OnAccept, which logs it, and no new accept is armed, so the loop ends.
            if (serverSocket != null)
                serverSocket.Close();
        }

        private void OnAccept(IAsyncResult ar)
        {
            try
            {
                Socket clientSocket = serverSocket.EndAccept(ar);
                // The next accept is armed before this connection is handled, so a long transfer
                // does not block new peers.
                serverSocket.BeginAccept(new AsyncCallback(OnAccept), null);
                // A transfer can take long, so every connection gets its own thread.
                Thread thread = new Thread(new ParameterizedThreadStart(OnReceive));
                thread.IsBackground = true;
                thread.Start(clientSocket);
            }
            catch (Exception)
            {
                Console.Write("Tcp Server OnAccept()");
            }
        }

        private void OnReceive(Object obj)
        {
            Socket clientSocket = (Socket)obj;
            NetworkStream networkStream = null;
            BinaryReader dataInputStream = null;
            BinaryWriter dataOutputStream = null;
            try
            {
                networkStream = new NetworkStream(clientSocket);
                dataInputStream = new BinaryReader(networkStream);
                dataOutputStream = new BinaryWriter(networkStream);

                // ReadBytes loops until all 50 bytes are in; a shorter header makes setBytes throw.
                Header header = new Header();
                header.setBytes(dataInputStream.ReadBytes(Header.headerLength));
                // Callbacks go to the address the request came from, not to the header's ip.
                String remoteIp = ((IPEndPoint)clientSocket.RemoteEndPoint).Address.ToString();
                int service = header.getService();
                Console.WriteLine("TcpServer service=" + service);

                // An unknown service matches no case; the connection is closed without a reply.
                switch (service)
                {
                    // REQUEST_CONTENTLIST
                    case 49:
                        {
                            readUTF(dataInputStream);   // this server's ip
                            // The category arrives as an 8-byte text number.
                            int category = Utils.strToInt32(Conversion.BytesToStr(dataInputStream.ReadBytes(8)));
                            readUTF(dataInputStream);   // keyword
                            int offset = Conversion.ToInt32(dataInputStream.ReadBytes(4));

                            // The offset lets a client page through the list; ids and thumbnail
                            // ids are offset + i, so item 3 of a page starting at 20 gets id 23.
                            List<String> files = Utils.getLocalFilelist(new Preference().Rootpath, category, offset);
                            // The count is written first, big-endian, followed by one ContentBean
                            // record per file.
                            dataOutputStream.Write(Conversion.Int32ToBytesBE(files.Count));
                            for (int i = 0; i < files.Count; i++)
                            {
                                FileInfo file = new FileInfo(files[i]);
                                ContentBean bean = new ContentBean();
                                // Write mode first, so the numbers go big-endian.
                                bean.setWrite(true);
                                bean.setUid(mMyInfoBean.getUid());
                                bean.setId(offset + i);
                                bean.setFilename(getRemoteName(file.FullName));
                                bean.setFilesize(file.Length);
                                bean.setMimetype(Utils.getMimeType(file.Extension));
                                bean.setThumbid(offset + i);
                                bean.setTitle(Path.GetFileNameWithoutExtension(file.Name));
                                bean.setDuration(Utils.getDuration(file.FullName, category));
                                dataOutputStream.Write(bean.getBytes());
                            }
                            dataOutputStream.Flush();
                        }
                        break;

                    // REQUEST_CONTENT_THUMBNAIL
                    case 50:
                        {
                            // Mimetype and thumbid are read only to reach the name; the lookup
                            // uses the advertised name alone.
                            dataInputStream.ReadBytes(16);  // mimetype
                            dataInputStream.ReadBytes(8);   // thumbid
                            String path = getLocalPath(readUTF(dataInputStream));
                            // An unknown name yields a reply of length 0 instead of an error.
                            writeImage(dataOutputStream, path == null ? null : Utils.getThumbnail(path));
                        }
                        break;

                    // REQUEST_THUMBNAIL, this PC's picture
                    case 51:
                        // The 50x50 picture sent as the reply to AdditionClient's service 51
                        // request.
                        writeImage(dataOutputStream, Utils.getMyThumb(new Size(50, 50)));
                        break;

                    // RECEIVE_SEND_FILE, RECEIVE_SEND_FILELIST
                    case 53:
                    case 54:
                        receiveFile(clientSocket, dataInputStream, dataOutputStream, header, remoteIp, service);
                        break;

                    // RECEIVE_SEND_STREAMING
                    case 56:
                        {
                            TcpArgBean arg = new TcpArgBean();
                            arg.Msg = Const.TcpMsgEvent.RECEIVE_STREMING;
                            arg.Str = readUTF(dataInputStream);
                            // Nothing is written back; the connection closes once the handler
                            // returns.
                            raise(arg);
                        }
                        break;

                    // REQUEST_SEND_FILE: send one of my files to a third host
                    case 72:
                        {
                            String path = getLocalPath(readUTF(dataInputStream));
                            MyInfoBean target = new MyInfoBean();
                            target.setIp(readUTF(dataInputStream));
                            target.setUid(readUTF(dataInputStream));
                            String category = readUTF(dataInputStream);
                            if (path == null)
                            {
                                // The refusal goes over a new connection to the requester's
                                // address, not over this socket.
                                new SendShortMessage(remoteIp, Const.TcpShortMsg.MSG_FILE_NOT_FOUND, mMyInfoBean.getUid(), mMyInfoBean.getIp()).run(null);
                            }
                            else
                            {
                                FileSendClient client = new FileSendClient(target, new FileInfo(path), mMyInfoBean.getUid(), mMyInfoBean.getIp(), category);
                                client.eventHandler = handler;
                                client.setTransferHandler(transferHandler);
                                // The send runs on this connection thread, so the requesting
                                // socket stays open until it returns.
                                client.run(null);
                            }
                        }
                        break;

                    // REQUEST_SEND_FILELIST: send a list of my files to a third host
                    case 85:
                        {
                            MyInfoBean target = new MyInfoBean();
                            target.setIp(readUTF(dataInputStream));
                            target.setUid(readUTF(dataInputStream));
                            String category = readUTF(dataInputStream);
                            // Names that do not resolve are dropped silently; MSG_FILE_NOT_FOUND
                            // is sent only when none of the count names resolve.
                            int count = Conversion.ToInt32(dataInputStream.ReadBytes(4));
                            List<String> paths = new List<String>();
                            for (int i = 0; i < count; i++)
                            {
                                String path = getLocalPath(readUTF(dataInputStream));
                                if (path != null)
                                    paths.Add(path);
                            }
                            if (paths.Count == 0)
                            {
                                new SendShortMessage(remoteIp, Const.TcpShortMsg.MSG_FILE_NOT_FOUND, mMyInfoBean.getUid(), mMyInfoBean.getIp()).run(null);
                            }
                            else
                            {
                                sendFileList(target, paths.ToArray(), 0, category);
                            }
                        }
                        break;

                    // RECEIVE_SEND_NEXT_FILE: the receiver asks for the next file of my list
                    case 84:
                        {
                            readUTF(dataInputStream);   // receiver ip
                            MyInfoBean target = new MyInfoBean();
                            // The receiver's address is taken from the socket; the ip it sent is
                            // skipped.
                            target.setIp(remoteIp);
                            target.setUid(readUTF(dataInputStream));
                            String category = readUTF(dataInputStream);
                            int index = Conversion.ToInt32(dataInputStream.ReadBytes(4));
                            // Only the index is passed on; no paths are read for this service.
                            sendFileList(target, null, index, category);
                        }
                        break;

                    // REQUEST_SEND_STREAMING: 1 if the file can be streamed from here
                    case 86:
                        {
                            readUTF(dataInputStream);   // category
                            String path = getLocalPath(readUTF(dataInputStream));
                            // Replies 0 both for an unknown name and for a file larger than
                            // Const.STREAMING_MAX_SIZE.
                            int ok = (path != null && new FileInfo(path).Length <= Const.STREAMING_MAX_SIZE) ? 1 : 0;
                            dataOutputStream.Write(Conversion.Int32ToBytesBE(ok));
                            dataOutputStream.Flush();
                        }
                        break;

                    // RECEIVE_SHORT_MSG
                    case 73:
                        {
                            TcpArgBean arg = new TcpArgBean();
                            arg.Msg = Const.TcpMsg.RECEIVE_SHORT_MSG;
                            // The message code goes in Arg1, the sender's uid from the header in
                            // Str.
                            arg.Arg1 = Conversion.ToInt32(dataInputStream.ReadBytes(4));
                            arg.Str = header.getUid();
                            raise(arg);
                        }
                        break;

                    // REQUEST_TRANSFER_CANCEL
                    case 88:
                        {
                            TcpArgBean arg = new TcpArgBean();
                            arg.Msg = Const.TcpMsgEvent.TRANSFERING_CANCEL;
                            // Str carries a uid and Obj1 the side that cancelled. A negative state
                            // makes the copy loop in receiveFile stop at its next check, after
                            // which the temp file is deleted. Only the most recent receive is
                            // reachable through mRecvTib.
                            arg.Str = readUTF(dataInputStream);
                            arg.Obj1 = readUTF(dataInputStream);
                            // The sender gave up, so the receive running here stops.
                            if ("S".Equals(arg.Obj1) && mRecvTib != null)
                                mRecvTib.setState(-2);
                            raise(arg);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure in a service, including a short read, lands here; the finally below
                // still closes the connection.
                Console.WriteLine("TcpServer Exception : ex =" + ex.ToString());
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
                    if (clientSocket != null)
                        clientSocket.Close();
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Receives one file of service 53 (single file) or 54 (file pos of count) into the download
        /// folder, through a .wc temp file that Form1 renames at END_RECEIVE_FILE_ITEM/END_RECEIVE_FILE.
        /// </summary>
        private void receiveFile(Socket socket, BinaryReader br, BinaryWriter bw, Header header, String remoteIp, int service)
        {
            // Field order must match the sender: sender ip, category, then for 54 receiver ip,
            // receiver uid, pos and count.
            readUTF(br);    // sender ip
            String category = readUTF(br);
            int pos = 1;
            int count = 1;
            if (service == 54)
            {
                readUTF(br);    // receiver ip
                readUTF(br);    // receiver uid
                // pos is 1-based: the second of three files arrives with pos 2 and count 3.
                pos = Conversion.ToInt32(br.ReadBytes(4));
                count = Conversion.ToInt32(br.ReadBytes(4));
            }

            // Only a new transfer is refused while busy; later files of a list go on.
            bool busy;
            lock (syncLock)
            {
                // Example: pos 1 while BUSY refuses and replies 1; pos 2 while BUSY goes on and
                // replies 0.
                busy = pos == 1 && status == Const.TCPState.BUSY;
                if (!busy)
                    status = Const.TCPState.BUSY;
            }
            // The 4-byte answer precedes the name and length, so the sender waits for it before
            // sending them.
            bw.Write(Conversion.Int32ToBytesBE(busy ? 1 : 0));
            bw.Flush();
            if (busy)
                return;

            String path;
            String temp;
            long length;
            FileStream fos;
            try
            {
                String name = readUTF(br);
                length = Conversion.ToInt64BE(br.ReadBytes(8));
                // The final name comes from Utils.rename in the download folder; the data is
                // written under the temp name derived from it.
                path = Utils.rename(new Preference().Downpath, name);
                temp = Utils.getTempFilename(path);
                fos = new FileStream(temp, FileMode.Create, FileAccess.Write);
            }
            catch (Exception)
            {
                // Nothing was received, so this server must not stay busy.
                Status = Const.TCPState.NORMAL;
                // Rethrown to OnReceive, which logs it and closes the connection.
                throw;
            }

            FileInfoBean fib = new FileInfoBean();
            fib.setFilename(path);
            fib.setTotalSize(length);
            fib.setDirection("R");
            fib.setFrom(header.getUid());
            // The socket is kept on the bean, so code that holds the bean can reach this
            // connection.
            fib.setSocket(socket);

            // The "R" map is keyed by the sender's uid.
            TransferInfoBean tib = new TransferInfoBean();
            tib.setUid(header.getUid());
            tib.setDirection("R");
            tib.setFrom(header.getUid());
            TcpArgBean arg = new TcpArgBean();
            arg.Str = "R";
            arg.Obj1 = tib;
            if (pos > 1)
            {
                // For later files the handler is asked with message 205; if it returns a
                // registered transfer, the file is appended to that one, otherwise to the new
                // bean.
                arg.Msg = 205;
                TransferInfoBean registered = transfer(arg);
                if (registered != null)
                    tib = registered;
                tib.addFibList(fib);
            }
            else
            {
                // The first file opens a new transfer, marked in progress and registered under the
                // file or file-list message.
                tib.setState(Const.TransferState.INPROGRESS);
                tib.addFibList(fib);
                arg.Msg = service == 53 ? Const.TcpMsgEvent.REGISTER_RECEIVE_FILE : Const.TcpMsgEvent.REGISTER_RECEIVE_FILELIST;
                transfer(arg);
            }
            mRecvTib = tib;

            arg = new TcpArgBean();
            arg.Msg = Const.TcpMsgEvent.START_RECEIVE_FILE;
            arg.Obj1 = tib;
            arg.Arg1 = pos;
            arg.Arg2 = count;
            // Pos and count let the owner show which file of the list is arriving.
            raise(arg);

            long received = 0;
            try
            {
                // Each read is capped at the bytes still expected, so nothing beyond the announced
                // length is consumed; a read of 0 ends the loop early.
                byte[] buffer = new byte[32768];
                long time = Utils.CurrentTimeMillis();
                int n;
                // A negative state (cancel) stops the copy before the next chunk, as the senders do.
                while (received < length && fib.getState() >= 0 && tib.getState() >= 0
                    && (n = br.Read(buffer, 0, (int)Math.Min(buffer.Length, length - received))) > 0)
                {
                    fos.Write(buffer, 0, n);
                    received += n;
                    fib.setTransferedSize(received);
                    // Progress is raised at most every 100 ms. Example: 250000 of 1000000 bytes
                    // gives 25; the multiply is done in long, so large files do not overflow.
                    if (Utils.CurrentTimeMillis() - time > 100)
                    {
                        time = Utils.CurrentTimeMillis();
                        arg = new TcpArgBean();
                        arg.Msg = Const.TcpMsgEvent.UPDATE_PROGRESS;
                        arg.Str = header.getUid();
                        arg.Obj1 = fib;
                        arg.Arg1 = (int)(received * 100 / length);
                        raise(arg);
                    }
                }
            }
            catch (Exception e)
            {
                // A failed read is only logged; the short count is handled below.
                Console.WriteLine("TcpServer receive : " + e.Message);
            }
            finally
            {
                // Closed before the temp file is deleted or handed over for renaming.
                fos.Close();
            }

            arg = new TcpArgBean();
            arg.Obj1 = tib;
            arg.Str = category;
            arg.Arg1 = pos;
            // Fewer bytes than announced covers both a cancel and a dropped connection; both end
            // as CANCELED.
            if (received < length)
            {
                // Cancelled or cut off: no partial file is left behind.
                File.Delete(temp);
                fib.setState(Const.TransferState.CANCELED);
                tib.setState(Const.TransferState.CANCELED);
                arg.Msg = Const.TcpMsgEvent.ERROR_RECEIVE_FILE;
                raise(arg);
                return;
            }

            fib.setState(Const.TransferState.COMPLETED);
            // Example: after pos 1 of 3, index 1 is requested, which is the second file; after pos
            // 3 of 3 the transfer completes.
            if (pos < count)
            {
                arg.Msg = Const.TcpMsgEvent.END_RECEIVE_FILE_ITEM;
                raise(arg);
                // Asks the sender for the next file, 0-based index pos.
                ReceiveFileList next = new ReceiveFileList(remoteIp, pos, mMyInfoBean.getIp(), mMyInfoBean.getUid(), category, arg);
                next.eventHandler = handler;
                // Runs on this connection thread before OnReceive's finally closes this socket.
                next.run(null);
            }
            else
            {
                tib.setState(Const.TransferState.COMPLETED);
                arg.Msg = Const.TcpMsgEvent.END_RECEIVE_FILE;
                raise(arg);
            }
        }

        private void sendFileList(MyInfoBean target, String[] files, int index, String category)
        {
            // Shared by services 85 (a new list starting at index 0) and 84 (a later index).
            FileListSendClient client = new FileListSendClient(target, files, index, mMyInfoBean.getUid(), mMyInfoBean.getIp(), category);
            client.eventHandler = handler;
            client.setTransferHandler(transferHandler);
            client.run(null);
        }

        private void raise(TcpArgBean arg)
        {
            try
            {
                // A throwing handler is logged so it cannot abort the service in progress.
                handler(arg);
            }
            catch (Exception e)
            {
                Console.WriteLine("TcpServer handler " + arg.Msg + " : " + e.ToString());
            }
        }

        private TransferInfoBean transfer(TcpArgBean arg)
        {
            try
            {
                // Returns null on failure; receiveFile then keeps its own new bean.
                return transferHandler(arg);
            }
            catch (Exception e)
            {
                Console.WriteLine("TcpServer transferHandler " + arg.Msg + " : " + e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Reads a 2-byte big-endian length and that many UTF-8 bytes, trimmed (writeUTF and
        /// writeUTFUnicode both fit).
        /// </summary>
        private static String readUTF(BinaryReader br)
        {
            // Example: the bytes 00 05 followed by five bytes of UTF-8 yield that 5-byte string.
            return Conversion.BytesToStr(br.ReadBytes(Conversion.twoByteToIntBE(br.ReadBytes(2))));
        }

        /// <summary>
        /// Int32BE length and JPEG bytes; length 0 without an image.
        /// </summary>
        private static void writeImage(BinaryWriter bw, Image image)
        {
            byte[] bytes = new byte[0];
            if (image != null)
            {
                MemoryStream ms = new MemoryStream();
                // Re-encoded as JPEG whatever the source format.
                image.Save(ms, ImageFormat.Jpeg);
                bytes = ms.ToArray();
            }
            bw.Write(Conversion.Int32ToBytesBE(bytes.Length));
            bw.Write(bytes);
            bw.Flush();
        }

        /// <summary>
        /// "C:\share\a.jpg" is advertised as "/share/a.jpg".
        /// </summary>
        private static String getRemoteName(String fullPath)
        {
            // The drive is dropped, so "D:\share\a.jpg" is also advertised as "/share/a.jpg".
            return "/" + fullPath.Substring(Path.GetPathRoot(fullPath).Length).Replace('\\', '/');
        }

        /// <summary>
        /// Maps an advertised name back to a file of the share folder; null if there is no such file.
        /// </summary>
        private static String getLocalPath(String name)
        {
            // Exactly one trailing separator is kept, so a root of "C:\share" cannot prefix-match
            // "C:\shared\x.jpg".
            String root = Path.GetFullPath(new Preference().Rootpath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // "/share/a.jpg" becomes "C:\share\a.jpg" on the root's drive; GetFullPath resolves
            // "." and ".." segments before the prefix test below.
            String path = Path.GetFullPath(Path.Combine(Path.GetPathRoot(root), name.TrimStart('/')));
            // Compared case-insensitively; a file outside the share folder returns null even if it
            // exists.
            if (File.Exists(path) && path.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                return path;
            return null;
        }
    }
}
