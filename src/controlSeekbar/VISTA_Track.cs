/*
 * Value, the knob position and the fill are kept in step: the Value setter clamps, moves the knob
 * through placeThumb and invalidates, and painting then derives the fill width from where the knob
 * sits rather than from Value itself. Minimum and Maximum re-run the Value setter, so a range
 * change re-clamps the value and repositions the knob. Mouse input never changes Value here; it
 * only updates TrackballState and raises TrackBarChanged, and it is up to the handler to assign
 * Value. Presses on the knob are translated into track coordinates first, so the handler sees a
 * single coordinate space.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZallaRia.controls;
using ZallaRia.Properties;

namespace ZallaRia.controlSeekbar
{
    /// <summary>
    /// Track bar drawn from play_prog_bg_01..03 (track) and play_prog_01..03 (fill up to the knob),
    /// with a Thumb as the knob. Mouse down, drag and up over the track or the knob raise
    /// TrackBarChanged in track client coordinates with TrackballState 1, 2 and 3; the handler maps
    /// e.X to a value and assigns Value, which is clamped to Minimum..Maximum.
    /// </summary>
    public class VISTA_Track : Control
    {
        public event EventHandler ValueChanged;
        public event MouseEventHandler TrackBarChanged;

        private int min = 0;
        private int max = 100;
        private int value = 0;
        /// <summary>
        /// Read through TrackballState; set just before each TrackBarChanged is raised.
        /// </summary>
        private int state = 0;
        /// <summary>
        /// Set only by a left-button press, so moves and releases without a prior left press on the
        /// track or knob raise nothing.
        /// </summary>
        private bool pressed = false;
        private Thumb thumb;

        public VISTA_Track()
        {
            this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
            this.BackColor = Color.Transparent;

            thumb = new Thumb();
            // Presses on the knob are captured by the knob, so they are passed on in track
            // coordinates.
            thumb.MouseDown += new MouseEventHandler(thumb_MouseDown);
            thumb.MouseMove += new MouseEventHandler(thumb_MouseMove);
            thumb.MouseUp += new MouseEventHandler(thumb_MouseUp);
            this.Controls.Add(thumb);
        }

        public int Minimum
        {
            get { return min; }
            // Re-assigning the current value re-clamps it into the new range; ValueChanged fires
            // only if that clamp moved it.
            set { min = value; Value = this.value; }
        }

        public int Maximum
        {
            get { return max; }
            set { max = value; Value = this.value; }
        }

        public int Value
        {
            get { return value; }
            set
            {
                // Example with range 0..100: 150 becomes 100 and -5 becomes 0. If Minimum exceeds
                // Maximum, Math.Max is applied last, so Minimum wins.
                int v = Math.Max(min, Math.Min(max, value));
                bool changed = this.value != v;
                this.value = v;
                // Runs even when the value is unchanged, so a range change still moves the knob.
                placeThumb();
                if (changed && ValueChanged != null)
                    ValueChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 1 pressed, 2 dragging, 3 released (0 before the first press).
        /// </summary>
        public int TrackballState
        {
            get { return state; }
        }

        private void placeThumb()
        {
            // Example: Width 200, knob 20 wide, range 0..100, value 50 gives x = 180 * 50 / 100 =
            // 90. Math.Max(1, ...) keeps the divisor non-zero when Minimum equals Maximum; x is
            // then 0.
            thumb.Location = new Point((Width - thumb.Width) * (value - min) / Math.Max(1, max - min), (Height - thumb.Height) / 2);
            Invalidate();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            placeThumb();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            // Track and fill are three slices each: left cap, tiled middle, right cap.
            int h = Resources.play_prog_bg_01.Height;
            int y = (Height - h) / 2;
            // The fill ends at the knob centre: a knob at x 90 that is 20 wide gives a fill width
            // of 100.
            int fill = thumb.Left + thumb.Width / 2;
            // The whole track is drawn first and the fill on top of it, both starting at x 0.
            drawBar(e.Graphics, Resources.play_prog_bg_01, Resources.play_prog_bg_02, Resources.play_prog_bg_03, y, Width);
            drawBar(e.Graphics, Resources.play_prog_01, Resources.play_prog_02, Resources.play_prog_03, y, fill);
        }

        private void drawBar(Graphics g, Image left, Image middle, Image right, int y, int width)
        {
            int cap = left.Width;
            // A bar narrower than its two caps is skipped entirely, so the fill disappears while
            // the knob centre is close to the left edge.
            if (width < cap * 2)
                return;
            g.DrawImage(left, new Rectangle(0, y, cap, middle.Height));
            TextureBrush brush = new TextureBrush(middle);
            // Shifts the texture origin to the bar's top so the tiled middle lines up with the
            // caps.
            brush.TranslateTransform(0.0f, y);
            g.FillRectangle(brush, cap, y, width - cap * 2, middle.Height);
            brush.Dispose();
            g.DrawImage(right, new Rectangle(width - cap, y, cap, middle.Height));
        }

        private MouseEventArgs toTrack(MouseEventArgs e)
        {
            // Adds the knob's offset: a press 5 px into a knob at x 90 reaches the handler as x
            // 95.
            return new MouseEventArgs(e.Button, e.Clicks, e.X + thumb.Left, e.Y + thumb.Top, e.Delta);
        }

        private void thumb_MouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(toTrack(e));
        }

        private void thumb_MouseMove(object sender, MouseEventArgs e)
        {
            OnMouseMove(toTrack(e));
        }

        private void thumb_MouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(toTrack(e));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only the left button starts a press; other buttons leave pressed and state
            // unchanged.
            if (e.Button != MouseButtons.Left)
                return;
            pressed = true;
            state = 1;
            raise(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!pressed)
                return;
            state = 2;
            raise(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!pressed)
                return;
            // Cleared before raising, so a handler that reads TrackballState sees 3 on a finished
            // gesture.
            pressed = false;
            state = 3;
            raise(e);
        }

        private void raise(MouseEventArgs e)
        {
            if (TrackBarChanged != null)
                TrackBarChanged(this, e);
        }
    }
}
