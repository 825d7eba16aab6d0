/*
 * Shows a 116×70 tile in a horizontal row with a device thumbnail and a profile name. It reports
 * presses as MOUSE_DOWN and file drops as DRAGDROP through the single delegate in handler. The
 * constructor places the tile at x = 116 × index, picks a default thumbnail from a device code and
 * loads the hover and selected images from resources. Visual state changes go through updateUI,
 * which sets the name colour and the background together. The selected flag makes the hover,
 * leave, press, release and move handlers do nothing. Press and drop call handler directly, so it
 * must be assigned before the user can interact.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZallaRia.bean;
using ZallaRia.common;
using ZallaRia.Properties;

namespace ZallaRia.controls
{
    public partial class HostButton : UserControl, IDisposable
    {

        public delegate void hostEventHandler(object sender, CommCtrlArgs args);
        public enum EVENT_ID
        {
            MOUSE_DOWN,
        };

        /// <summary>
        /// The public field and the EventHandler property share this storage. Assigning either
        /// replaces the single callback.
        /// </summary>
        public hostEventHandler handler;

        /// <summary>
        /// Opaque payload that is sent as Data in DRAGDROP events. It is not otherwise read here.
        /// </summary>
        private Header header;
        private DataBean dataBean;
        public Header HEADER
        {
            get
            {
                return header;
            }
            set
            {
                header = value;
            }
        }

        public DataBean DATABEAN
        {
            get
            {
                return dataBean;
            }
            set
            {
                // The field is reassigned only when it is empty or when Equals reports a different
                // value, so an equal value keeps the existing reference.
                if(dataBean == null || !dataBean.Equals(value)) { 
                dataBean = value;
                }
            }
        }



        private int index;
        public int INDEX
        {
            get
            {
                return index;
            }
            // Setting the index also moves the tile; index 2 places it at (232, 6). The
            // constructor writes the field directly and applies the same formula itself.
            set
            {
                index = value;

                Location = new Point(116 * index, 6);
            }
        }


        public enum BtnState
        {
            Normal,
            Focus,
            Select,
        };


        /// <summary>
        /// imgNormal stays null, so the normal state shows no image and only the transparent back
        /// colour.
        /// </summary>
        private Image imgNormal, imgFocus, imgPress, imgSel;

        private Image picThumb;
        public Image THUMB
        {
            set
            {
                // The tile repaints only on a real change. setThumb, by contrast, assigns without
                // invalidating, so its image appears only at the next repaint.
                if (picThumb == null || !picThumb.Equals(value))
                {
                    picThumb = value;
                    this.Invalidate();
                }
            }
            get { return picThumb; }
        }

        private String strProfile;
        public String PROFILE_NAME
        {
            set
            {
                // string.Equals compares content, so setting the same text again does not repaint.
                if (strProfile == null || !strProfile.Equals(value))
                {
                    strProfile = value;
                    Invalidate();
                }
            }
            get { return strProfile; }
        }

        private CommCtrl.Id id;

        public CommCtrl.Id ID
        {
            get { return id; }
            set { id = value; }
        }

        private Type type;
        public Type TYPE
        {
            get { return type; }
            set { type = value; }
        }

        private bool selected;
        /// <summary>
        /// The setter only changes the visuals through updateUI and raises no event. The parent has
        /// to set it after it handles MOUSE_DOWN.
        /// </summary>
        public bool SELECTED
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;

                if (selected)
                {
                    updateUI(BtnState.Select);
                }
                else
                {
                    updateUI(BtnState.Normal);
                }
            }
        }

        Color colProfile;
        Font fonProfile;

        public hostEventHandler EventHandler
        {
            get { return handler; }
            set { handler = value; }
        }

        /// <summary>
        /// Reused for every MOUSE_DOWN, whereas DragDrop builds a fresh argument object for each
        /// drop.
        /// </summary>
        CommCtrlArgs args = new CommCtrlArgs();

        public HostButton(int index, String deviceId)
        {
            InitializeComponent();

            type = this.GetType();


            AllowDrop = true;

            this.index = index;

            this.MouseEnter += new EventHandler(button_MouseEnter);
            this.MouseLeave += new EventHandler(button_MouseLeave);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(button_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(button_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(button_MouseUp);

            this.DragLeave += new EventHandler(button_DragLeave);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(button_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(button_DragEnter);

            BackgroundImage = imgNormal = null;
            imgNormal = null;
            imgFocus = Resources.tob_over;
            imgPress = Resources.tob_sel;
            imgSel = Resources.tob_sel;
            BackColor = Color.Transparent;

            Console.WriteLine("host button index = " + index);

            Location = new Point(116 * index, 6);

            Size = new Size(116, 70);

            ID = CommCtrl.Id.ID_HOST;

            // The mobile image is the default. "CP" also maps to it, "PC" to the PC image and "DG"
            // to the TV image, and any other code keeps the mobile image.
            Bitmap profileBmp = Resources.default_mobile;

            if (deviceId.Equals("CP"))
            {
                profileBmp = Resources.default_mobile;
            }
            else if (deviceId.Equals("PC"))
            {
                profileBmp = Resources.default_pc; ;
            }
            else if (deviceId.Equals("DG"))
            {
                profileBmp = Resources.default_tv;
            }

            picThumb = profileBmp;

            // The pixel size is 12 scaled by Const.DPI_WEIGHT; a weight of 1.5 would give 18 px.
            fonProfile = new Font("맑은 고딕", (float)(12d * Const.DPI_WEIGHT), FontStyle.Bold, GraphicsUnit.Pixel);
            // This matches the Normal colour in updateUI, so a new tile starts in the normal look.
            colProfile = Color.FromArgb(111, 117, 120);
        }

        public void setThumb(Image thumb)
        {
            picThumb = thumb;
        }

        /// <summary>
        /// Draws the source scaled into a new bitmap of the requested size. The caller owns and
        /// disposes the result.
        /// </summary>
        private static Bitmap ResizeBitmap(Bitmap sourceBMP, int width, int height)
        {
            Bitmap result = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(result))
                g.DrawImage(sourceBMP, 0, 0, width, height);

            return result;
        }

        /// <summary>
        /// The thumbnail is scaled into a 50×50 box at (5,5). The name goes into a 50×32 box at
        /// (63,20) and is cut with an ellipsis. Any exception while drawing is caught and
        /// discarded, so it does not leave the paint call.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            try
            {

                base.OnPaintBackground(pevent);


                if (picThumb != null)
                {
                    pevent.Graphics.DrawImage(picThumb, new Rectangle(new Point(5, 5), new Size(50, 50)));
                }

                if (strProfile != null)
                {
                    using (StringFormat s = new StringFormat())
                    using (SolidBrush brush = new SolidBrush(colProfile))
                    {
                        s.Trimming = StringTrimming.EllipsisCharacter;
                        pevent.Graphics.DrawString(strProfile, fonProfile, brush, new Rectangle(new Point(63, 20), new Size(50, 32)), s);
                    }

                }
            }

            catch(Exception e){}
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {

        }

        /// <summary>
        /// Focus and Select share the dark name colour and differ only in their background image.
        /// Normal clears the image because imgNormal is null. This method does not call Invalidate
        /// itself.
        /// </summary>
        private void updateUI(BtnState state)
        {
            switch (state)
            {
                case BtnState.Normal:
                    {
                        colProfile = Color.FromArgb(111, 117, 120);
                        BackgroundImage = imgNormal;
                        break;
                    }
                case BtnState.Focus:
                    {
                        colProfile = Color.FromArgb(24, 27, 28);
                        BackgroundImage = imgFocus;
                        break;
                    }

                case BtnState.Select:
                    {
                        colProfile = Color.FromArgb(24, 27, 28);
                        BackgroundImage = imgSel;
                        break;
                    }
            }
        }

        private void button_DragEnter(object sender, DragEventArgs e)
        {
            // Any dragged data is accepted as a copy and the tile is highlighted. DragLeave
            // restores the selected or normal look.
            e.Effect = DragDropEffects.Copy;

            updateUI(BtnState.Focus);


        }

        void button_DragDrop(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
            CommCtrlArgs arg = new CommCtrlArgs();
            arg.EventID = CommCtrl.EventId.DRAGDROP;
            arg.Data = header;
            // The file paths come from the FileDrop format. A drag that carries no files gives
            // null here, which is passed on as Arg.
            arg.Arg = (String[])e.Data.GetData(DataFormats.FileDrop);

            Console.WriteLine("***************************************************************************");
            Console.WriteLine("*                            dragdrop                                      ");
            Console.WriteLine("***************************************************************************");
            // The drop does not reset the focus look set by DragEnter; the handler or a later
            // state change has to do that.
            handler(this, arg);
        }

        private void button_DragLeave(object sender, EventArgs e)
        {
            if (selected)
            {
                updateUI(BtnState.Select);
            }
            else
            {
                updateUI(BtnState.Normal);
            }


        }

        /// <summary>
        /// 마우스가 위를 지나갈때
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void button_MouseEnter(object sender, EventArgs e)
        {
            // Selected tiles ignore hover, so they keep the Select colour and image.
            if (selected)
            {
                return;
            }

            updateUI(BtnState.Focus);
        }

        /// <summary>
        /// 마우스가 버튼영역을 떠날때
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_MouseLeave(object sender, EventArgs e)
        {
            if (selected)
            {
                return;
            }

            updateUI(BtnState.Normal);
        }

        /// <summary>
        /// 마우스를 버튼위에 올려놓고 누르기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void button_MouseDown(object sender, MouseEventArgs e)
        {

            // Pressing an already selected tile raises nothing, so a receiver never sees a repeat
            // MOUSE_DOWN for the current selection.
            if (e.Button == MouseButtons.Right || selected)
            {
                return;
            }

            // Only the image changes here; the name colour stays at its focus value from the
            // hover.
            BackgroundImage = imgPress;

            args.EventID = CommCtrl.EventId.MOUSE_DOWN;

            Console.WriteLine("***************************************************************************");
            Console.WriteLine("*                            button_MouseDown                              ");
            Console.WriteLine("***************************************************************************");

            handler(this, args);
        }

        /// <summary>
        /// 마우스버튼 놓기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_MouseUp(object sender, MouseEventArgs e)
        {
            if (selected)
            {
                return;
            }

            Point p = Location;
            Size s = Size;
            // Strict bounds: on a 116-wide tile, releasing at X = 0 or X = 116 counts as outside
            // and clears the image.
            if (e.X > 0 && e.X < s.Width && e.Y > 0 && e.Y < s.Height)
            {
                BackgroundImage = imgFocus;
            }
            else
            {
                BackgroundImage = imgNormal;
            }
        }

        /// <summary>
        /// 마우스 이동
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void button_MouseMove(object sender, MouseEventArgs e)
        {
            if (selected)
            {
                return;
            }
        }
    }
}
