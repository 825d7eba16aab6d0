/*
 * Exercises this PC's peer server through the project's send, list and cancel clients. PeerGlue
 * handles the server's callbacks, and the callbacks of Sender and the list client too, so both
 * sides register transfers in one TransferManager. The tests cover the content list and keyword
 * search, one-file and multi-file transfers into Download, Utils.rename for a taken name, refusal
 * while BUSY and a cancel partway through. Where a client's raw request must be inspected, a
 * TcpListener on the server port plays the peer on a thread, joined with a time limit.
 */
using System.Collections.Generic;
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
    // The peer server on 127.0.0.1:13852, reached through the project's own clients.
    [Collection("registry")]
    public class TcpServerTests
    {

        /// <summary>
        /// The send target is the server itself, at its own uid and IP.
        /// </summary>
        static MyInfoBean Target()
        {
            MyInfoBean target = new MyInfoBean();
            target.setUid(PeerGlue.Uid);
            target.setIp("127.0.0.1");
            return target;
        }

        static FileSendClient Sender(PeerGlue peer, string file)
        {
            FileSendClient client = new FileSendClient(Target(), new FileInfo(file), PeerGlue.Uid, "127.0.0.1", Const.CATEGORY_DOCUMENT.ToString());
            // The client's events and transfer lookups use the same PeerGlue methods as the
            // server, so the sending side's registration lands in the same manager as the
            // receiving side's.
            client.eventHandler = peer.Handle;
            client.setTransferHandler(peer.Transfer);
            return client;
        }

        [Fact]
        public void ContentListOfCategoryWithDrivelessNames()
        {
            string root = Fixtures.NewShare("list");
            Fixtures.Png(Path.Combine(root, "a.png"), 20, 10);
            Directory.CreateDirectory(Path.Combine(root, "sub"));
            Fixtures.Png(Path.Combine(root, "sub", "b.png"), 20, 10);
            File.WriteAllText(Path.Combine(root, "c.txt"), "text");
            List<ContentBean> list = null;
            // The delegate is static, so it is removed after each run to keep later tests from
            // firing it. list is set only on RECEIVE_CONTENT_LIST.
            ThreadUIDelegate got = (msg, cat, beans, x) => { if (msg == Const.HostPanelMsg.RECEIVE_CONTENT_LIST) list = (List<ContentBean>)beans; };
            ContentListClient.uideligate += got;
            using (new PeerGlue())
            {
                Header me = new Header();
                me.setUid(PeerGlue.Uid);
                me.setIp("127.0.0.1");
                Header server = new Header();
                server.setUid(PeerGlue.Uid);
                server.setIp("127.0.0.1");
                new ContentListClient(me, server, Const.CATEGORY_IMAGE, "", 0).run();
            }
            ContentListClient.uideligate -= got;

            Assert.NotNull(list);
            string drivelessRoot = "/" + root.Substring(Path.GetPathRoot(root).Length).Replace('\\', '/');
            // Only the two PNGs come back, one of them in a subfolder, and c.txt is left out.
            // Names are trimmed, drive-less and sorted before the comparison.
            Assert.Equal(new[] { drivelessRoot + "/a.png", drivelessRoot + "/sub/b.png" }, list.Select(b => b.getFilename().Trim()).OrderBy(n => n));
            Assert.All(list, b => Assert.Equal(PeerGlue.Uid, b.getUid().Trim()));
            // Each reported size is checked against the file found by stripping the drive-less
            // root and its slash from the name.
            Assert.All(list, b => Assert.Equal(new FileInfo(Path.Combine(root, b.getFilename().Trim().Substring(drivelessRoot.Length + 1))).Length, b.getFilesize()));

            // A peer that searches hears the caller's keyword.
            TcpListener peer = new TcpListener(IPAddress.Loopback, Const.Port.TCP_SERVER);
            // The listener takes the server port after PeerGlue has stopped, so the list client's
            // second run reaches it.
            peer.Start();
            string keyword = null;
            Thread serve = new Thread(() =>
            {
                using (TcpClient pc = peer.AcceptTcpClient())
                {
                    BinaryReader reader = new BinaryReader(pc.GetStream());
                    // Skips the fixed part of the request, the header plus 25 bytes, to reach the
                    // keyword's two-byte length and its UTF-8 bytes.
                    reader.ReadBytes(Header.headerLength + 2 + 15 + 8);
                    keyword = Encoding.UTF8.GetString(reader.ReadBytes(Conversion.twoByteToIntBE(reader.ReadBytes(2))));
                    // Answers with a four-byte 0 and then closes the connection.
                    pc.GetStream().Write(Conversion.Int32ToBytesBE(0), 0, 4);
                }
            });
            serve.Start();
            ContentListClient.uideligate += got;
            new ContentListClient(PeerTests.Host("127.0.0.1", "200000000002"), PeerTests.Host("127.0.0.1", PeerGlue.Uid), Const.CATEGORY_IMAGE, "evening", 0).run();
            ContentListClient.uideligate -= got;
            serve.Join(5000);
            peer.Stop();
            Assert.Equal("evening", keyword);
            // The root's two images fill no second page of 50.
            Fixtures.Png(Path.Combine(root, "d.png"), 20, 10);
            Assert.Empty(Utils.getFilelist(root, Const.CATEGORY_IMAGE, 50));
        }

        [Fact]
        public void OneFileLandsInDownloadFolder()
        {
            string root = Fixtures.NewShare("one");
            string file = Path.Combine(Path.GetTempPath(), "zr-report.txt");
            // 300,000 bytes, with each byte the low eight bits of its index.
            File.WriteAllBytes(file, Enumerable.Range(0, 300000).Select(i => (byte)i).ToArray());
            using (PeerGlue peer = new PeerGlue())
            {
                Sender(peer, file).run(null);
                Assert.True(peer.WaitFor(Const.TcpMsgEvent.END_RECEIVE_FILE));
            }
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(root, "Download", "zr-report.txt")));
            // A taken name with "]." but no "[" gets a free name too.
            File.WriteAllText(Path.Combine(root, "Download", "memo].txt"), "memo");
            // Runs on a task with a five-second wait, so a rename that never returns fails the
            // test instead of hanging it. The expected free name is memo][0].txt.
            Task<string> free = Task.Run(() => Utils.rename(Path.Combine(root, "Download"), "memo].txt"));
            Assert.True(free.Wait(5000));
            Assert.Equal(Path.Combine(root, "Download", "memo][0].txt"), free.Result);
        }

        [Fact]
        public void ListLandsWholeThroughNextFileRequests()
        {
            string root = Fixtures.NewShare("many");
            string[] files = Enumerable.Range(1, 3).Select(i => Path.Combine(root, "part" + i + ".txt")).ToArray();
            // Each file is 3,000 'x' characters followed by its own path, so every file is
            // distinct.
            foreach (string f in files) File.WriteAllText(f, new string('x', 1000 * files.Length) + f);
            using (PeerGlue peer = new PeerGlue())
            {
                FileListSendClient client = new FileListSendClient(Target(), files, 0, PeerGlue.Uid, "127.0.0.1", Const.CATEGORY_DOCUMENT.ToString());
                client.eventHandler = peer.Handle;
                client.setTransferHandler(peer.Transfer);
                client.run(null);
                Assert.True(peer.WaitFor(Const.TcpMsgEvent.END_RECEIVE_FILE));
            }
            foreach (string f in files)
            {
                Assert.Equal(File.ReadAllText(f), File.ReadAllText(Path.Combine(root, "Download", Path.GetFileName(f))));
            }
        }

        [Fact]
        public void BusyReceiverRefusesSecondSender()
        {
            string root = Fixtures.NewShare("busy");
            string file = Path.Combine(root, "late.txt");
            File.WriteAllText(file, "late");
            using (PeerGlue peer = new PeerGlue())
            {
                // Set before sending, so the server should answer RECEIVER_IS_BUSY and never raise
                // START_RECEIVE_FILE.
                peer.Servers.setState(Const.TCPState.BUSY);
                Sender(peer, file).run(null);
                Assert.True(peer.WaitFor(Const.TcpMsgEvent.RECEIVER_IS_BUSY, 5));
                Assert.False(peer.Events.Any(e => e.Msg == Const.TcpMsgEvent.START_RECEIVE_FILE));
                peer.Servers.stop(ServerManager.SERVER_TCP);
                // After stop, isBusy is false, so stopping the server clears the BUSY state.
                Assert.False(peer.Servers.isBusy());
            }
            Assert.False(File.Exists(Path.Combine(root, "Download", "late.txt")));
        }

        [Fact]
        public void CancelledSendLeavesNoPartialFile()
        {
            string root = Fixtures.NewShare("cancel");
            string file = Path.Combine(Path.GetTempPath(), "zr-big.bin");
            // 67,108,864 zero bytes, large enough that the cancel lands while data is still
            // moving.
            File.WriteAllBytes(file, new byte[64 * 1024 * 1024]);
            using (PeerGlue peer = new PeerGlue())
            {
                // The user cancels in the sending popup as soon as its row shows.
                peer.OnEvent = e =>
                {
                    // Runs on the thread that raised START_SEND_FILE and cancels the transfer
                    // registered under "S" and this uid.
                    if (e.Msg == Const.TcpMsgEvent.START_SEND_FILE) peer.Transfers.cancel("S", PeerGlue.Uid);
                };
                Sender(peer, file).run(null);
                Assert.True(peer.WaitFor(Const.TcpMsgEvent.ERROR_RECEIVE_FILE));
                Thread.Sleep(200);
            }
            // Download holds no file at all, so neither the final name nor a partial file survived
            // there.
            Assert.Empty(Directory.GetFiles(Path.Combine(root, "Download")));
            // The peer has gone: the cancel notice is refused and dropped quietly.
            new TransferCancelClient("127.0.0.1", PeerGlue.Uid, "S", 0).run();
        }
    }
}
