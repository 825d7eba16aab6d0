/*
 * A PictureBox that shows one of four images from setImage and raises a CommCtrlArgs notification
 * on any press other than the right button. Two flags gate its mouse handlers. When selected and
 * KEEP_STATE are both true, every handler returns at once, so the box neither changes image nor
 * notifies. When only selected is true, hover, leave and release leave imgSel in place, but a
 * press still shows imgPress and notifies, and that pressed image stays until SELECTED or setImage
 * writes BackgroundImage again. When not selected, the box behaves like SolrivioLabel.
 */
using System;
using System.Windows.Forms;
using ZallaRia.common;
using System.Drawing;

namespace ZallaRia.controls
{
    /// <summary>
    /// PictureBox using the same four-image scheme as SolrivioLabel. SELECTED pins the selected
    /// image, and KEEP_STATE makes a selected box ignore the mouse.
    /// </summary>
    public class SolrivioPictureBox : PictureBox
    {

        public delegate void PicEventHandler(object sender, CommCtrlArgs args);
        public enum EVENT_ID
        {
            MOUSE_DOWN = 0
        }

        public event PicEventHandler eventHandler;        // 事件通知

        /// <summary>
        /// Shared across notifications. EventID is overwritten before each raise.
        /// </summary>
        private CommCtrlArgs args = new CommCtrlArgs();
        private Image imgNormal;
        private Image imgFocus;
        private Image imgPress;
        private Image imgSel;

        private CommCtrl.Id id; // ID
        /// <summary>
        /// Holds the runtime type from the constructor unless TYPE replaces it.
        /// </summary>
        private Type type;               // 类型
        private bool selected;          // 选择状态
        private bool keepState;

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

        public bool SELECTED
        {
            get { return selected; }
            // Uses whatever images setImage last stored, so setting this before setImage shows a
            // null image.
            set 
            { 
                selected = value;
                if (selected)
                {
                    this.BackgroundImage = imgSel;
                }
                else
                {
                    this.BackgroundImage = imgNormal;
                }
            }
        }

        /// <summary>
        /// Only has an effect together with selected. On an unselected box it changes nothing.
        /// </summary>
        public bool KEEP_STATE
        {
            get { return keepState; }
            set { keepState = value; }
        }

        public PicEventHandler EventHandler
        {
            get { return eventHandler; }
            // Shares its delegate with the eventHandler event. Plain assignment drops existing
            // subscribers, while += through this property adds one.
            set { eventHandler = value; }        }

        public SolrivioPictureBox()
        {
            this.type = this.GetType();
            this.MouseEnter += new EventHandler(button_MouseEnter);
            this.MouseLeave += new EventHandler(button_MouseLeave);
            this.MouseDown += new MouseEventHandler(button_MouseDown);
            this.MouseMove += new MouseEventHandler(button_MouseMove);
            this.MouseUp += new MouseEventHandler(button_MouseUp);
            this.DragLeave += new EventHandler(button_DragLeave);
        }
        public void setImage(Image normal, Image focus, Image down, Image sel)
        {
            this.BackgroundImage = normal;
            imgNormal = normal;
            imgFocus = focus;
            imgPress = down;
            imgSel = sel;
        }
        
         public void button_MouseEnter(object sender, EventArgs e)
        {
            if (selected && keepState)
            {
                return;
            }
            // Selected but not kept: the hover image is suppressed so imgSel stays visible.
            if (!selected)
            {
                this.BackgroundImage = imgFocus;
            }
        }
        private void button_MouseLeave(object sender, EventArgs e)
        {
            if (selected && keepState)
            {
                return;
            }
            if (!selected)
            {
                this.BackgroundImage = imgNormal;
            }
        }
        private void button_DragLeave(object sender, EventArgs e)
        {
            if (selected && keepState)
            {
                return;
            }
            if (!selected)
            {
                this.BackgroundImage = imgFocus;
            }
        }
        public void button_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                return;
            }
            // A kept selected box swallows the press entirely: no pressed image and no
            // notification.
            if (selected && keepState)
            {
                return;
            }
            this.BackgroundImage = imgPress;
            args.EventID = CommCtrl.EventId.MOUSE_DOWN;
            if (eventHandler != null)
                eventHandler(this, args);
        }

        private void button_MouseUp(object sender, MouseEventArgs e)
        {
            if (selected && keepState)
            {
                return;
            }
            Point location = this.Location;
            Size size = this.Size;
            // Skips the focus or normal choice below, which would otherwise overwrite the selected
            // box's current image.
            if(selected)
            {
                return;
            }
            // Inside means strictly between 0 and the size, so a release on the left or top edge
            // pixel counts as outside.
            if (0 < e.X && e.X < size.Width && 0 < e.Y && e.Y < size.Height)
            {
                this.BackgroundImage = imgFocus;
            }
            else
            {
                this.BackgroundImage = imgNormal;
            }
        }

        public void button_MouseMove(object sender, MouseEventArgs e)
        {
            if (selected && keepState)
            {
                return;
            }
            Point location = this.Location;
            Size size = this.Size;

            // Resets only an unselected box once the pointer is at or beyond an edge, as happens
            // while dragging with a button held.
            if (size.Width <= e.X || e.X <= 0 || size.Height <= e.Y || e.Y <= 0)
            {
                if (!selected)
                {
                    this.BackgroundImage = imgNormal;
                }
            }
        }

    }
}
