/*
 * Implements an image button whose background image and text colour switch among normal, focus,
 * press, selected and dim sets supplied through setImage and setColor. The mouse handlers wired in
 * the constructor pick which set is shown. They share the bSelected flag with the Selected
 * property, so a selected button is not changed back by hover or release. A press with any button
 * other than right toggles selection when KEEP_PRESS is true, then passes a MOUSE_DOWN argument
 * object to the delegate in bg. Text is drawn centred while the background is painted, and OnPaint
 * draws nothing.
 */
using System;
using System.Windows.Forms;

using System.Drawing;
using ZallaRia.common;

namespace ZallaRia.controls
{
    public partial class CommonButton : UserControl
    {
        public delegate void BtnEventHandler(object sender, CommCtrlArgs args);
        public enum EVENT_ID
        {
            MOUSE_DOWN,
        };

        /// <summary>
        /// Backing store for BtnHandler. setHandler overwrites it outright, which drops any
        /// subscribers that were added through the event.
        /// </summary>
        private BtnEventHandler bg;
        /// <summary>
        /// While true, MouseEnter, MouseLeave and MouseUp leave the visuals untouched, so the
        /// selected image stays on screen.
        /// </summary>
        private bool bSelected = false;

        /// <summary>
        /// The custom accessors route to bg, so the event and setHandler share one invocation list.
        /// </summary>
        public event BtnEventHandler BtnHandler
        {

            add

            {

                bg += value;

            }

            remove

            {

                bg -= value;

            }

        }

        /// <summary>
        /// These are the visual sets for the normal, hover (focus), pressed, selected and disabled
        /// (dim) states. They are filled by setImage and setColor.
        /// </summary>
        Image imgNormal, imgFocus, imgPress, imgSel, imgDim = null;
        Color colNormal, colFocus, colPress, colSel, colDim;

        StringFormat stringFormat;
        /// <summary>
        /// Holds the last MouseMove arguments, which isLeaveArea reads. It stays null until the
        /// first move over the control.
        /// </summary>
        MouseEventArgs mouse_args = null;
        /// <summary>
        /// When true, each press toggles selection, so the control acts as a toggle button. When
        /// false, moving outside the control after a press clears the selection.
        /// </summary>
        private bool keepPress = true;
        /// <summary>
        /// The setter swaps only the background image. It leaves ForeColor unchanged and raises no
        /// event.
        /// </summary>
        public bool Selected
        {
            get { return bSelected; }
            set
            {
                bSelected = value;
                if (bSelected)
                {
                    this.BackgroundImage = imgSel;
                }
                else
                {
                    this.BackgroundImage = imgNormal;
                }
            }
        }

        private string text = string.Empty;

        private Type type;
        private CommCtrl.Id id;

        public CommCtrl.Id ID
        {
            get { return id; }
            set { id = value; }
        }

        public Type TYPE
        {
            get { return type; }
            set { type = value; }
        }

        public bool KEEP_PRESS
        {
            set { keepPress = value; }
            get { return keepPress; }
        }

        /// <summary>
        /// One instance is reused for every press and only EventID is overwritten, so a handler
        /// that keeps the reference sees later values.
        /// </summary>
        CommCtrlArgs args = new CommCtrlArgs();

        public CommonButton()
        {
            InitializeComponent();

            // Records the runtime type, which is a subclass's type when the control is derived,
            // and exposes it through TYPE.
            type = this.GetType();

            this.MouseEnter += new EventHandler(button_MouseEnter);
            this.MouseLeave += new EventHandler(button_MouseLeave);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(button_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(button_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(button_MouseUp);

            this.DragLeave += new EventHandler(button_DragLeave);

            stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;
        }

        /// <summary>
        /// This four-image overload leaves imgDim as it was, so a later Dim = true shows whatever
        /// dim image was last set. The normal image is shown at once.
        /// </summary>
        public void setImage(Image normal, Image focus, Image down, Image sel)
        {
            this.BackgroundImage = imgNormal = normal;
            imgFocus = focus;
            imgPress = down;
            imgSel = sel;
        }

        public void setImage(Image normal, Image focus, Image down, Image sel, Image dim)
        {
            this.BackgroundImage = imgNormal = normal;
            imgFocus = focus;
            imgPress = down;
            imgSel = sel;
            imgDim = dim;
        }

        /// <summary>
        /// ForeColor takes the normal colour immediately. The other colours are applied only by the
        /// mouse handlers.
        /// </summary>
        public void setColor(Color normal, Color focus, Color down, Color sel)
        {
            this.ForeColor = colNormal = normal;
            colFocus = focus;
            colPress = down;
            colSel = sel;
        }


        public void setColor(Color normal, Color focus, Color down, Color sel, Color dim)
        {
            this.ForeColor = colNormal = normal;
            colFocus = focus;
            colPress = down;
            colSel = sel;
            colDim = dim;
        }

        /// <summary>
        /// Dim is the inverse of Enabled. Setting it to false shows imgNormal even when the button
        /// is selected.
        /// </summary>
        public bool Dim
        {
            get
            {
                return !this.Enabled;
            }
            set
            {
                this.Enabled = !value;
                if (value == true)
                {
                    this.BackgroundImage = imgDim;
                }
                else
                {
                    this.BackgroundImage = imgNormal;
                }
            }
        }

        /// <summary>
        /// Each call replaces the tooltip text for this control. The balloon appears after 100 ms.
        /// </summary>
        public void setTooltip(string msg)
        {
            toolTip1.InitialDelay = 100;
            toolTip1.ReshowDelay = 100;

            // Force the ToolTip text to be displayed whether or not the form is active.
            toolTip1.IsBalloon = true;
            toolTip1.ShowAlways = true;
            toolTip1.SetToolTip(this, msg);
        }

        public void setHandler(BtnEventHandler handler)
        {
            bg = handler;
        }

        /// <summary>
        /// The text is drawn here because OnPaint is empty. It is centred both ways in a rectangle
        /// one pixel smaller than the control, so a 100×30 control gives a 99×29 box.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);

            if (this.Text != null && this.Text.Length > 0)
            {
                using (SolidBrush brush = new SolidBrush(this.ForeColor))
                    pevent.Graphics.DrawString(this.Text, this.Font, brush, new Rectangle(0, 0, this.Size.Width - 1, this.Size.Height - 1), stringFormat);

            }
        }

        /// <summary>
        /// The empty override keeps the base class from painting over what OnPaintBackground drew.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {

        }
        /// <summary>
        /// 마우스가 위를 지나갈때
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void button_MouseEnter(object sender, EventArgs e)
        {
            if (!bSelected)
            {
                this.ForeColor = colFocus;
                this.BackgroundImage = imgFocus;
            }
        }

