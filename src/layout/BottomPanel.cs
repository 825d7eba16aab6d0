/*
 * A black 56-pixel-high status strip that builds its labels, progress bar and two buttons when it
 * first loads, not in the constructor. It has two visual states, switched by VisibleNormal and
 * VisibleReceive: a normal state and a receive state that shows the file name, count, percent,
 * progress bar and cancel button. The owner updates the receive state through string and int
 * properties that pass straight through to the child controls. The sending-device count can be set
 * from any thread through setSendingDevices, which moves the update onto the UI thread. Every
 * public member except setSendingDevices touches child controls, so it must be called only after
 * Load has run.
 */
using System.Drawing;
using System.Windows.Forms;
using UserControl = System.Windows.Forms.UserControl;

using ZallaRia.common;
using ZallaRia.controls;
using ZallaRia.Properties;

namespace ZallaRia.layout
{
    public class BottomPanel : UserControl
    {
        private TextView selFilename;

        private TextView verName;

        private ProgressBar progressBar;

        private TextView tvUploads;

        private TextView receiveFilename;

        private TextView receiveCnt;

        private TextView percent;

        private CommonButton btnCancel;

        private CommonButton btnUploads;

        /// <summary>
        /// Click handler for the cancel button, passed in by the owner; it is kept here because the
        /// button does not exist until Load.
        /// </summary>
        private CommonButton.BtnEventHandler cancelBtnClick;

        private CommonButton.BtnEventHandler uploadviewBtnClick;

        /// <summary>
        /// The handlers are stored before InitializeComponent so they are already in place when
        /// BottomPanel_Load wires them to the buttons.
        /// </summary>
        public BottomPanel(CommonButton.BtnEventHandler cancelBtnClick, CommonButton.BtnEventHandler uploadviewBtnClick)
        {
            this.cancelBtnClick = cancelBtnClick;
            this.uploadviewBtnClick = uploadviewBtnClick;

            InitializeComponent();
        }

