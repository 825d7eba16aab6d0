/*
 * Tests two device exchanges over raw TCP on loopback. In the first, a device asks this PC's
 * simple server for a shared song's tags and cover. In the second, this PC's delete client talks
 * to a listener that plays the device. The helpers read four-byte integers and length-prefixed
 * UTF-8 strings off the stream, and any short read fails the test. AskInfo writes a request made
 * of a header, a two-byte length, the drive-less path and a four-byte value. The info test starts
 * the simple server, checks four cases against it and stops it in finally.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ZallaRia.bean;
using ZallaRia.common;
using ZallaRia.net;
using Xunit;

namespace ZallaRia.Tests
{
    // What a phone or board asks of this PC, and what this PC asks of it.
    [Collection("registry")]
    public class DeviceTests
    {
        /// <summary>
        /// BinaryReader.ReadBytes returns fewer bytes when the stream ends early, so this length
        /// check turns a short answer into a test failure instead of a truncated value.
        /// </summary>
        static byte[] Exactly(BinaryReader reader, int count)
        {
            byte[] bytes = reader.ReadBytes(count);
            Assert.Equal(count, bytes.Length);
            return bytes;
        }

        static int Int32BE(BinaryReader reader)
        {
            return Conversion.ToInt32(Exactly(reader, 4));
        }

        static string Utf(BinaryReader reader)
        {
            // The string has a two-byte length followed by that many UTF-8 bytes. For example,
            // "Evening Song" arrives as a length of 12 followed by 12 bytes.
            return Encoding.UTF8.GetString(Exactly(reader, Conversion.twoByteToIntBE(Exactly(reader, 2))));
        }

        static string TaggedSong(string root)
        {
            // The file is 200 copies of one 417-byte buffer, 83,400 bytes in all, with only the
            // first four bytes of each copy set. This gives TagLib a file it can open and tag.
            string song = Path.Combine(root, "evening.mp3");
            using (FileStream f = File.Create(song))
            {
                byte[] frame = new byte[417];
                frame[0] = 0xFF; frame[1] = 0xFB; frame[2] = 0x90; frame[3] = 0xC4;
                for (int i = 0; i < 200; i++) f.Write(frame, 0, frame.Length);
            }
            TagLib.File tags = TagLib.File.Create(song);
            tags.Tag.Title = "Evening Song";
            tags.Tag.Album = "Share Album";
            tags.Tag.Performers = new[] { "Share Singer" };
            // The cover is a 64x48 PNG made by Fixtures.Png and embedded as raw bytes. The test
            // later checks only that it decodes to an image with a positive width.
            tags.Tag.Pictures = new TagLib.IPicture[] { new TagLib.Picture(new TagLib.ByteVector(File.ReadAllBytes(Fixtures.Png(Path.Combine(root, "cover.png"), 64, 48)))) };
            tags.Save();
            return song;
        }

        /// <summary>
        /// Each call opens a new connection to the simple server port and leaves the request
        /// flushed on it. The caller owns the returned client and disposes it.
        /// </summary>
        static TcpClient AskInfo(string file, int service = 66)
        {
            TcpClient client = new TcpClient("127.0.0.1", Const.Port.TCP_SIMPLE_SERVER);
            BinaryWriter writer = new BinaryWriter(client.GetStream());
            Header header = new Header();
            header.setPrefix(Const.AppInfo.PREFIX);
            header.setVersion(Const.AppInfo.VERSION);
            header.setService(service);
            header.setIp("127.0.0.1");
            header.setUid("600000000006");
            writer.Write(header.getBytes());
            // The drive root is dropped, backslashes become slashes and a leading slash is added.
            // For example, C:\Temp\zr-info\evening.mp3 becomes /Temp/zr-info/evening.mp3.
            byte[] name = Encoding.UTF8.GetBytes("/" + file.Substring(Path.GetPathRoot(file).Length).Replace('\\', '/'));
            // The name length is written as two bytes, high byte first, so a name longer than
            // 65,535 bytes cannot be expressed.
            writer.Write(new[] { (byte)(name.Length >> 8), (byte)name.Length });
            writer.Write(name);
            writer.Write(Conversion.Int32ToBytesBE(1));
            writer.Flush();
            return client;
        }

        /// <summary>
        /// Returns how many of the first four answer bytes arrived. That is 4 when a status comes
        /// back, 0 when the server closes without writing, and 0 when the connection throws an
        /// IOException.
        /// </summary>
        static int AnswerLength(string file, int service)
        {
            try
            {
                using (TcpClient client = AskInfo(file, service)) return new BinaryReader(client.GetStream()).ReadBytes(4).Length;
            }
            catch (IOException)
            {
                return 0;
            }
        }

        [Fact]
        public void MusicInfoOfSharedFileForDevice()
        {
            string root = Fixtures.NewShare("info");
            string song = TaggedSong(root);
            ServerManager servers = new ServerManager();
            // The server is stopped in finally, so the fixed port is free for the next test in the
            // non-parallel collection.
            servers.startTcpSimpleServer(new MyInfoBean(), null, arg => { });
            try
            {
                using (TcpClient client = AskInfo(song))
                {
                    BinaryReader reader = new BinaryReader(client.GetStream());
                    // A success answer is status 1, then title, album and performer as
                    // length-prefixed strings, then an eight-byte length and that many image
                    // bytes.
                    Assert.Equal(1, Int32BE(reader));
                    Assert.Equal(new[] { "Evening Song", "Share Album", "Share Singer" }, new[] { Utf(reader), Utf(reader), Utf(reader) });
                    int length = (int)Conversion.ToInt64BE(Exactly(reader, 8));
                    using (Image cover = Image.FromStream(new MemoryStream(Exactly(reader, length))))
                    {
                        Assert.True(cover.Width > 0);
                    }
                }

                // A Korean title that was read as Latin-1 goes out as Korean again.
                TagLib.File tags = TagLib.File.Create(song);
                // Each euc-kr byte of the title becomes one Latin-1 character, so the stored tag
                // holds that misread text. The server is expected to send back the original
                // Korean.
                tags.Tag.Title = Encoding.GetEncoding("ISO-8859-1").GetString(Encoding.GetEncoding("euc-kr").GetBytes("반달"));
                tags.Save();
                using (TcpClient client = AskInfo(song))
                {
                    BinaryReader reader = new BinaryReader(client.GetStream());
                    Assert.Equal(1, Int32BE(reader));
                    Assert.Equal("반달", Utf(reader));
                }

                // A file that is not there gets the failure status alone.
                using (TcpClient client = AskInfo(Path.Combine(root, "gone.mp3")))
                {
                    BinaryReader reader = new BinaryReader(client.GetStream());
                    Assert.Equal(0, Int32BE(reader));
                    // An empty one-byte read means the server closed right after the status, with
                    // no tag strings following it.
                    Assert.Empty(reader.ReadBytes(1));
                }

                // Devices asking at once are each served by their own header: 66 gets a status,
                // another service nothing.
                for (int round = 0; round < 50; round++)
                {
                    // Each round sends four requests in parallel: even indexes use service 66 and
                    // odd ones use 12. The expected lengths {4,0,4,0} mean only service 66 gets a
                    // status back. Fifty rounds give a header applied to the wrong connection many
                    // chances to show up.
                    Task<int>[] asks = Enumerable.Range(0, 4).Select(i => Task.Run(() => AnswerLength(song, i % 2 == 0 ? 66 : 12))).ToArray();
                    Assert.Equal(new[] { 4, 0, 4, 0 }, asks.Select(t => t.Result));
                }
            }
            finally
            {
                servers.stop(ServerManager.SERVER_TCP_SIMPLE);
            }
        }

        [Fact]
        public void DeleteRequestAsDeviceReceivesIt()
        {
            // A plain listener on the TCP_SERVER port plays the device that FileDeleteClient
            // connects to.
            TcpListener device = new TcpListener(IPAddress.Loopback, Const.Port.TCP_SERVER);
            device.Start();
            List<string> received = new List<string>();
            Header requestHeader = new Header();
            Thread serve = new Thread(() =>
            {
                using (TcpClient pc = device.AcceptTcpClient())
                {
                    BinaryReader reader = new BinaryReader(pc.GetStream());
                    // Strings are trimmed because the comparison is on their content only. The
                    // listener reads the header, two strings and a reply, then a count followed by
                    // twice that many strings.
                    requestHeader.setBytes(Exactly(reader, Header.headerLength));
                    received.Add(Utf(reader).Trim());
                    received.Add(Utf(reader).Trim());
                    new BinaryWriter(pc.GetStream()).Write(Conversion.Int32ToBytesBE(0));
                    int count = Int32BE(reader);
                    for (int i = 0; i < count * 2; i++) received.Add(Utf(reader).Trim());
                }
            });
            serve.Start();
            Header me = new Header();
            me.setUid("700000000007");
            me.setIp("127.0.0.1");
            new FileDeleteClient("127.0.0.1", Const.CATEGORY_MUSIC.ToString(), me, new List<string> { "/sdcard/Music/a b.mp3", "/sdcard/Music/c.mp3" }, new List<string> { "4", "9" }).run(null);
            // The five-second join limit means a stuck exchange ends in failed asserts instead of
            // a hung test. The listener is stopped either way.
            serve.Join(5000);
            device.Stop();

            Assert.Equal(89, requestHeader.getService());
            Assert.Equal("700000000007", requestHeader.getUid());
            // The expected transcript is the IP, the count as the text "2", both paths in order
            // (the space in "a b.mp3" kept) and then both ids in order.
            Assert.Equal(new[] { "127.0.0.1", "2", "/sdcard/Music/a b.mp3", "/sdcard/Music/c.mp3", "4", "9" }, received);
        }
    }
}
