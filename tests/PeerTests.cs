/*
 * Drives the peer clients against this PC's own server through PeerGlue, so one process is both
 * the requester and the peer on 127.0.0.1. Each test makes a fresh share folder, writes a file
 * into it and refers to the file by its drive-less path. It then checks the outcome: a thumbnail
 * comes back, the file lands in Download, or a stream URL downloads the same bytes. Disposing
 * PeerGlue stops the TCP server, and the HTTP server is stopped in its own finally.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using ZallaRia.bean;
using ZallaRia.common;
using ZallaRia.net;
using Xunit;

namespace ZallaRia.Tests
{
    // The peer jobs with both sides in this process: this PC's server on 127.0.0.1 plays the peer.
    [Collection("registry")]
    public class PeerTests
    {
        /// <summary>
        /// For example, C:\Temp\zr-x\view.png becomes /Temp/zr-x/view.png. Where the root is "/",
        /// /tmp/zr-x/view.png keeps its single leading slash.
        /// </summary>
        static string Driveless(string path)
        {
            return "/" + path.Substring(Path.GetPathRoot(path).Length).Replace('\\', '/');
        }

        /// <summary>
        /// Only the IP and uid are set, which is all these clients are given to address a host.
        /// </summary>
        internal static Header Host(string ip, string uid)
        {
            Header header = new Header();
            header.setIp(ip);
            header.setUid(uid);
            return header;
        }

        [Fact]
        public void ThumbnailOfListedFileComesFromPeer()
        {
            string root = Fixtures.NewShare("peerthumb");
            string photo = Fixtures.Png(Path.Combine(root, "view.png"), 300, 150);
            ContentBean bean = new ContentBean();
            bean.setUid(PeerGlue.Uid);
            bean.setFilename(Driveless(photo));
            bean.setMimetype("image/png");
            ThumbBean thumb;
            using (new PeerGlue())
            {
                // The second header carries the server's uid, matching the uid set on the content
                // bean.
                thumb = new ContentThumbClient(Host("127.0.0.1", "200000000002"), Host("127.0.0.1", PeerGlue.Uid), bean).run();
            }
            Assert.NotNull(thumb.ThumbImage);
        }

        [Fact]
        public void OrderedFileIsSentByItsOwnerToTheTarget()
        {
            string root = Fixtures.NewShare("order");
            string file = Path.Combine(root, "minutes.txt");
            File.WriteAllText(file, "minutes of the meeting");
            MyInfoBean owner = new MyInfoBean();
            owner.setIp("127.0.0.1");
            using (PeerGlue peer = new PeerGlue())
            {
                // The owner IP and the target uid both lead to the same server, so it reads the
                // file and also receives it. Handle moves the received temp file to its final name
                // in Download.
                new OrderFileSendClient(owner, Driveless(file), "127.0.0.1", PeerGlue.Uid, Const.CATEGORY_DOCUMENT.ToString()).run(null);
                Assert.True(peer.WaitFor(Const.TcpMsgEvent.END_RECEIVE_FILE));
            }
            Assert.Equal("minutes of the meeting", File.ReadAllText(Path.Combine(root, "Download", "minutes.txt")));
        }

        [Fact]
        public void StreamUrlReachesTargetAndServesTheFile()
        {
            string root = Fixtures.NewShare("stream");
            string clip = Path.Combine(root, "holiday clip.mp4");
            // 50,000 bytes cycling through 0 to 250, so a shifted or truncated download fails the
            // array comparison.
            byte[] bytes = Enumerable.Range(0, 50000).Select(i => (byte)(i % 251)).ToArray();
            File.WriteAllBytes(clip, bytes);
            MyInfoBean owner = new MyInfoBean();
            owner.setIp("127.0.0.1");
            using (PeerGlue peer = new PeerGlue())
            {
                // Runs beside the TCP server for this test only and is stopped before PeerGlue is
                // disposed.
                peer.Servers.startHttpServer(ServerManager.SERVER_HTTP, new Preference(), IPAddress.Loopback);
                try
                {
                    // The owner (127.0.0.1) checks the file, then the target (127.0.0.2) gets the URL.
                    string url = Utils.getUrlFromFile("127.0.0.1", Const.Port.HTTP_SERVER, clip);
                    new AddressClient(url, Driveless(clip), owner, "127.0.0.2", PeerGlue.Uid, Const.CATEGORY_VIDEO.ToString()).run();
                    Assert.True(peer.WaitFor(Const.TcpMsgEvent.RECEIVE_STREMING));
                    // Str of the RECEIVE_STREMING event is the URL as the target received it.
                    // Downloading it shows that it still reaches the served file.
                    string received = peer.Events.First(e => e.Msg == Const.TcpMsgEvent.RECEIVE_STREMING).Str;
                    using (WebClient client = new WebClient())
                    {
                        Assert.Equal(bytes, client.DownloadData(received));
                    }
                }
                finally
                {
                    peer.Servers.stop(ServerManager.SERVER_HTTP);
                }
            }
        }
    }
}
