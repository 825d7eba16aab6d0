/*
 * Shows a borderless, 70%-opaque overlay the size of an ImageListView, with a 140x140 loading
 * image placed near its centre. The constructor and the SizeChanged handler wired in the designer
 * work out the image position from the parent's client size. setSize and SetPosition let a caller
 * resize or move the overlay and re-place the image from the overlay's own size.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Manina.Windows.Forms;

namespace ZallaRia.popup
{
	public partial class LoadingForm : Form
	{
		ImageListView parent;
        PictureBox pic = new PictureBox();

        public LoadingForm(ImageListView parent)
		{
			this.parent = parent;
			this.Opacity = 0.7;
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Size = parent.Size;

            pic.Image = Properties.Resources.loading_gif;
            pic.Size = new Size(140, 140);
            Point p = new Point();
            // The top-left sits half the image size (70) before the centre: a client width of 600
            // gives X = 300 - 70 = 230, so the image spans 230 to 370.
            p.X = parent.ClientSize.Width / 2 - 70;
            p.Y = (parent.ClientSize.Height / 2) - 70;
            pic.Location = p;
            this.Controls.Add(pic);
		}

		

        public void setSize(Size size) {
            this.Size = size;
            Point p = new Point();
            // Works from this form's outer size: a width of 600 gives X = 300 - 76 = 224.
            p.X = this.Size.Width / 2 - 76;
            p.Y = (this.Size.Height / 2) - 76;
            pic.Location = p;

        }

        private void AdjustPosition(object sender, EventArgs e)
        {
            Point p = new Point();
            p.X = ClientSize.Width / 2 - 76;
            p.Y = (ClientSize.Height / 2) - 76;
            pic.Location = p;
        }
        public void SetPosition(Point location)
        {
            this.Location = location;
            Point p = new Point();
            p.X = this.Size.Width / 2 - 70;
            p.Y = (this.Size.Height / 2) - 70;
            pic.Location = p;
            pic.Update();
        }

        private void LoadingForm_SizeChanged(object sender, EventArgs e)
        {
            Point p = new Point();
            // Reads the parent's client size, not this form's, so the image follows the parent's
            // centre.
            p.X = parent.ClientSize.Width / 2 - 70;
            p.Y = (parent.ClientSize.Height / 2) - 70;
            pic.Location = p;
        }

        private void LoadingForm_Resize(object sender, EventArgs e)
        {
            Console.WriteLine("aaa");
        }
    }
}
