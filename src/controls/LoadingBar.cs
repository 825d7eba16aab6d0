/*
 * Draws a progress bar from three-slice images: a left cap, a tiled middle and a right cap, for
 * both the track and the fill. The fill width grows in proportion to Value over Maximum. The bar
 * repaints when Value changes and redraws at once when the control is resized. All drawing happens
 * in OnPaintBackground.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ZallaRia.controls
{
    public partial class LoadingBar : UserControl
    {
       

        public event EventHandler ValueChanged;
        private int value;
        private int max = 100;

        /// <summary>
        /// bg1 and prog1 are the left caps, the 2 images are tiled in the middle and the 3 images
        /// are the right caps. bg1's width is also used as the right cap width.
        /// </summary>
        Image bg1, bg2, bg3, prog1, prog2, prog3;

        public LoadingBar()
        {
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;

            bg1 = Properties.Resources.sending_prog_bg_1;
            bg2 = Properties.Resources.sending_prog_bg_2;
            bg3 = Properties.Resources.sending_prog_bg_3;

            prog1 = Properties.Resources.sending_prog_1;
            prog2 = Properties.Resources.sending_prog_2;
            prog3 = Properties.Resources.sending_prog_3;


            
        }


        private Image ResizeImage(Image src, Size size)
        {
            Bitmap bitmap = new Bitmap(size.Width, size.Height);
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.DrawImage(src, new Rectangle(0, 0, size.Width, size.Height));
            return bitmap;
        }


        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);


            // Worked example: Width 200, a 10-pixel cap, max 100 and value 40 give a 180-pixel
            // track, factor 1.8 and a fill width of 72.
            int bg1_size = bg1.Width;
            int prog1_size = prog1.Width;


            e.Graphics.DrawImage(bg1, new Rectangle(0, 0, bg1_size, Height));
            TextureBrush contentBrush1 = new TextureBrush(bg2);
            contentBrush1.TranslateTransform(0.0f, 0.0f);
            e.Graphics.FillRectangle(contentBrush1, bg1_size, 0, Width - bg1_size*2, Height);

            e.Graphics.DrawImage(bg3, new Rectangle(Width - bg1_size, 0, bg1_size, Height));

            float factor = (float)(Width - bg1_size * 2) / (float)max;
            int offset = (int)(factor * value);

            e.Graphics.DrawImage(prog1, new Rectangle(2, 1, prog1_size, Height - 2));

            contentBrush1.Dispose();
            contentBrush1 = new TextureBrush(prog2);
            contentBrush1.TranslateTransform(0.0f, 0.0f);

            // At or past the maximum, the middle fill covers the whole track width and the right
            // fill cap is drawn at Width − bg1_size.
            if (offset >= Width - bg1_size * 2 || value >= max)
            {
                e.Graphics.FillRectangle(contentBrush1, prog1_size + 2, 1, Width - bg1_size * 2, Height - 2);
                e.Graphics.DrawImage(prog3, new Rectangle(Width - bg1_size, 1, prog1_size, Height - 2));
            }
            else
            {
                // The fill starts just past the left fill cap, at x = prog1_size + 2.
                e.Graphics.FillRectangle(contentBrush1, prog1_size + 2, 1, offset, Height - 2);
            }
            contentBrush1.Dispose();
        }

        /// <summary>
        /// Refresh repaints synchronously, since every cap and tile position depends on Width.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            Refresh();
        }

        /// <summary>
        /// Raises ValueChanged only when it has subscribers. Derived classes can override this to
        /// react first.
        /// </summary>
        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        public int Value
        {
            get { return value; }
            set
            {
                // The bar repaints only when the value differs. Values are not clamped, so
                // anything at or above Maximum draws a full bar.
                bool needsRedraw = false;
                if (this.value != value)
                {
                    needsRedraw = true;
                }
                this.value = value;
                if (needsRedraw)
                    Invalidate();
            }
        }

        /// <summary>
        /// The setter does not repaint, so a new maximum shows at the next paint.
        /// </summary>
        public int Maximum
        {
            get { return max; }
            set { max = value; }
        }
    }
}
