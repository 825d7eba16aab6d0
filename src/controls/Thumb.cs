/*
 * An 18 by 18 control with a transparent background that paints the slider resource over that
 * background. It lets other code feed it mouse input through public wrappers around the protected
 * OnMouse methods, which raise its MouseDown, MouseUp and MouseMove events.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ZallaRia.Properties;


namespace ZallaRia.controls
{
    class Thumb : Control
    {
        public Thumb()
        {
            this.Size = new Size(18, 18);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            Cursor = System.Windows.Forms.Cursors.Hand;
        }
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);
            // The image is stretched to one pixel less than the control in each direction.
            pevent.Graphics.DrawImage(Resources.slider, new Rectangle(0, 0, this.Width - 1, this.Height - 1));
        }
        

        public void onMouseDown(MouseEventArgs e)
        {
            OnMouseDown(e);

        }
        public void onMouseUp(MouseEventArgs e)
        {
            OnMouseUp(e);
        }
        public  void onMouseMove(MouseEventArgs e)
        {
            OnMouseMove(e);
        }
    }
}