        /// <summary>
        /// With AutoScaleMode.None, WinForms does not rescale this control; instead, each font size
        /// below is multiplied by Const.DPI_WEIGHT by hand.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Name = "BottomPanel";
            this.Size = new System.Drawing.Size(1046, 56);
            this.Load += new System.EventHandler(this.BottomPanel_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Runs once on the first Load and creates every child control, so the fields stay null
        /// until then. Left-anchored labels stay at the left edge and right-anchored ones follow
        /// the right edge when the panel is resized.
        /// </summary>
        private void BottomPanel_Load(object sender, System.EventArgs e)
        {
            selFilename = new TextView();
            selFilename.Location = new System.Drawing.Point(20, 2);
            selFilename.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            selFilename.Size = new System.Drawing.Size(150, 24);
            selFilename.BackColor = System.Drawing.Color.Transparent;
            selFilename.ForeColor = System.Drawing.Color.White;
            // The font size is given in pixels and scaled by DPI_WEIGHT; for example, 14 at a
            // weight of 1.5 gives 21 px.
            selFilename.Font = new Font("맑은 고딕", (float)(14d * Const.DPI_WEIGHT), FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            selFilename.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            selFilename.Text = "0" + Resources.label_selected;
            selFilename.Visible = true;
            // AutoEllipsis cuts long text to fit the 150-pixel width instead of letting it
            // overflow.
            selFilename.AutoEllipsis = true;
            this.Controls.Add(this.selFilename);

            verName = new TextView();
            verName.Location = new System.Drawing.Point(20, 35);
            verName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            verName.Size = new System.Drawing.Size(100, 16);
            verName.BackColor = System.Drawing.Color.Transparent;
            verName.ForeColor = System.Drawing.Color.White;
            verName.Font = new Font("맑은 고딕", (float)(12d * Const.DPI_WEIGHT), FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            verName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            verName.Text = "Ver. 1.0.18";
            verName.Visible = true;
            this.Controls.Add(this.verName);

            receiveFilename = new TextView();
            receiveFilename.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            receiveFilename.Location = new System.Drawing.Point(236, 6);
            receiveFilename.Size = new System.Drawing.Size(410, 16);
            receiveFilename.BackColor = System.Drawing.Color.Transparent;
            receiveFilename.ForeColor = System.Drawing.Color.White;
            receiveFilename.Font = new Font("맑은 고딕", (float)(12d * Const.DPI_WEIGHT), FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            receiveFilename.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // This receive-state control and the following ones up to btnCancel start hidden and
            // are shown together by VisibleReceive.
            receiveFilename.Visible = false;
            receiveFilename.AutoEllipsis = true;
            this.Controls.Add(this.receiveFilename);

            receiveCnt = new TextView();
            receiveCnt.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            receiveCnt.Location = new System.Drawing.Point(650, 6);
            receiveCnt.Size = new System.Drawing.Size(70, 16);
            receiveCnt.BackColor = System.Drawing.Color.Transparent;
            receiveCnt.ForeColor = System.Drawing.Color.White;
            receiveCnt.Font = new Font("맑은 고딕", (float)(12d * Const.DPI_WEIGHT), FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            receiveCnt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            receiveCnt.Text = "(0/0)";
            receiveCnt.Visible = false;
            this.Controls.Add(this.receiveCnt);

            percent = new TextView();
            percent.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            percent.Location = new System.Drawing.Point(720, 6);
            percent.Size = new System.Drawing.Size(40, 16);
            percent.BackColor = System.Drawing.Color.Transparent;
            percent.ForeColor = System.Drawing.Color.White;
            percent.Font = new Font("맑은 고딕", (float)(12d * Const.DPI_WEIGHT), FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            percent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            percent.Text = "0%";
            percent.Visible = false;
            this.Controls.Add(this.percent);

            progressBar = new ProgressBar();
            progressBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            progressBar.Location = new System.Drawing.Point(768, 6);
            progressBar.Size = new System.Drawing.Size(196, 16);
            progressBar.Value = 0;
            progressBar.Minimum = 0;
            // The range is 0 to 100 unless the owner changes Maximum. The Value setter must stay
            // within Minimum..Maximum, or ProgressBar throws ArgumentOutOfRangeException.
            progressBar.Maximum = 100;
            progressBar.Visible = false;
            this.Controls.Add(this.progressBar);

            btnCancel = new CommonButton();
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.setImage(Resources.main_cancel_nor_btn, Resources.main_cancel_over_btn,
                               Resources.main_cancel_sel_btn, Resources.main_cancel_sel_btn);
            btnCancel.setColor(Color.FromArgb(120, 120, 120), Color.White, Color.White, Color.White);
            btnCancel.Location = new System.Drawing.Point(970, 3);
            btnCancel.Size = new System.Drawing.Size(60, 22);
            btnCancel.ID = CommCtrl.Id.ID_FILE_RECEIVE_CANCEL;
            // KEEP_PRESS is false, the same as for btnUploads.
            btnCancel.KEEP_PRESS = false;
            btnCancel.Text = Resources.label_cancel;
            btnCancel.Font = new Font("맑은 고딕", (float)(12d * Const.DPI_WEIGHT), FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            btnCancel.Visible = false;
            // The owner's handler is attached here; cancelBtnClick must already be set, which the
            // constructor ensures.
            btnCancel.BtnHandler += new CommonButton.BtnEventHandler(cancelBtnClick);
            this.Controls.Add(btnCancel);

            tvUploads = new TextView();
            tvUploads.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            tvUploads.Location = new System.Drawing.Point(788, 32);
            tvUploads.Size = new System.Drawing.Size(200, 24);
            tvUploads.BackColor = System.Drawing.Color.Transparent;
            tvUploads.ForeColor = System.Drawing.Color.White;
            tvUploads.Font = new Font("맑은 고딕", (float)(14d * Const.DPI_WEIGHT), FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            tvUploads.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            tvUploads.Text = Resources.label_sendto_device + " 00 " + Resources.label_devices;
            // This Visible value and the " 00 " text are replaced right away by
            // setSendingDevices(0) at the end of Load, which hides this label.
            tvUploads.Visible = true;
            this.Controls.Add(tvUploads);

            btnUploads = new CommonButton();
            btnUploads.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnUploads.setImage(Resources.main_viewalluploads_nor_btn, Resources.main_viewalluploads_over_btn,
                                Resources.main_viewalluploads_sel_btn, Resources.main_viewalluploads_sel_btn,
                                Resources.main_viewalluploads_dim_btn);
            // This call takes five colors, one more than btnCancel's setColor. The extra color
            // matches the extra image passed to setImage above.
            btnUploads.setColor(Color.FromArgb(120, 120, 120), Color.White, Color.White, Color.White, Color.FromArgb(80, 80, 80));
            btnUploads.Font = new Font("맑은 고딕", (float)(12d * Const.DPI_WEIGHT), FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            btnUploads.Location = new System.Drawing.Point(994, 31);
            btnUploads.Size = new System.Drawing.Size(32, 22);
            btnUploads.ID = CommCtrl.Id.ID_FILE_RECEIVE_CANCEL;
            btnUploads.KEEP_PRESS = false;
            btnUploads.Visible = false;
            btnUploads.BtnHandler += new CommonButton.BtnEventHandler(uploadviewBtnClick);
            btnUploads.Dim = false;
            this.Controls.Add(btnUploads);

            // A count of 0 hides tvUploads and btnUploads, so the panel starts without the device
            // count.
            setSendingDevices(0);
        }

        /// <summary>
        /// Callable from any thread. Off the UI thread, it sends message 0 with the count through
        /// Invoke, which blocks until the UI thread has run ThreadProcUpdateUI. On the UI thread,
        /// it updates directly.
        /// </summary>
        public void setSendingDevices(int count)
        {
            if (InvokeRequired)
            {
                UIDelegate d = ThreadProcUpdateUI;
                object[] objs = { 0, count };
                Invoke(d, objs);
            }
            else
                updateCount(count);
        }

        /// <summary>
        /// This method handles the message codes that setSendingDevices sends through Invoke.
        /// Message 0 carries a boxed int count. Any other code falls through the switch and does
        /// nothing.
        /// </summary>
        private void ThreadProcUpdateUI(int message, object obj)
        {
            switch (message)
            {
                case 0:     // 보내는 디바이스 수
                    int c = (int)obj;
                    updateCount(c);
                    break;
            }
        }

        /// <summary>
        /// Chooses the format string from the count: 1 uses label_sendto_device and any other
        /// positive count uses label_sendto_devices. For example, a count of 3 formats
        /// label_sendto_devices with 3. A count of zero or less hides both the label and the button
        /// instead of showing "0".
        /// </summary>
        private void updateCount(int count)
        {
            if (count > 0)
            {
                if (count == 1)
                    tvUploads.Text = string.Format(Resources.label_sendto_device, count);
                else
                    tvUploads.Text = string.Format(Resources.label_sendto_devices, count);
                tvUploads.Visible = true;
                btnUploads.Visible = true;
            }
            else
            {
                tvUploads.Visible = false;
                btnUploads.Visible = false;
            }
        }

        /// <summary>
        /// Hides the five receive-state controls. Each one is set only if it is currently visible,
        /// so calling this again changes nothing. Controls that are shown in every state, such as
        /// selFilename, verName and tvUploads, are not changed.
        /// </summary>
        public void VisibleNormal()
        {
            if (receiveFilename.Visible)
                receiveFilename.Visible = false;
            if (receiveCnt.Visible)
                receiveCnt.Visible = false;
            if (percent.Visible)
                percent.Visible = false;
            if (progressBar.Visible)
                progressBar.Visible = false;
            if (btnCancel.Visible)
                btnCancel.Visible = false;
        }

        /// <summary>
        /// The opposite of VisibleNormal: it shows the same five controls and leaves the other
        /// controls as they are.
        /// </summary>
        public void VisibleReceive()
        {
            if (!receiveFilename.Visible)
                receiveFilename.Visible = true;
            if (!receiveCnt.Visible)
                receiveCnt.Visible = true;
            if (!percent.Visible)
                percent.Visible = true;
            if (!progressBar.Visible)
                progressBar.Visible = true;
            if (!btnCancel.Visible)
                btnCancel.Visible = true;
        }

        /// <summary>
        /// This property and the following ones pass straight through to their child control.
        /// Because the controls are created in Load, using them before Load has run reaches a null
        /// field.
        /// </summary>
        public string SelFilename
        {
            get { return selFilename.Text; }
            set { selFilename.Text = value; }
        }

        public string ReceiveFilename
        {
            get { return receiveFilename.Text; }
            set { receiveFilename.Text = value; }
        }

        public string ReceiveCount
        {
            get { return receiveCnt.Text; }
            set { receiveCnt.Text = value; }
        }

        public string Percent
        {
            get { return percent.Text; }
            set { percent.Text = value; }
        }

        /// <summary>
        /// The value is not clamped here, so the caller must keep it between 0 and Maximum. The
        /// percent label is separate and is not updated with it.
        /// </summary>
        public int Value
        {
            get { return progressBar.Value; }
            set { progressBar.Value = value; }
        }

        /// <summary>
        /// Lowering Maximum below the current Value makes ProgressBar lower Value to match.
        /// </summary>
        public int Maximum
        {
            get { return progressBar.Maximum; }
            set { progressBar.Maximum = value; }
        }

    }
}
