/*
 * Serves music file information over TCP. start binds a listening socket on the configured port,
 * OnAccept takes each client and queues a 50-byte header read, and OnReceive parses that header,
 * handles service 66 and closes the connection. For service 66 the client sends a length-prefixed
 * name and a 4-byte mode. The server joins the name to the share root's drive and uses
 * IsUnderFolder to check that the file stays inside the root. It replies with a 4-byte status, up
 * to three strings chosen by the mode, and a length-prefixed JPEG thumbnail. Each connection
 * carries one request, and accepting continues until stop closes the listening socket.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using ZallaRia.common;
using ZallaRia.bean;
using ZallaRia.Properties;
using System.IO;

namespace ZallaRia.net
{
    public class TcpSimple
    {
        /// <summary>
        /// Callback type that takes a TcpArgBean; the public handler field holds one such delegate
        /// and is null until assigned.
        /// </summary>
        public delegate void tcpEventHandler(TcpArgBean arg);
        public tcpEventHandler handler = null;
        /// <summary>
        /// Lock object used only by the Status property, so reads and writes of status from
        /// callback threads and other threads do not interleave.
        /// </summary>
        private readonly Object syncLock = new Object();

        /// <summary>
        /// Reads and writes status under syncLock; a caller that reads and then writes still does
        /// so in two separately locked steps.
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

        private object serverLock = new Object();

        MyInfoBean mMyInfoBean;
        int mPort;
        int status;
        List<ConnectionInfo> connections = new List<ConnectionInfo>();
        /// <summary>
        /// Listening socket created by start and closed by stop; OnAccept uses it both to finish
        /// the current accept and to queue the next one.
        /// </summary>
        Socket serverSocket = null;

        deleTransferInfo transferHandler = null;

        private TcpListener server = null;

        public TcpSimple(MyInfoBean mib, int port)
        {
            mMyInfoBean = mib;
            mPort = port;
        }

        public void setTransferHandler(deleTransferInfo transferHandler)
        {
            this.transferHandler = transferHandler;
        }

        /// <summary>
        /// Wraps a raw 24-bit RGB pixel buffer in a Bitmap and returns it encoded as JPEG. The
        /// array is pinned so GDI+ can read it at a fixed address, and it is unpinned only after
        /// Save has read every pixel.
        /// </summary>
        private byte[] ConvertBytestoJpegBytes(byte[] pixels24bpp, int W, int H)
        {
            GCHandle gch = GCHandle.Alloc(pixels24bpp, GCHandleType.Pinned);
            // Each row is padded to a multiple of 4 bytes: for W = 10, 24 * 10 + 31 = 271 and 271
            // / 32 = 8, so the stride is 32 bytes for 30 bytes of pixels; the input must hold H
            // rows of that stride.
            int PicLineByteWidth = 4 * (((24 * W) + 31) / 32);
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(W, H, PicLineByteWidth, System.Drawing.Imaging.PixelFormat.Format24bppRgb, gch.AddrOfPinnedObject());
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
            gch.Free();

            return ms.ToArray();
        }

        /// <summary>
        /// Binds to every IPv4 interface on mPort with a backlog of 4 pending connections and
        /// starts the first asynchronous accept. Any failure, such as the port already being in
        /// use, is only written to the console and leaves the server not listening.
        /// </summary>
        public void start()
        {
            try
            {
                serverSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                IPEndPoint ipEnd = new IPEndPoint(IPAddress.Any, mPort);
                serverSocket.Bind(ipEnd);
                serverSocket.Listen(4);
                serverSocket.BeginAccept(new AsyncCallback(OnAccept), null);
            }
            catch (Exception)
            {
                Console.Write("Tcp Server start()");
            }
        }

        /// <summary>
        /// Closing the listening socket ends the accept loop: the pending BeginAccept completes,
        /// EndAccept then throws in OnAccept and is caught there, so no new accept is queued.
        /// Connections already being served are not closed here.
        /// </summary>
        public void stop()
        {
            if (serverSocket != null)
                serverSocket.Close();
        }

        // Callback for connections
        private void OnAccept(IAsyncResult ar)
        {
            try
            {

                // Finishes the accept that triggered this callback; after stop this throws, and
                // the catch below ends the loop.
                Socket clientSocket = serverSocket.EndAccept(ar);
                // The next accept is queued as soon as this one completes and before the header
                // read, so other clients can connect while this one is served.
                serverSocket.BeginAccept(new AsyncCallback(OnAccept), null);
                // Only the header arrives through this connection's own 50-byte buffer, which
                // OnReceive parses after EndReceive. The body and the reply go through a
                // NetworkStream on the callback thread.
                ConnectionInfo connection = new ConnectionInfo();
                connection.Socket = clientSocket;
                connection.Buffer = new byte[50];
                clientSocket.BeginReceive(connection.Buffer, 0, connection.Buffer.Length, SocketFlags.None, new AsyncCallback(OnReceive), connection);
            }
            catch (Exception)
            {
                Console.Write("Tcp Server OnAccept()");
            }
        }

        // Callback for receiving
        private void OnReceive(IAsyncResult ar)
        {
            // Handles one request and closes the connection in the finally block whatever happens;
            // the four locals start as null so that block closes only what was actually opened.
            Socket clientSocket = null;
            NetworkStream networkStream = null;
            BinaryReader dataInputStream = null;
            BinaryWriter dataOutputStream = null;
            try
            {
                ConnectionInfo connection = (ConnectionInfo)ar.AsyncState;
                clientSocket = connection.Socket;
                clientSocket.EndReceive(ar);

                Header header = new Header();
                // Parses the fixed header from the buffer filled by the receive; the service code
                // it yields selects the branch below.
                header.setBytes(connection.Buffer);

                // Everything after the header is read and written synchronously through this
                // stream on the callback thread, so a slow client holds this thread until it
                // finishes or fails.
                networkStream = new NetworkStream(clientSocket);

                dataInputStream = new BinaryReader(networkStream);
                dataOutputStream = new BinaryWriter(networkStream);

                Console.WriteLine("header.getService()=" + header.getService());

                // Only service 66 has a branch; for any other code nothing is written and the
                // finally block closes the connection.
                switch (header.getService())
                {
                    // GET_FULL_PATH_MUSIC_INFO
                    case 66:
                        {
                            // length of filename
                            byte[] strLen = dataInputStream.ReadBytes(2);
                            // The name arrives as a 2-byte big-endian length followed by that many
                            // bytes; for length bytes 0x00 0x0C, the next 12 bytes form the name.
                            String filename = Conversion.BytesToStr(dataInputStream.ReadBytes(Conversion.twoByteToIntBE(strLen)));

                            // pid by which tcp thread was created
                            int pid = Conversion.ToInt32(dataInputStream.ReadBytes(4));

                            Preference preferenceBean = new Preference();
                            // shareRoot serves twice: as the prefix for the requested path and as
                            // the folder that IsUnderFolder checks the resolved file against.
                            String shareRoot = Utils.getShareDrive(preferenceBean.Rootpath);
                            // This keeps only the drive part of the share root and appends the
                            // requested name. With a root of "D:\Share" and a name of
                            // "\Share\a.mp3", the result is "D:\Share\a.mp3".
                            String path = shareRoot.TrimEnd(Path.DirectorySeparatorChar);
                            path = path + filename;

                            // FileInfo is built from the joined path before the separator
                            // replacement below, so Exists and FullName reflect the joined form.
                            FileInfo fileInfo = new FileInfo(path);

                            // From here on, path is the form passed to TagLib, Path.GetFileName
                            // and Utils.getThumbnail.
                            path = path.Replace("//", @"\");

                            // The file must exist and its full name must start with the share root
                            // plus a separator. FullName resolves ".." segments first, so a name
                            // such as "\..\x.mp3" lands outside the root and gets status 0.
                            if (fileInfo.Exists && IsUnderFolder(fileInfo.FullName, shareRoot))
                            {
                                // The 4-byte big-endian status is the first thing the client
                                // reads; everything else follows it only on success.
                                dataOutputStream.Write(Conversion.Int32ToBytesBE(1));    //성공시 1
                                dataOutputStream.Flush();

                                string artist = string.Empty;     //id3 tag artist
                                string folder = fileInfo.Name;     //폴더명
                                // Cuts at the last dot to drop the extension: "a.b.mp3" gives
                                // "a.b". The name needs a dot, because without one LastIndexOf
                                // gives -1, Substring throws and the outer catch ends the
                                // connection after the status has been sent.
                                folder = folder.Substring(0, folder.Length - (folder.Length - folder.LastIndexOf(".")));

                                // pid + 1 == 1 holds for pid 0, which sends the name without its
                                // extension and two empty strings; pid 1 sends tag text and pid 2
                                // repeats the pid 0 reply. Any other pid skips all three strings
                                // and goes straight to the thumbnail.
                                if (pid + 1 == 1)      //titleonry
                                {
                                    Utils.writeUTFUnicode(dataOutputStream, Utils.getUTF16LEFilename(folder));
                                    dataOutputStream.Flush();
                                    Utils.writeUTFUnicode(dataOutputStream, artist);
                                    dataOutputStream.Flush();
                                    Utils.writeUTFUnicode(dataOutputStream, artist);
                                    dataOutputStream.Flush();
                                }
                                else if (pid + 1 == 2)      //  full id3 tag
                                {
                                    try
                                    {
                                        // TagLib reads the tags from the file; Title, Album and
                                        // FirstArtist come back null when the tag lacks them, and
                                        // the checks below replace those nulls.
                                        TagLib.File file = TagLib.File.Create(path);
                                        String title = file.Tag.Title;
                                        String album = file.Tag.Album;
                                        String singer = file.Tag.FirstArtist;

                                        // Without a title, the file name minus its extension is
                                        // used: "song.mp3" gives "song".
                                        if (title == null)
                                        {
                                            title = Path.GetFileName(path);
                                            title = title.Substring(0, title.Length - (title.Length - title.LastIndexOf(".")));        // 제목이 없을때 경우 없을때~
                                        }

                                        // unicodeChk becomes true if any character is in the
                                        // OtherLetter category, which includes Hangul syllables
                                        // and CJK ideographs; such text is taken as already
                                        // decoded and sent unchanged.
                                        bool unicodeChk = false;
                                        char[] nameArr = title.ToCharArray();
                                        foreach (char c in nameArr)
                                        {
                                            if (char.GetUnicodeCategory(c) == System.Globalization.UnicodeCategory.OtherLetter)
                                            {
                                                unicodeChk = true;
                                            }
                                        }

                                        Encoding korean = Encoding.GetEncoding("euc-kr");                // 한글
                                        Encoding latin1 = System.Text.Encoding.GetEncoding("ISO-8859-1");
                                        Encoding unicode = Encoding.UTF8;

                                        byte[] latin1_bytes = null;
                                        byte[] unicode_bytes = null;

                                        if (!unicodeChk)
                                        {
                                            // Text without such letters is turned back into
                                            // ISO-8859-1 bytes and re-read as EUC-KR, so tag bytes
                                            // that were decoded as single-byte text come out as
                                            // Korean. Plain ASCII such as "Abc" passes through
                                            // unchanged, because those bytes mean the same in both
                                            // encodings.
                                            latin1_bytes = latin1.GetBytes(title);                                       // byte[]
                                            // Encoding.Convert decodes the bytes as EUC-KR and
                                            // re-encodes them as UTF-8; GetString then turns those
                                            // UTF-8 bytes back into a string for writeUTFUnicode.
                                            unicode_bytes = Encoding.Convert(korean, unicode, latin1_bytes);            // byte[]
                                            Utils.writeUTFUnicode(dataOutputStream, unicode.GetString(unicode_bytes));
                                            dataOutputStream.Flush();
                                        }
                                        else
                                        {
                                            Utils.writeUTFUnicode(dataOutputStream, title);
                                            dataOutputStream.Flush();
                                        }

                                        // The flag is reset so the album gets its own check; the
                                        // same detect-then-convert steps then repeat for album and
                                        // singer.
                                        unicodeChk = false;
                                        if (album == null)
                                        {
                                            // A missing album or artist is sent as the localized
                                            // unknown label rather than as an empty string.
                                            album = Resources.label_unknown;
                                        }
                                        nameArr = album.ToCharArray();
                                        foreach (char c in nameArr)
                                        {
                                            if (char.GetUnicodeCategory(c) == System.Globalization.UnicodeCategory.OtherLetter)
                                            {
                                                unicodeChk = true;
                                            }
                                        }

                                        if (!unicodeChk)
                                        {
                                            latin1_bytes = latin1.GetBytes(album);                                       // byte[]
                                            unicode_bytes = Encoding.Convert(korean, unicode, latin1_bytes);            // byte[]
                                            Utils.writeUTFUnicode(dataOutputStream, unicode.GetString(unicode_bytes));          // byte[]
                                            dataOutputStream.Flush();
                                        }
                                        else
                                        {
                                            Utils.writeUTFUnicode(dataOutputStream, album);
                                            dataOutputStream.Flush();
                                        }

                                        unicodeChk = false;
                                        if (singer == null)
                                        {
                                            singer = Resources.label_unknown;
                                        }
                                        nameArr = singer.ToCharArray();
                                        foreach (char c in nameArr)
                                        {
                                            if (char.GetUnicodeCategory(c) == System.Globalization.UnicodeCategory.OtherLetter)
                                            {
                                                unicodeChk = true;
                                            }
                                        }

                                        if (!unicodeChk)
                                        {
                                            latin1_bytes = latin1.GetBytes(singer);                                       // byte[]
                                            unicode_bytes = Encoding.Convert(korean, unicode, latin1_bytes);            // byte[]
                                            Utils.writeUTFUnicode(dataOutputStream, unicode.GetString(unicode_bytes));          // byte[]
                                            dataOutputStream.Flush();
                                        }
                                        else
                                        {
                                            Utils.writeUTFUnicode(dataOutputStream, singer);
                                            dataOutputStream.Flush();
                                        }
                                    }
                                    catch (Exception) // If some corrupted file that taglib-sharp cannot load, just handle the exeption.
                                    {
                                        // If TagLib cannot open or parse the file, the reply falls
                                        // back to the full file name with its extension, followed
                                        // by the unknown label twice.
                                        Utils.writeUTFUnicode(dataOutputStream, Path.GetFileName(path));
                                        dataOutputStream.Flush();
                                        Utils.writeUTFUnicode(dataOutputStream, Resources.label_unknown);
                                        dataOutputStream.Flush();
                                        Utils.writeUTFUnicode(dataOutputStream, Resources.label_unknown);
                                        dataOutputStream.Flush();
                                    }
                                }
                                else if (pid + 1 == 3)
                                {
                                    // Same reply as for pid 0.
                                    Utils.writeUTFUnicode(dataOutputStream, Utils.getUTF16LEFilename(folder));
                                    dataOutputStream.Flush();
                                    Utils.writeUTFUnicode(dataOutputStream, artist);
                                    dataOutputStream.Flush();
                                    Utils.writeUTFUnicode(dataOutputStream, artist);
                                    dataOutputStream.Flush();
                                }

                                // The thumbnail follows the strings for every mode: its byte
                                // length goes first through Utils.writeLong, then the JPEG bytes,
                                // so the reader knows how many bytes to take.
                                MemoryStream ms = new MemoryStream();
                                // The image from Utils.getThumbnail is encoded as JPEG into memory
                                // and disposed here once saved.
                                Image thumbnail = Utils.getThumbnail(path);
                                thumbnail.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                                thumbnail.Dispose();

                                byte[] thumnailBuffer = ms.ToArray();
                                Utils.writeLong(dataOutputStream, thumnailBuffer.Length);
                                dataOutputStream.Flush();
                                dataOutputStream.Write(thumnailBuffer, 0, thumnailBuffer.Length);            // 썸네일 이미지
                                dataOutputStream.Flush();
                            }
                            else
                            {
                                // Missing files and files outside the share root get status 0 with
                                // nothing after it.
                                dataOutputStream.Write(Conversion.Int32ToBytesBE(0));
                                dataOutputStream.Flush();
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception : ex =" + ex.ToString());
            }
            finally
            {
                // Closes the writer, the reader, the stream and then the socket; an exception from
                // any of these closes is swallowed.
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
        /// Returns true when fullPath lies inside folder. The folder is made absolute, stripped of
        /// trailing separators and given exactly one, so "D:\Share" becomes "D:\Share\". Then
        /// "D:\Share2\a.mp3" does not match, while "D:\share\a.mp3" does because case is ignored.
        /// fullPath must already be absolute.
        /// </summary>
        private static bool IsUnderFolder(string fullPath, string folder)
        {
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// State passed through BeginReceive to OnReceive: the accepted socket and the buffer its
        /// header is read into, one instance per connection.
        /// </summary>
        private class ConnectionInfo
        {
            public Socket Socket;
            public Byte[] Buffer;
        }

        /// <summary>
        /// Byte arrays sized 3, 30, 30, 30, 4, 30 and 1, which add up to 128 bytes in the field
        /// order of an ID3v1 tag block.
        /// </summary>
        class MusicID3Tag
        {
            public Byte[] TAGID = new Byte[3];
            public Byte[] Title = new Byte[30];
            public Byte[] Artist = new Byte[30];
            public Byte[] Album = new Byte[30];
            public Byte[] Year = new Byte[4];
            public Byte[] Comment = new Byte[30];
            public Byte[] Genre = new Byte[1];
        }
    }
}
