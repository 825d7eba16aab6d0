/*
 * Draws a selectable list entry with an icon, a title and an optional "new" badge, and changes its
 * background image as the mouse hovers over, presses and leaves it. All drawing happens in
 * OnPaintBackground, using fields set by the constructor and the SELECTED setter. Selecting swaps
 * in the selected icon, the selected background and a dark title colour, and deselecting restores
 * the normal set. A left press on an unselected button shows the pressed image and reports
 * MOUSE_DOWN through the handler delegate. The button never sets SELECTED itself.
 */
namespace ZallaRia.controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;    
    using System.Windows.Forms;

    using ZallaRia.common;
    using ZallaRia.Properties;

    public class CategoryButton : UserControl
    {
        /// <summary>
        /// button_MouseDown calls this delegate directly, so it must be assigned, here or through
        /// EventHandler, before the button can be pressed.
        /// </summary>
        public categoryEventHandler handler;
        public enum EVENT_ID
        {
            MOUSE_DOWN
        }
        public delegate void categoryEventHandler(object sender, CommCtrlArgs args);
        private Image picImage;
        private string strTitle;
        private Color colTitle;
        private Font fonTitle;

        private Image imgNormal;
        private Image imgFocus;
        private Image imgPress;
        private Image imgSel;

        private Image picNormal;
        private Image picSel;
        private Image imgNew;

        private CommCtrl.Id id;

        // WSTabPage::holdedType 과 구분짓기 위한 Type.
        private Type type;

        private bool selected;
        private bool newContent;

        private IContainer components = null;

        public CommCtrl.Id ID
        {
            get { return this.id; }
            set { this.id = value; }
        }

        public Type TYPE
        {
            get { return this.type; }
            set { this.type = value; }
        }

        /// <summary>
        /// The setter only stores the flag and does not repaint, so the badge appears or disappears
        /// at the next paint.
        /// </summary>
        public bool NEW_CONTENT
        {
            get { return this.newContent; }
            set { this.newContent = value; }
        }

        public bool SELECTED
        {
            get
            {
                return this.selected;
            }
            set
            {
                this.selected = value;

                if (this.selected)
                {
                    this.picImage = this.picSel;
                    this.colTitle = Color.FromArgb(24, 27, 28);
                    this.BackgroundImage = this.imgSel;
                }
                else
                {
                    // imgNormal is set to null in the constructor and never replaced, so an
                    // unselected button shows only the base background colour behind its icon and
                    // title.
                    this.picImage = this.picNormal;
                    this.colTitle = Color.FromArgb(227, 233, 236);
                    this.BackgroundImage = this.imgNormal;
                }
            }
        }

        public categoryEventHandler EventHandler
        {
            set { this.handler = value; }
            get { return this.handler; }
        }

        /// <summary>
        /// One args object is reused for every event, and only EventID is set on it, so receivers
        /// see Data and Arg as null.
        /// </summary>
        private CommCtrlArgs args = new CommCtrlArgs();

        public CategoryButton(Image picNormal, Image picSel, string labelText)
        {
            this.InitializeComponent();
            // type starts as the runtime type of the instance, so a subclass reports its own type
            // until TYPE is reassigned.
            this.type = this.GetType();

            // Double buffering stops the background, icon and text, which are drawn in separate
            // steps, from flickering when the images change.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.DoubleBuffered = true;

            // 이벤트 핸들러 등록
            this.MouseEnter += new System.EventHandler(this.button_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.button_MouseLeave);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.button_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            this.DragLeave += new System.EventHandler(this.button_DragLeave);

            this.BackgroundImage = null;

            this.picNormal = picNormal;
            this.picSel = picSel;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;

            this.imgNormal = null;
            // Hover and press use stock resource images, and the press image is the same resource
            // as the selected one.
            this.imgFocus = Resources.list_over;
            this.imgPress = Resources.list_sel;
            this.imgSel = Resources.list_sel;
            this.Visible = true;

            this.picImage = picNormal;
            this.strTitle = labelText;
            // The title font is 14 pixels scaled by Const.DPI_WEIGHT, so a weight of 1.5 gives 21
            // pixels. The control creates this font and disposes it in Dispose.
            this.fonTitle = new Font("맑은 고딕", (float)(14d * Const.DPI_WEIGHT), FontStyle.Bold, GraphicsUnit.Pixel);
            this.colTitle = Color.FromArgb(227, 233, 236);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            #region category icon, category title
            // The layout is fixed in pixels: a 40×40 icon at x 14, the title clipped to a 156×25
            // box at (60, 11), and the badge at (199, 12). Showing all three needs a width of
            // about 216.
            if (this.picImage != null)
            {
                e.Graphics.DrawImage(this.picImage, new Rectangle(new Point(14, 0), new Size(40, 40)));
            }

            if (this.strTitle != null)
            {
                using (SolidBrush brush = new SolidBrush(this.colTitle))
                    e.Graphics.DrawString(
                      this.strTitle,
                      this.fonTitle,
                      brush,
                      new Rectangle(new Point(60, 11), new Size(156, 25)));
            }
            #endregion

            #region new icon draw
            if (this.newContent == true)
            {
                if (this.selected == true)
                {
                    Image tempImage = Resources.new_sel;
                    e.Graphics.DrawImage(tempImage, new Rectangle(new Point(199, 12), new Size(16, 16)));
                }
                else
                {
                    Image tempImage = Resources.new_nor;
                    e.Graphics.DrawImage(tempImage, new Rectangle(new Point(199, 12), new Size(16, 16)));
                }
            }
            #endregion
        }

        /// <summary>
        /// base.OnPaint is not called, so handlers attached to the Paint event never run and
        /// everything visible comes from OnPaintBackground.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
        }

        private void btnClick(object sender, CommCtrlArgs args)
        {
            CommonButton btn = (CommonButton)sender;
            foreach (Control ctrl in this.Controls)
            {
                if (object.Equals(ctrl.GetType(), btn.TYPE) == true)
                {
                    CommonButton another = (CommonButton)ctrl;
                    if (object.Equals(another.ID, btn.ID) == false)
                    {
                        another.Selected = false;
                    }
                }
            }
        }

        public void button_MouseEnter(object sender, EventArgs e)
        {
            // While the button is selected its background stays the selected image, so hover,
            // leave, drag-leave, press and release all return early.
            if (this.selected == true)
            {
                return;
            }

            this.BackgroundImage = this.imgFocus;
        }

        private void button_MouseLeave(object sender, EventArgs e)
        {
            if (this.selected == true)
            {
                return;
            }

            this.BackgroundImage = this.imgNormal;
        }

        private void button_DragLeave(Object sender, EventArgs e)
        {
            if (this.selected == true)
            {
                return;
            }

            this.BackgroundImage = this.imgFocus;
        }

        public void button_MouseDown(object sender, MouseEventArgs e)
        {
            // Right clicks and presses on an already selected button are ignored, so pressing the
            // same entry again raises no event.
            if ((e.Button == MouseButtons.Right) ||
                (this.selected))
            {
                return;
            }

            this.BackgroundImage = this.imgPress;

            this.args.EventID = CommCtrl.EventId.MOUSE_DOWN;
            this.handler(this, this.args);
        }

        private void button_MouseUp(object sender, MouseEventArgs e)
        {
            if ((e.Button == MouseButtons.Right) ||
                (this.selected))
            {
                return;
            }

            Point location = this.Location;
            Size size = this.Size;

            // Release shows the hover image only when the pointer is strictly inside the control.
            // A release at x 0, or at x equal to the width, counts as outside and restores the
            // normal background.
            if ((0 < e.X && e.X < size.Width) &&
                (0 < e.Y && e.Y < size.Height))
            {
                this.BackgroundImage = this.imgFocus;
            }
            else
            {
                this.BackgroundImage = this.imgNormal;
            }
        }

        public void button_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.selected == true)
            {
                return;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            if (disposing)
            {
                this.fonTitle.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "CategoryButton";
            this.ResumeLayout(false);
        }
    }
}
