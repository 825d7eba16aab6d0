/*
 * Shows a borderless, semi-transparent form, sized like the given ImageListView, with a 152×152
 * placeholder picture centred on it. Files dropped onto the form are wrapped in a
 * DropFileEventArgs and passed to the static uideligate callback. Callers keep the picture centred
 * by resizing or moving the form through setSize and SetPosition, each of which recomputes the
 * picture's location from the form's current size.
 */
using Manina.Windows.Forms;
using System.Drawing;
using System.Windows.Forms;
using ZallaRia.net;
using ZallaRia.Properties;
using ZallaRia.util;
using System;
namespace ZallaRia.popup
{
    public class NoFileForm : Form
    {
        public const int LOCATION_X = 233;
        public const int LOCATION_Y = 136;
        public static ThreadUIDelegate uideligate;
        private ImageListView parent;

        private PictureBox pic = new PictureBox();

        private System.ComponentModel.IContainer components;

        public NoFileForm(ImageListView parent)
        {
            this.parent = parent;
            this.Opacity = 0.7;
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Location = new Point(LOCATION_X, LOCATION_Y);
            this.Size = parent.Size;
            AllowDrop = true;
            DragEnter += addDragEnterHandler;
            DragDrop += addDropEnterHandler;
           
            pic.Image = Resources.main_nofile;
            pic.Size = new System.Drawing.Size(152, 152);
            // Centring subtracts half of the fixed 152-pixel picture size (76) from each
            // half-dimension; for example, a 400×300 parent puts the picture at (124, 74).
            pic.Location = new Point(parent.Size.Width / 2-76, parent.Size.Height / 2-76);
            this.Controls.Add(pic);
        }
        private void addDragEnterHandler(object sender, DragEventArgs e)
        {
            // Offering Copy for every drag is what lets the DragDrop event fire; without an effect
            // set, the drop is refused.
            e.Effect = DragDropEffects.Copy;
        }

        private void addDropEnterHandler(object sender, DragEventArgs e)
        {
            // GetData returns null when the drag carries no file list, such as dragged text, so
            // those drops are ignored.
            string[] list = (string[])e.Data.GetData(DataFormats.FileDrop);
            if (list == null)
            {
                return;
            }
            DropFileEventArgs droplist = new DropFileEventArgs(list.Length, list);
            uideligate(402, droplist, null, null);
        }
        public void setSize(Size size)
        {
            this.Size = size;
            // The picture is recentred against the new outer Size, not ClientSize.
            pic.Location = new Point(this.Size.Width / 2 - 76, this.Size.Height / 2 - 76);
        }

        private void AdjustPosition(object sender, EventArgs e)
        {
            pic.Location = new Point(this.ClientSize.Width / 2 - 76, this.ClientSize.Height / 2 - 76);
       }

        public void SetPosition(Point location)
        {
            this.Location = location;

            pic.Location = new Point(this.Size.Width / 2 - 76, this.Size.Height / 2 - 76);
            pic.Update();
            
        }

        private void NoFileForm_SizeChanged(object sender, EventArgs e)
        {
            if(pic != null)
            {
                if (pic.Visible)
                {
                    Point p = new Point();
                    p = pic.Location;
                    // Shifts the picture by how much the form grew or shrank since the last
                    // SizeChanged, as recorded in form_size; widening from 284 to 300 moves it 16
                    // pixels right.
                    p.X = p.X + (this.Size.Width - form_size.Width);
                    p.Y = p.Y + (this.Size.Height - form_size.Height);
                    pic.Location = p;
                }
            }
            // The size is recorded even when the picture is hidden, so the next shift is measured
            // from the current size.
            form_size = this.Size;
        }

        private Size form_size;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "NoFileForm";
            this.Text = "NoFilePopup";
            this.SizeChanged += new System.EventHandler(this.NoFileForm_SizeChanged);
            this.ResumeLayout(false);
        }
    }
}
