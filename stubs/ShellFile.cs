// Stand-in for the Windows API Code Pack shell thumbnailer (replaces
// Microsoft.WindowsAPICodePack.Shell.ShellFile and its Thumbnail): image files are decoded with
// System.Drawing, music files give their embedded picture through TagLib; other files throw.
using System;
using System.Drawing;
using System.IO;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellFile
    {
        string mPath;

        ShellFile(string path)
        {
            mPath = path;
        }

        public static ShellFile FromFilePath(string path)
        {
            return new ShellFile(path);
        }

        public ShellThumbnail Thumbnail
        {
            get { return new ShellThumbnail(mPath); }
        }
    }

    public class ShellThumbnail
    {
        string mPath;

        internal ShellThumbnail(string path)
        {
            mPath = path;
        }

        /// <summary>
        /// The picture scaled to fit 256x256, keeping its aspect ratio.
        /// </summary>
        public Bitmap ExtraLargeBitmap
        {
            get
            {
                try
                {
                    using (FileStream fs = File.OpenRead(mPath))
                    {
                        return fit(fs);
                    }
                }
                catch (ArgumentException)
                {
                    // not an image file: use the music file's embedded picture
                }
                using (TagLib.File file = TagLib.File.Create(mPath))
                {
                    TagLib.IPicture[] pictures = file.Tag.Pictures;
                    if (pictures.Length == 0)
                    {
                        throw new NotSupportedException("No thumbnail for " + mPath);
                    }
                    return fit(new MemoryStream(pictures[0].Data.Data));
                }
            }
        }

        static Bitmap fit(Stream stream)
        {
            using (Image image = Image.FromStream(stream))
            {
                double scale = Math.Min(256.0 / image.Width, 256.0 / image.Height);
                return new Bitmap(image, Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale)));
            }
        }
    }
}
