/*
 * Holds the state of the media being played: a title text that may carry a second line, duration,
 * maximum and current volume, a ready value, an image size, and an image kept as raw bytes and
 * decoded on request.
 */
using System;
using System.IO;
using System.Drawing;

namespace ZallaRia.bean
{
    /*
     * 재생중인 정보를 담고 있는 Bean.
     *
     */

    class MediaBean
    {

        private String title;
        private int duration;
        private int maxVolume;
        private int volume;
        private int ready;
        private int imageSize;
        private Byte[] image;





        public void setTitle(String str)
        {
            this.title = str;
        }
        public String getTitle()
        {
            // Takes the text before the first CRLF, so "Song\r\nArtist" gives "Song". A title that
            // was never set is null and makes IndexOf throw.
            if (this.title.IndexOf("\r\n") >= 0)
                return this.title.Substring(0, this.title.IndexOf("\r\n"));
            else
                return this.title;
        }
        public String getSinger()
        {
            // Takes the text after the last CRLF, which is "Artist" in the same example, and
            // returns empty text when there is no CRLF.
            if (this.title.LastIndexOf("\r\n") >= 0)
                return this.title.Substring(this.title.LastIndexOf("\r\n") + 2);
            else
                return "";
        }
        public int Duration
        {
            get { return this.duration; }
            set { this.duration = value; }
        }

        public int MaxVolume
        {
            get { return this.maxVolume; }
            set { this.maxVolume = value; }
        }

        public int Volume
        {
            get { return this.volume; }
            set { this.volume = value; }
        }

        public int Ready
        {
            get { return this.ready; }
            set { this.ready = value; }
        }

        public int ImageSize
        {
            get { return this.imageSize; }
            set { this.imageSize = value; }
        }


        public void setImageByteArray(Byte[] buf)
        {
            this.image = buf;
        }

        public System.Drawing.Image getImage()
        {
            // The stream stays open because Image.FromStream needs it for the lifetime of the
            // returned image. Bytes that are not a supported image format make FromStream throw.
            MemoryStream memBuf = new MemoryStream(this.image);
            System.Drawing.Image image = System.Drawing.Image.FromStream(memBuf);

            return image;
        }
    }
}
