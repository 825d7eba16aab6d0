// Stand-in for the CassiniDev web server library (replaces CassiniDev.Server): a small static-file
// HTTP server that serves physicalPath at virtualPath with GET, HEAD and single byte ranges.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace CassiniDev
{
    public class Server : IDisposable
    {
        int mPort;
        string mVirtualPath;
        string mPhysicalPath;
        IPAddress mIp;
        TcpListener mListener = null;

        public Server(int port, string virtualPath, string physicalPath, IPAddress ip)
        {
            mPort = port;
            mVirtualPath = virtualPath.EndsWith("/") ? virtualPath : virtualPath + "/";
            mPhysicalPath = physicalPath;
            mIp = ip;
        }

        public void Start()
        {
            TcpListener listener = new TcpListener(mIp, mPort);
            listener.Start();
            mListener = listener;
            Thread thread = new Thread(acceptLoop);
            thread.IsBackground = true;
            thread.Start(listener);
        }

        /// <summary>
        /// Stops listening. Calling it again, or after Dispose, does nothing.
        /// </summary>
        public void ShutDown()
        {
            TcpListener listener = Interlocked.Exchange(ref mListener, null);
            if (listener != null)
            {
                try
                {
                    listener.Stop();
                }
                catch (Exception)
                {
                }
            }
        }

        public void Dispose()
        {
            ShutDown();
        }

        void acceptLoop(object obj)
        {
            TcpListener listener = (TcpListener)obj;
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    Thread thread = new Thread(serve);
                    thread.IsBackground = true;
                    thread.Start(client);
                }
            }
            catch (Exception)
            {
                // the listener was stopped
            }
        }

        /// <summary>
        /// One request per connection, answered with "Connection: close".
        /// </summary>
        void serve(object obj)
        {
            using (TcpClient client = (TcpClient)obj)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                    string[] request = reader.ReadLine().Split(' ');
                    string range = null;
                    string line;
                    while ((line = reader.ReadLine()) != null && line.Length > 0)
                    {
                        if (line.StartsWith("Range:", StringComparison.OrdinalIgnoreCase))
                        {
                            range = line.Substring(6).Trim();
                        }
                    }
                    bool head = request[0] == "HEAD";
                    // Methods other than GET and HEAD get 405 here, and files are sent exactly as
                    // stored; CassiniDev itself hands each request to the ASP.NET runtime, which
                    // executes pages and can accept methods such as POST.
                    if (!head && request[0] != "GET")
                    {
                        reply(stream, "405 Method Not Allowed", null, 0, null);
                        return;
                    }
                    string file = mapPath(request[1]);
                    if (file == null)
                    {
                        reply(stream, "404 Not Found", null, 0, null);
                        return;
                    }
                    using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        long length = fs.Length;
                        long start = 0;
                        long end = length - 1;
                        string status = "200 OK";
                        string extra = null;
                        if (range != null && range.StartsWith("bytes=") && range.IndexOf(',') < 0)
                        {
                            string[] se = range.Substring(6).Split('-');
                            if (se[0].Length == 0)
                            {
                                start = Math.Max(0, length - long.Parse(se[1]));
                            }
                            else
                            {
                                start = long.Parse(se[0]);
                                if (se[1].Length > 0)
                                {
                                    end = Math.Min(end, long.Parse(se[1]));
                                }
                            }
                            if (start >= length || start > end)
                            {
                                reply(stream, "416 Range Not Satisfiable", null, 0, "Content-Range: bytes */" + length + "\r\n");
                                return;
                            }
                            status = "206 Partial Content";
                            extra = "Content-Range: bytes " + start + "-" + end + "/" + length + "\r\n";
                        }
                        long count = end - start + 1;
                        reply(stream, status, MimeMapping.GetMimeMapping(file), count, extra);
                        if (!head)
                        {
                            fs.Seek(start, SeekOrigin.Begin);
                            byte[] buffer = new byte[65536];
                            int n;
                            while (count > 0 && (n = fs.Read(buffer, 0, (int)Math.Min(buffer.Length, count))) > 0)
                            {
                                stream.Write(buffer, 0, n);
                                count -= n;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // the client went away or sent a malformed request
                }
            }
        }

        void reply(NetworkStream stream, string status, string type, long length, string extra)
        {
            string head = "HTTP/1.1 " + status + "\r\n"
                + (type != null ? "Content-Type: " + type + "\r\n" : "")
                + "Content-Length: " + length + "\r\nAccept-Ranges: bytes\r\n" + extra + "Connection: close\r\n\r\n";
            byte[] bytes = Encoding.ASCII.GetBytes(head);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Unescapes the URL path below the virtual path and maps it into physicalPath. A second
        /// unescape is tried when the first does not name a file, because some callers escape the
        /// last segment twice. Null when no file is found or the path leaves physicalPath.
        /// </summary>
        string mapPath(string url)
        {
            int q = url.IndexOf('?');
            if (q >= 0)
            {
                url = url.Substring(0, q);
            }
            if (!(url + "/").StartsWith(mVirtualPath))
            {
                return null;
            }
            string root = Path.GetFullPath(mPhysicalPath);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string rel = url.Substring(Math.Min(url.Length, mVirtualPath.Length));
            for (int i = 0; i < 2; i++)
            {
                rel = Uri.UnescapeDataString(rel);
                string full = Path.GetFullPath(Path.Combine(root, rel.Replace('/', Path.DirectorySeparatorChar)));
                if (full.StartsWith(root) && File.Exists(full))
                {
                    return full;
                }
            }
            return null;
        }
    }
}
