// Stand-in for a phone/board's app (replaces the Android/board app the PCs talk to, which is not
// part of this project): announces itself as an Android device on UDP 13851, serves its folder's
// content list (49) and deletes (89) on TCP 13852, answers now playing, position and player
// actions (80, 81, 82) on TCP 13862 for one media item of its folder, and on the command
// "info <pcIp> <path>" asks a PC's TcpSimple (66) for a music file's information.
// Its folder stands for the device's storage "/sdcard". Run it inside the LAN stand-in only, with
// absolute paths (lan.sh changes the folder); it ends when its input ends (Ctrl-D):
//   stubs/lan.sh run device mono $PWD/stubs/device/bin/Debug/net48/Device.exe 10.77.0.20 <nickname> <folder> [password]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

using ZallaRia.bean;
using ZallaRia.common;
using ZallaRia.net;

namespace Device
{
    class Program
    {
        const String ROOT = "/sdcard";
        const int PERIOD = 3000;
        const int MAX_VOLUME = 15;

        static String sIp;
        static String sUid;
        static String sFolder;
        static DataBean sData = new DataBean();
        static readonly Object sLock = new Object();

        // The player: one media item, its position advancing with the clock while it plays.
        static String sTitle;
        static int sDuration;
        static int sReady;
        static byte[] sCover = new byte[0];
        static bool sOpen = true;
        static bool sPlaying = true;
        static int sVolume = 7;
        static long sPosition = 0;
        static long sPositionTime = Utils.CurrentTimeMillis();

        static void Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("usage: Device.exe <ip> <nickname> <folder> [password]");
                return;
            }
            sIp = args[0];
            sFolder = Path.GetFullPath(args[2]).TrimEnd('/');
            sUid = Utils.CurrentTimeMillis().ToString().Substring(0, 12);
            sData.setNickname(args[1]);
            sData.setPassword(args.Length > 3 ? args[3] : "0000");
            sData.setDeviceid(Const.DeviceId.CP);
            sData.setCertificate("1");
            openMedia();

            // Bound to the given address, so a wrong address stops here before anything is sent.
            listen(Const.Port.TCP_SERVER);
            listen(Const.Port.TCP_SIMPLE_SERVER);
            Thread finder = new Thread(discover);
            finder.IsBackground = true;
            finder.Start();
            Console.WriteLine("device " + args[1] + " uid " + sUid + " at " + sIp + ", " + ROOT + " = " + sFolder);

