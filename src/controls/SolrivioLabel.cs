/*
 * A Label that switches its BackgroundImage between four images from setImage (normal, focus,
 * pressed, selected) as the mouse enters, leaves, presses, moves and releases. It also reports any
 * press other than the right button to its subscribers through a CommCtrlArgs. The SELECTED and
 * FOCUS setters and every mouse handler all write the same BackgroundImage, so the one that ran
 * last decides what shows. setImage must run before any of these, because until then all four
 * images are null.
 */
using System;
using System.Windows.Forms;
using ZallaRia.common;
using System.Drawing;

namespace ZallaRia.controls
{
    public class SolrivioLabel : Label
    {
        public delegate void LabelEventHandler(object sender, CommCtrlArgs args);
        public enum EVENT_ID
        {
            MOUSE_DOWN = 0
        }

        public event LabelEventHandler eventHandler;        // 事件通知

        /// <summary>
        /// One argument object serves every notification, and its EventID is rewritten before each
        /// raise, so a subscriber that keeps it will see later writes.
        /// </summary>
        private CommCtrlArgs args = new CommCtrlArgs();
        private Image imgNormal;
        private Image imgFocus;
        private Image imgPress;
        private Image imgSel;


        private CommCtrl.Id id; // ID
        /// <summary>
        /// Set to the runtime type in the constructor, so a subclass reports its own type unless
        /// TYPE is overwritten.
        /// </summary>
        private Type type;               // 类型
        private bool selected;          // 选择状态
        private bool focus;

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
            get 
            { 
                return selected; 
            }
            set 
            { 
                selected = value;
                // The mouse handlers never check selected, so hovering over or leaving a selected
                // label replaces imgSel with the focus or normal image.
                this.BackgroundImage = selected ? imgSel : imgNormal;
            }
        }

        /// <summary>
        /// Reads and writes the same delegate as the eventHandler event. Plain assignment replaces
        /// every existing subscriber, while += through this property adds one.
        /// </summary>
        public LabelEventHandler EventHandler
        {
            get { return eventHandler; }
            set { eventHandler = value; }        }

        public bool FOCUS
        {
            get
            {
                return focus;
            }
            set
            {
                focus = value;
                this.BackgroundImage = focus ? imgFocus : imgNormal;
            }
        }


        public SolrivioLabel()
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
            this.BackgroundImage = imgFocus;
        }
        private void button_MouseLeave(object sender, EventArgs e)
        {
            this.BackgroundImage = imgNormal;
        }
        private void button_DragLeave(object sender, EventArgs e)
        {
            this.BackgroundImage = imgFocus;
        }
        public void button_MouseDown(object sender, MouseEventArgs e)
        {
            // A right press changes nothing and raises nothing, but the matching MouseUp still
            // runs and resets the image.
            if (e.Button == MouseButtons.Right)
            {
                return;
            }
            this.BackgroundImage = imgPress;
            args.EventID = CommCtrl.EventId.MOUSE_DOWN;
            // A label with no handler attached raises nothing.
            if (eventHandler != null)
                eventHandler(this, args);
        }

        private void button_MouseUp(object sender, MouseEventArgs e)
        {
            Point location = this.Location;
            Size size = this.Size;
            // Inside means strictly between 0 and the size. With Width 20, a release at X 0 or X
            // 20 counts as outside and shows imgNormal, while X 1 to 19 (with Y also inside) shows
            // imgFocus.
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
            Point location = this.Location;
            Size size = this.Size;

            // Moves keep arriving while a button is held, so dragging to or past an edge drops the
            // pressed image to normal. An X or Y of 0 already counts as outside.
            if (size.Width <= e.X || e.X <= 0 || size.Height <= e.Y || e.Y <= 0)
            {
                this.BackgroundImage = imgNormal;
            }
        }

    }
}
