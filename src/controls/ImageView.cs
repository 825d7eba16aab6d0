/*
 * Shows a foreground image over an optional backdrop image. Its own BackgroundImage property hides
 * the base one. When only one of the two images is set, it is handed to the base class's
 * background painting. When both are set, OnPaint draws the backdrop stretched and then the
 * foreground. Setting Image repaints immediately, while setting BackgroundImage waits for the next
 * paint.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZallaRia.controls
{
    public partial class ImageView : UserControl
    {
        Image img;
        Image imgbg;
        public Image Image
        {
            get
            {
                return img;
            }
            set
            {
                img = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// This hides the base property, so assignments are stored here and reach the base
        /// background only through OnPaintBackground.
        /// </summary>
        public Image BackgroundImage
        {
            get
            {
                return imgbg;
            }
            set
            {
                imgbg = value;
            }
        }

        /// <summary>
        /// When true, the foreground is drawn at its own size from the top-left padding. When
        /// false, it is centred at natural size.
        /// </summary>
        private bool imageStrech = true;
        public bool ImgStrech
        {
            get { return imageStrech; }
            set { imageStrech = value; }
        }
        public ImageView()
        {
            InitializeComponent();


        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // When both are set, base.BackgroundImage keeps its previous value; when neither is,
            // it is cleared.
            if (img != null && imgbg == null)
            {
                base.BackgroundImage = img;
            }
            else if (img == null)
            {
                base.BackgroundImage = imgbg;
            }

            base.OnPaintBackground(pevent);


        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);
            // doProc stays true only when both images are set or neither is. With neither set,
            // nothing is drawn here.
            bool doProc = true;
            if (img != null && imgbg == null)
            {
                doProc = false;
            }
            else if (img == null && imgbg != null)
            {
                doProc = false;
            }

            if (doProc)
            {
                if (imgbg != null)
                    pevent.Graphics.DrawImage(imgbg, new Rectangle(0, 0, Size.Width, Size.Height));

                if (img != null)
                {
                    if (imageStrech)
                    {
                        // With a 200×100 image and padding 4 on every side, this draws into (4, 4,
                        // 195, 95).
                        pevent.Graphics.DrawImage(img, new Rectangle(Padding.Left, Padding.Top,
                            img.Size.Width - 1 - Padding.Right, img.Size.Height - 1 - Padding.Bottom));
                    }
                    else
                    {
                        // On a 300×200 control, a 100×50 image lands at (100, 75).
                        pevent.Graphics.DrawImage(img, Size.Width / 2 - img.Width / 2, Size.Height / 2 - img.Size.Height / 2, img.Width, img.Height);

                    }
                }
            }
        }
    }
}