            // Inside lan.sh's PID namespace it is the init process, which ignores Ctrl-C and kill
            // without -9.
            String line;
            while ((line = Console.ReadLine()) != null)
            {
                String[] words = line.Trim().Split(new char[] { ' ' }, 3);
                if (words.Length == 3 && words[0].Equals("info"))
                {
                    requestInfo(words[1], words[2]);
                }
                else if (words[0].Length > 0)
                {
                    Console.WriteLine("commands: info <pcIp> <path>");
                }
            }
        }

        /// <summary>
        /// Loads the first music file of the folder, or a placeholder when there is none.
        /// </summary>
        static void openMedia()
        {
            List<String> music = Utils.getLocalFilelist(sFolder, Const.CATEGORY_MUSIC, 0);
            if (music.Count == 0)
            {
                sTitle = "No music";
                sReady = Const.MediaState.READY_NON;
                return;
            }
            sTitle = Path.GetFileNameWithoutExtension(music[0]);
            sReady = Const.MediaState.READY_AUDIO;
            try
            {
                TagLib.File file = TagLib.File.Create(music[0]);
                sDuration = (int)file.Properties.Duration.TotalMilliseconds;
                if (!String.IsNullOrEmpty(file.Tag.Title))
                {
                    sTitle = file.Tag.Title;
                }
                // The PC shows the text after a line break as the singer (MediaBean.getSinger).
                if (!String.IsNullOrEmpty(file.Tag.FirstPerformer))
                {
                    sTitle += "\r\n" + file.Tag.FirstPerformer;
                }
                if (file.Tag.Pictures.Length > 0)
                {
                    sCover = file.Tag.Pictures[0].Data.Data;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("media " + music[0] + ": " + e.Message);
            }
            Console.WriteLine("now playing " + sTitle.Replace("\r\n", " / ") + " (" + sDuration + " ms) from " + music[0]);
        }

        /// <summary>
        /// The position in ms; the player stops at the end of the item.
        /// </summary>
        static int position()
        {
            long now = Utils.CurrentTimeMillis();
            if (sPlaying)
            {
                sPosition += now - sPositionTime;
            }
            sPositionTime = now;
            if (sPosition >= sDuration)
            {
                sPosition = sDuration;
                sPlaying = false;
            }
            return (int)sPosition;
        }

        static Header makeHeader(int service)
        {
            Header header = new Header();
            header.setPrefix(Const.AppInfo.PREFIX);
            header.setVersion(Const.AppInfo.VERSION);
            header.setService(service);
            header.setIp(sIp);
            header.setUid(sUid);
            header.setConnectTime(Utils.CurrentTimeMillis());
            return header;
        }

        /// <summary>
        /// Announces every PERIOD ms on the subnet broadcast and answers a newcomer's announcement
        /// with an ECHO, as the PC's HostFinder does.
        /// </summary>
        static void discover()
        {
            UdpClient udp = new UdpClient();
            udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            udp.Client.ReceiveTimeout = 500;
            udp.EnableBroadcast = true;
            udp.Client.Bind(new IPEndPoint(IPAddress.Any, Const.Port.UDP));
            IPEndPoint broadcast = new IPEndPoint(IPAddress.Parse(sIp.Substring(0, sIp.LastIndexOf('.')) + ".255"), Const.Port.UDP);
            Dictionary<String, long> seen = new Dictionary<String, long>();
            long lastSend = 0;
            while (true)
            {
                try
                {
                    long now = Utils.CurrentTimeMillis();
                    if (now - lastSend >= PERIOD)
                    {
                        lastSend = now;
                        send(udp, Const.HostFinderMsg.CONNECT, broadcast);
                    }
                    IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                    Header header = new Header();
                    header.setBytes(udp.Receive(ref remote));
                    String uid = header.getUid();
                    if (!header.getPrefix().Equals(Const.AppInfo.PREFIX) || uid.Equals(sUid))
                    {
                        continue;
                    }
                    long last;
                    bool isNew = !seen.TryGetValue(uid, out last) || now - last > PERIOD * 3;
                    seen[uid] = now;
                    if (isNew)
                    {
                        DataBean data = new DataBean();
                        data.setBytes(header.getData());
                        Console.WriteLine("found " + data.getNickname() + " (" + data.getDeviceid() + ") at " + header.getIp() + " uid " + uid);
                        if (header.getService() != Const.HostFinderMsg.ECHO)
                        {
                            send(udp, Const.HostFinderMsg.ECHO, new IPEndPoint(remote.Address, Const.Port.UDP));
                        }
                    }
                }
                catch (Exception)
                {
                    // Receive timeouts and short packets.
                }
            }
        }

        static void send(UdpClient udp, int service, IPEndPoint to)
        {
            Header header = makeHeader(service);
            header.setData(sData.getBytes());
            byte[] bytes = header.getBytes();
            udp.Send(bytes, bytes.Length, to);
        }

        static void listen(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Parse(sIp), port);
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    Socket socket = listener.AcceptSocket();
                    Thread client = new Thread(() => serve(socket));
                    client.IsBackground = true;
                    client.Start();
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        static void serve(Socket socket)
        {
            try
            {
                using (NetworkStream stream = new NetworkStream(socket, true))
                {
                    BinaryReader br = new BinaryReader(stream);
                    BinaryWriter bw = new BinaryWriter(stream);
                    Header header = new Header();
                    header.setBytes(br.ReadBytes(Header.headerLength));
                    String remoteIp = ((IPEndPoint)socket.RemoteEndPoint).Address.ToString();
                    switch (header.getService())
                    {
                        case 49:
                            sendContentList(br, bw);
                            break;
                        case 89:
                            delete(br, bw, remoteIp);
                            break;
                        case 80:
                            lock (sLock)
                            {
                                Utils.writeUTFUnicode(bw, sOpen ? sTitle : "");
                                if (sOpen)
                                {
                                    bw.Write(int32BE(sDuration));
                                    bw.Write(int32BE(MAX_VOLUME));
                                    bw.Write(int32BE(sVolume));
                                    bw.Write(int32BE(sReady));
                                    bw.Write(int32BE(sCover.Length));
                                    bw.Write(sCover);
                                }
                            }
                            break;
                        case 81:
                            lock (sLock)
                            {
                                bw.Write((byte)(sOpen ? 1 : 0));
                                if (sOpen)
                                {
                                    bw.Write(int32BE(position()));
                                    bw.Write(int32BE(sVolume));
                                    bw.Write((byte)(sPlaying ? 1 : 0));
                                }
                            }
                            break;
                        case 82:
                            bw.Write(execute(readUTF(br)));
                            break;
                    }
                    bw.Flush();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("request failed: " + e.Message);
            }
        }

        /// <summary>
        /// Int32BE count and ContentBeans of one page of the folder, as the PC's TcpServer answers.
        /// </summary>
        static void sendContentList(BinaryReader br, BinaryWriter bw)
        {
            readUTF(br);    // this device's ip
            int category = Utils.strToInt32(Encoding.UTF8.GetString(br.ReadBytes(8)).Trim());
            readUTF(br);    // keyword
            int offset = readInt32BE(br);
            List<String> files = Utils.getLocalFilelist(sFolder, category, offset);
            bw.Write(int32BE(files.Count));
            for (int i = 0; i < files.Count; i++)
            {
                FileInfo file = new FileInfo(files[i]);
                ContentBean bean = new ContentBean();
                bean.setWrite(true);
                bean.setUid(sUid);
                bean.setId(offset + i);
                bean.setFilename(ROOT + file.FullName.Substring(sFolder.Length));
                bean.setFilesize(file.Length);
                bean.setMimetype(Utils.getMimeType(file.Extension));
                bean.setThumbid(offset + i);
                bean.setTitle(Path.GetFileNameWithoutExtension(file.Name));
                bean.setDuration(Utils.getDuration(file.FullName, category));
                bw.Write(bean.getBytes());
            }
            Console.WriteLine("content list: category " + category + ", offset " + offset + ", " + files.Count + " files");
        }

        /// <summary>
        /// Accepts with 0, then reads the count, the names and the ids up to the end of the stream.
        /// A deletion is followed by a content list update notice to the asking PC.
        /// </summary>
        static void delete(BinaryReader br, BinaryWriter bw, String remoteIp)
        {
            readUTF(br);    // the PC's ip
            readUTF(br);    // category
            bw.Write(int32BE(0));
            bw.Flush();
            int count = readInt32BE(br);
            List<String> names = new List<String>();
            for (int i = 0; i < count; i++)
            {
                names.Add(readUTF(br));
            }
            List<String> ids = new List<String>();
            byte[] length;
            while ((length = br.ReadBytes(2)).Length == 2)
            {
                ids.Add(Encoding.UTF8.GetString(br.ReadBytes(length[0] << 8 | length[1])).Trim());
            }
            bool deleted = false;
            for (int i = 0; i < names.Count; i++)
            {
                String path = names[i].StartsWith(ROOT + "/") ? Path.GetFullPath(sFolder + names[i].Substring(ROOT.Length)) : "";
                String id = i < ids.Count ? ids[i] : "";
                bool found = path.StartsWith(sFolder + "/") && File.Exists(path);
                if (found)
                {
                    File.Delete(path);
                    deleted = true;
                }
                Console.WriteLine((found ? "deleted " : "no such file ") + names[i] + " (id " + id + ")");
            }
            if (deleted)
            {
                new SendShortMessage(remoteIp, Const.TcpShortMsg.MSG_UPDATE_CONTENT_LIST, sUid, sIp).run(null);
            }
        }

        /// <summary>
        /// Replies 0 to ACTION_FINISH, which closes the PC's remote control, and 1 otherwise.
        /// </summary>
        static byte execute(String word)
        {
            Console.WriteLine("action " + word);
            String[] parts = word.Split(':');
            lock (sLock)
            {
                position();
                switch (parts[0])
                {
                    case "ACTION_PLAY":
                        if (!sOpen || sPosition >= sDuration)
                        {
                            sPosition = 0;
                        }
                        sOpen = true;
                        sPlaying = true;
                        break;
                    case "ACTION_PAUSE":
                        sPlaying = false;
                        break;
                    case "ACTION_SEEKTO":
                        sPosition = Math.Min(Utils.strToInt32(parts[1]), sDuration);
                        break;
                    case "ACTION_VOLUMETO":
                        sVolume = Math.Min(Utils.strToInt32(parts[1]), MAX_VOLUME);
                        break;
                    case "ACTION_FINISH":
                        sOpen = false;
                        sPlaying = false;
                        sPosition = 0;
                        return 0;
                }
            }
            return 1;
        }

        /// <summary>
        /// Service 66 to a PC's TcpSimple: status, then title, album, singer and the picture, or
        /// only the status when the PC has no such file.
        /// </summary>
        static void requestInfo(String pcIp, String name)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(IPAddress.Parse(pcIp), Const.Port.TCP_SIMPLE_SERVER);
                    NetworkStream stream = client.GetStream();
                    BinaryReader br = new BinaryReader(stream);
                    BinaryWriter bw = new BinaryWriter(stream);
                    bw.Write(makeHeader(66).getBytes());
                    Utils.writeUTFUnicode(bw, name);
                    bw.Write(int32BE(1));
                    bw.Flush();
                    byte[] status = br.ReadBytes(4);
                    byte[] length = br.ReadBytes(2);
                    if (length.Length < 2)
                    {
                        Console.WriteLine("info " + name + ": " + (status.Length < 4 ? "no answer" : "not found (status " + status[3] + ")"));
                        return;
                    }
                    String title = Encoding.UTF8.GetString(br.ReadBytes(length[0] << 8 | length[1])).Trim();
                    String album = readUTF(br);
                    String singer = readUTF(br);
                    byte[] size = br.ReadBytes(8);
                    String picture = "none";
                    if (size.Length == 8)
                    {
                        Array.Reverse(size);
                        picture = br.ReadBytes((int)BitConverter.ToInt64(size, 0)).Length + " bytes";
                    }
                    Console.WriteLine("info " + name + ": title " + title + ", album " + album + ", singer " + singer + ", picture " + picture);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("info " + name + " failed: " + e.Message);
            }
        }

        static byte[] int32BE(int value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            return bytes;
        }

        static int readInt32BE(BinaryReader br)
        {
            byte[] bytes = br.ReadBytes(4);
            Array.Reverse(bytes);
            return BitConverter.ToInt32(bytes, 0);
        }

        /// <summary>
        /// u16 BE byte count and UTF-8 text, trimmed (padded names come from writeUTFUnicode).
        /// </summary>
        static String readUTF(BinaryReader br)
        {
            byte[] length = br.ReadBytes(2);
            return Encoding.UTF8.GetString(br.ReadBytes(length[0] << 8 | length[1])).Trim();
        }
    }
}
