using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZallaRia.popup
{
    /// <summary>
    /// Shows the image of a local path or an http URL, fitted to the window.
    /// </summary>
    public class ImageViewerForm : Form
    {
        private PictureBox picture;

        public ImageViewerForm(string pathOrUrl)
        {
            Text = pathOrUrl;
            ClientSize = new Size(800, 600);
            BackColor = Color.Black;

            picture = new PictureBox();
            picture.Dock = DockStyle.Fill;
            picture.SizeMode = PictureBoxSizeMode.Zoom;
            // Loaded here, on the caller's thread; Mono's asynchronous ImageLocation load never
            // completes. An unreadable image shows ErrorImage, as the asynchronous load would.
            try
            {
                picture.Load(pathOrUrl);
            }
            catch (Exception)
            {
                picture.Image = picture.ErrorImage;
            }
            Controls.Add(picture);
        }
    }
}
