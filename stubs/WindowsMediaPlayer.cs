// Stand-in for the Windows Media Player COM interop (replaces WMPLib.WindowsMediaPlayer,
// WindowsMediaPlayerClass and IWMPMedia): media duration is read with TagLib; opening the player
// writes one line "openPlayer <path or url>" to standard output.
using System;

namespace WMPLib
{
    public interface WindowsMediaPlayer
    {
        IWMPMedia newMedia(string bstrURL);
        void openPlayer(string bstrURL);
    }

    public interface IWMPMedia
    {
        double duration { get; }
    }

    public class WindowsMediaPlayerClass : WindowsMediaPlayer
    {
        public IWMPMedia newMedia(string bstrURL)
        {
            return new Media(bstrURL);
        }

        public void openPlayer(string bstrURL)
        {
            Console.Out.WriteLine("openPlayer " + bstrURL);
            Console.Out.Flush();
        }
    }

    class Media : IWMPMedia
    {
        string mUrl;

        public Media(string url)
        {
            mUrl = url;
        }

        /// <summary>
        /// Seconds; 0 when the file can't be read, as the player reports for media it can't open.
        /// </summary>
        public double duration
        {
            get
            {
                try
                {
                    using (TagLib.File file = TagLib.File.Create(mUrl))
                    {
                        return file.Properties.Duration.TotalSeconds;
                    }
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }
    }
}