        /// <summary>
        /// 마우스가 버튼영역을 떠날때
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_MouseLeave(object sender, EventArgs e)
        {
            if (!bSelected)
            {
                this.ForeColor = colNormal;
                this.BackgroundImage = imgNormal;
            }
        }

        /// <summary>
        /// Unlike MouseLeave, this ignores bSelected and shows the focus visuals even on a selected
        /// button.
        /// </summary>
        private void button_DragLeave(object sender, EventArgs e)
        {
            this.ForeColor = colFocus;
            this.BackgroundImage = imgFocus;
        }

        /// <summary>
        /// 마우스를 버튼위에 올려놓고 누르기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void button_MouseDown(object sender, MouseEventArgs e)
        {

            // A right click causes no visual change, no toggle and no event.
            if (e.Button == MouseButtons.Right)
            {
                return;
            }

            // The press visuals are applied before the toggle. A button that has just become
            // selected keeps the press image, because MouseUp skips selected buttons.
            this.ForeColor = colPress;
            this.BackgroundImage = imgPress;

            // With keepPress, the first press selects the button and the next one deselects it.
            if (keepPress)
            {
                if (bSelected)
                {
                    bSelected = false;
                }
                else
                {
                    bSelected = true;
                }
            }

            args.EventID = CommCtrl.EventId.MOUSE_DOWN;
            // A button with no handler attached (the trial badge) raises nothing.
            if (bg != null)
                bg(this, args);
        }

        /// <summary>
        /// 마우스버튼 놓기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_MouseUp(object sender, MouseEventArgs e)
        {
            // The inside test is strict: on a 100-wide control, X = 0 and X = 100 both count as
            // outside and restore the normal visuals.
            if (!bSelected)
            {
                Point p = this.Location;
                Size s = this.Size;
                if (e.X > 0 && e.X < s.Width && e.Y > 0 && e.Y < s.Height)
                {
                    this.ForeColor = colFocus;
                    this.BackgroundImage = imgFocus;
                }
                else
                {
                    this.ForeColor = colNormal;
                    this.BackgroundImage = imgNormal;
                }
            }
        }

        /// <summary>
        /// After a press the mouse is captured, so moves outside the bounds still arrive here.
        /// Positions with X ≤ 0, X ≥ Width, Y ≤ 0 or Y ≥ Height count as outside, the same rule
        /// MouseUp uses.
        /// </summary>
        public void button_MouseMove(object sender, MouseEventArgs e)
        {
            mouse_args = e;
            Point p = this.Location;
            Size s = this.Size;
            if (e.X >= s.Width || e.X <= 0 || e.Y >= s.Height || e.Y <= 0)
            {
                // Only non-toggle buttons drop their selection when the pointer leaves. A toggle
                // button keeps its state.
                if (keepPress == false)
                {
                    this.ForeColor = colNormal;
                    this.BackgroundImage = imgNormal;
                    bSelected = false;
                }
            }
        }



        /// <summary>
        /// Returns true unless the last recorded move was strictly inside the bounds. It needs at
        /// least one MouseMove first, since mouse_args starts null.
        /// </summary>
        private bool isLeaveArea()
        {
            bool isLeave = true;
            if (mouse_args.X > 0 && mouse_args.X < this.Size.Width && mouse_args.Y > 0 && mouse_args.Y < this.Size.Height)
            {
                isLeave = false;
            }
            return isLeave;
        }
    }
}
