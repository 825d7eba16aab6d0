/*
 * Asks a peer on port 13862 what it is currently playing and reports the result through handler.
 * After an optional delay, run sends a header with service code 80 and reads a length-prefixed
 * title. If the title is not blank, it also reads five 4-byte fields and an image of the announced
 * size. A filled MediaBean goes to handler with code 1, while a blank title or any exception sends
 * code 6 with the isRemoveDialog flag instead.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.IO;

using System.Threading;
using System.Windows.Forms;

using ZallaRia.widget;
using ZallaRia.bean;
using ZallaRia.common;

namespace ZallaRia.net {
	internal class RequestCurrentMediaInfo {

		public delegate void hostThumbEventHandler(int message, object obj);
		/// <summary>
		/// handler is called without a null check on every path, so it must be assigned before run.
		/// </summary>
		public hostThumbEventHandler handler = null;
        private string oIp;
		private string uid;
		private Socket mSocket;
        private int mDelayTime;
		/// <summary>
		/// This flag is passed back unchanged with code 6; run does nothing else with it.
		/// </summary>
		private bool isRemoveDialog = true;
        
        public RequestCurrentMediaInfo (string targetIp, string uid, bool isRemoveDialog)
        {
            oIp = targetIp;
            this.uid = uid;
			this.isRemoveDialog = isRemoveDialog;
        }
        
        /// <summary>
        /// The value is the number of milliseconds run sleeps before connecting, and it stays 0
        /// when never set.
        /// </summary>
        public void setDelayTime(int delayTime)
        {
            mDelayTime = delayTime;
        }

        /// <summary>
        /// Reads up to count bytes in pieces of at most 32 KiB and stops early if the stream ends,
        /// so the result can be shorter than count. For 70000 bytes it reads 32768, then 32768,
        /// then 4464.
        /// </summary>
        private static byte[] readBytesChunked(BinaryReader reader, int count)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                int remaining = count;
                while (remaining > 0)
                {
                    byte[] chunk = reader.ReadBytes(Math.Min(remaining, 32768));
                    if (chunk.Length == 0)
                    {
                        break;
                    }
                    ms.Write(chunk, 0, chunk.Length);
                    remaining -= chunk.Length;
                }
                return ms.ToArray();
            }
        }
        
        public void run ()
        {
            NetworkStream ns = null;
            BinaryReader br = null;
            BinaryWriter bw = null;
            try
            {
                // An out-of-range delay makes Sleep throw. The empty catch swallows that and run
                // goes on without waiting.
                Thread.Sleep(mDelayTime);
            }
            catch (Exception e)
            {
            }
            try
            {
                IPAddress target = IPAddress.Parse(oIp);
                IPEndPoint endPoint = new IPEndPoint(target, 13862);
                mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                mSocket.Connect(endPoint);
                
				ns = new NetworkStream(mSocket);
				bw = new BinaryWriter(ns);
				br = new BinaryReader(ns);
                
				Header header = new Header ();
				header.setPrefix ("QWER");
				header.setVersion ("1.00");
				header.setUid (uid);
				// The ip field in the header carries the target's own address, as stored in oIp.
				header.setIp (oIp);
				header.setService (80);
				bw.Write (header.getBytes());
				bw.Flush();

				// The title length comes from two bytes decoded by Conversion.twoByteToIntBE, and
				// the title bytes follow immediately.
				byte[] lenArr = br.ReadBytes (2);
				byte[] titleBytes = br.ReadBytes (Conversion.twoByteToIntBE (lenArr));

				string title = Conversion.BytesToStr (titleBytes).Trim ();

				// A title that is empty after Trim means nothing more is read from the stream.
				if ("".Equals (title) == false) {
					int duration = Conversion.ToInt32 (br.ReadBytes (4));
					int maxVolume = Conversion.ToInt32 (br.ReadBytes (4));
					int volume = Conversion.ToInt32 (br.ReadBytes (4));
					int readyState = Conversion.ToInt32 (br.ReadBytes (4));
					int imageSize = Conversion.ToInt32 (br.ReadBytes (4));

					MediaBean mediaBean = new MediaBean ();
					mediaBean.setTitle (title);
					mediaBean.Duration = duration;
					mediaBean.MaxVolume = maxVolume;
					mediaBean.Volume = volume;
					mediaBean.Ready = readyState;
					// ImageSize stays 0 until the image bytes are stored, and only afterwards is
					// set to the announced size.
					mediaBean.ImageSize = 0;

					if (imageSize > 0) {
						// If the connection ends before the announced size arrives, the stored
						// array is shorter than the ImageSize set below.
						byte[] imgBytes = readBytesChunked (br, imageSize);
						mediaBean.setImageByteArray (imgBytes);
					}
					mediaBean.ImageSize = imageSize;
					handler (1, mediaBean);

				}
				else {
					handler (6, isRemoveDialog);
				}
            }
            catch (Exception e)
            {
                Console.Write("Exception : filesendclient");
                handler(6, isRemoveDialog);
            }
            finally
            {
                if (bw != null)
                {
                    bw.Close();
                }

                if (br != null)
                {
                    br.Close();
                }

                if (ns != null)
                {
                    ns.Close();
                }

                if (mSocket != null)
                {
                    mSocket.Close();
                }
            }
        }
    }
}
