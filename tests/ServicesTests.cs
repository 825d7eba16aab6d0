/*
 * Tests services the program calls directly rather than over peer TCP: the HTTP file server, image
 * thumbnails, the local thumbnail loader's worker and media duration. Each test makes its own
 * share folder or file through Fixtures. The checks are whole and ranged downloads, a thumbnail's
 * size or its absence, the loader recovering after its callback throws, and a three-second
 * duration read from a generated WAV.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using ZallaRia.bean;
using ZallaRia.cache;
using ZallaRia.common;
using Xunit;

namespace ZallaRia.Tests
{
    // The HTTP server, thumbnails and durations as the program reaches them (through stubs/).
    [Collection("registry")]
    public class ServicesTests
    {
        [Fact]
        public void HttpServerStreamsShareFileWholeAndByRange()
        {
            string root = Fixtures.NewShare("http");
            string file = Path.Combine(root, "my clip.mp4");
            // i * 7 is cast to a byte, giving a pattern that repeats every 256 bytes.
            byte[] bytes = Enumerable.Range(0, 100000).Select(i => (byte)(i * 7)).ToArray();
            File.WriteAllBytes(file, bytes);
            ServerManager manager = new ServerManager();
            manager.startHttpServer(ServerManager.SERVER_HTTP, new Preference(), IPAddress.Loopback);
            try
            {
                string url = Utils.getUrlFromFile("127.0.0.1", Const.Port.HTTP_SERVER, file);
                using (WebClient client = new WebClient())
                {
                    Assert.Equal(bytes, client.DownloadData(url));
                }
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                // The range 1000 to 1999 is inclusive, so it covers 1,000 bytes. The server must
                // answer 206 with exactly bytes.Skip(1000).Take(1000).
                request.AddRange(1000, 1999);
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (MemoryStream part = new MemoryStream())
                {
                    Assert.Equal(HttpStatusCode.PartialContent, response.StatusCode);
                    response.GetResponseStream().CopyTo(part);
                    Assert.Equal(bytes.Skip(1000).Take(1000).ToArray(), part.ToArray());
                }
            }
            finally
            {
                manager.stop(ServerManager.SERVER_HTTP);
            }
        }

        [Fact]
        public void ThumbnailOfImageAndNoneForOtherFiles()
        {
            string dir = Fixtures.NewShare("thumb");
            Image thumb = Utils.getThumbnail(Fixtures.Png(Path.Combine(dir, "wide.png"), 400, 200));
            // A 400x200 source still gives a square THUMB_SIZE by THUMB_SIZE result, so the
            // thumbnail is not just the image scaled to its aspect ratio.
            Assert.Equal(new Size(Const.THUMB_SIZE, Const.THUMB_SIZE), thumb.Size);
            File.WriteAllText(Path.Combine(dir, "notes.txt"), "text");
            Assert.Null(Utils.getThumbnail(Path.Combine(dir, "notes.txt")));
        }

        [Fact]
        public void LocalThumbnailsGoOnAfterAnErrorEndedTheWorker()
        {
            List<string> got = new List<string>();
            int calls = 0;
            LocalImageLoader loader = new LocalImageLoader(null, null);
            // The first callback throws to end the worker. The test waits for that call and for
            // the worker thread to finish, then asks again and expects b.png to arrive. So
            // DisplayImage is expected to get work going again after a worker has died.
            loader.registerCallback((msg, list, index, category) =>
            {
                if (++calls == 1) throw new IOException("grid gone");
                lock (got) got.AddRange((string[])list);
            });
            loader.DisplayImage("a.png", 0, null, Const.CATEGORY_IMAGE);
            Assert.True(App.WaitUntil(() => calls == 1, 5) && loader.photoLoaderThread.Join(5000));
            loader.DisplayImage("b.png", 1, null, Const.CATEGORY_IMAGE);
            Assert.True(App.WaitUntil(() => { lock (got) return got.Contains("b.png"); }, 5));
            loader.bFinish = true;
        }

        [Fact]
        public void DurationOfMusicAndVideo()
        {
            // Wav writes 8000 * 2 * 3 = 48,000 data bytes, three seconds, which both category
            // paths report as 3000 ms.
            string wav = Fixtures.Wav(Path.Combine(Fixtures.NewShare("dur"), "tone.wav"), 3);
            Assert.Equal(3000, Utils.getDuration(wav, Const.CATEGORY_MUSIC));
            Assert.Equal(3000, Utils.getDuration(wav, Const.CATEGORY_VIDEO));
        }
    }
}
