/*
 * Builds the black top bar of the window: a logo, a trial badge showing remaining days, a network
 * name label, and four icon buttons for network, settings, remote and streaming. All child
 * controls are created in the Load handler, not the constructor, so CURRENT_NETWORK,
 * disableTrialView, setSelected and getSelected must only be used after the panel has loaded.
 * Clicks on the four icon buttons all go through btnClick, which reports the button id and its
 * selected state to the delegate set through Handler. The owner pushes state back with the
 * setSelected overloads and reads the stream button with getSelected.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZallaRia.common;
using ZallaRia.controls;
using ZallaRia.layout;
using ZallaRia.Properties;
using CommCtrl = ZallaRia.common.CommCtrl;
using Const = ZallaRia.common.Const;
using Utils = ZallaRia.common.Utils;

namespace ZallaRia.layout
{
    public class TopPanel : UserControl
    {
        public delegate void topPanelEventHandler(CommCtrl.Id controlID, bool selected);
        /// <summary>
        /// Must be assigned before any of the network, setting, remote or send buttons is clicked,
        /// since btnClick invokes it directly.
        /// </summary>
        public topPanelEventHandler handler = null;
        private object obj = null;

        private ImageView picLogo = null;
        private CommonButton btnSetting = null;
        private CommonButton btnSend = null;
        private CommonButton btnRemote = null;
        private CommonButton btnNetwork = null;
        private TextView labelNetwork = null;

        /// <summary>
        /// Starts as the no-network text, matching the label's initial text set in TopPanel_Load.
        /// </summary>
        private string curNetworkName = Resources.label_no_network;

        private ImageView bgTrial = null;
        private CommonButton btnTrial = null;
        private TextView labelTrial = null;

        public TopPanel()
        {
            InitializeComponent();
        }
        public topPanelEventHandler Handler
        {
            get { return handler; }
            set { handler = value; }
        }

        public String CURRENT_NETWORK
        {
            get {return curNetworkName;}
            // Updates the stored name and the visible label together; labelNetwork exists only
            // after TopPanel_Load has run.
            set
            {
                curNetworkName = value;
                labelNetwork.Text = curNetworkName;
            }
        }

        public void setHandler(Object obj)
        {
            this.obj = obj;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // TopPanel
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Name = "TopPanel";
            this.Size = new System.Drawing.Size(1046, 50);
            this.Load += new System.EventHandler(this.TopPanel_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Controls added later sit lower in the z-order, so bgTrial, added after btnTrial and
        /// labelTrial, is drawn behind them. Its bounds (x 115 to 205, y 15 to 41) enclose the
        /// button (x 120 to 157) and the label (x 157 to 202) as a backdrop.
        /// </summary>
        private void TopPanel_Load(object sender, EventArgs e)
        {
            picLogo = new ImageView();
            picLogo.Image = Resources.logo;
            picLogo.Location = new Point(13, 15);
            picLogo.Size = new Size(93, 21);
            picLogo.Show();
            Controls.Add(picLogo);

            btnTrial = new CommonButton();
            btnTrial.setImage(Resources.trial_02, Resources.trial_02, Resources.trial_02, Resources.trial_02);
            btnTrial.Location = new Point(120, 20);
            btnTrial.Size = new Size(37, 16);
            btnTrial.ID = CommCtrl.Id.ID_TRIAL_BTN;
            btnTrial.KEEP_PRESS = false;
            Controls.Add(btnTrial);

            labelTrial = new TextView();
            labelTrial.BackColor = System.Drawing.Color.Transparent;
            labelTrial.Location = new Point(157, 20);
            labelTrial.Size = new Size(45, 16);
            // The pixel size is scaled by Const.DPI_WEIGHT, so the 13 px base grows with that
            // factor.
            labelTrial.Font = new Font("맑은 고딕", (float)(13.0 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            labelTrial.ForeColor = Color.FromArgb(153, 153, 153);
            labelTrial.Visible = true;
            labelTrial.TextAlign = ContentAlignment.MiddleCenter;
            // The text is the remaining trial day count with the day suffix from resources
            // appended.
            labelTrial.Text = Utils.getTrialRemainDay() + Resources.label_day;
            Controls.Add(labelTrial);

            bgTrial = new ImageView();
            bgTrial.Image = Resources.trial_01;
            bgTrial.Location = new Point(115, 15);
            bgTrial.Size = new Size(90, 26);
            bgTrial.Show();
            Controls.Add(bgTrial);

            labelNetwork = new TextView();
            // With a Top|Right anchor the right-side controls keep their distance from the right
            // edge as the panel resizes. At the 1046 px design width the label ends at x 850. The
            // buttons start at 857, 905, 953 and 1001, spaced 48 px apart, and the last ends at
            // 1031.
            labelNetwork.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            labelNetwork.BorderStyle = BorderStyle.FixedSingle;
            labelNetwork.BackColor = Color.Transparent;
            labelNetwork.Location = new Point(720, 15);
            labelNetwork.Size = new Size(130, 20);
            labelNetwork.Font = new Font("맑은 고딕", (float)(12.0 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            labelNetwork.ForeColor = Color.FromArgb(153, 153, 153);
            labelNetwork.Visible = true;
            labelNetwork.AutoEllipsis = true;
            labelNetwork.Text = Resources.label_no_network;
            Controls.Add(labelNetwork);
            
            btnNetwork = new CommonButton();
            btnNetwork.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnNetwork.setImage(Resources.network_nor, Resources.network_over, Resources.network_sel, Resources.network_sel);
            btnNetwork.Location = new Point(857, 10);
            btnNetwork.Size = new Size(30, 30);
            btnNetwork.ID = CommCtrl.Id.ID_NETWORK;
            btnNetwork.KEEP_PRESS = false;
            btnNetwork.BtnHandler += btnClick;
            btnNetwork.setTooltip(Resources.label_network);
            Controls.Add(btnNetwork);


			btnSetting = new CommonButton();
            btnSetting.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSetting.setImage(Resources.setting_nor, Resources.setting_over, Resources.setting_sel, Resources.setting_sel);
            btnSetting.Location = new Point(905, 10);
			btnSetting.Size = new Size(30, 30);
            btnSetting.ID = CommCtrl.Id.ID_SETTING;
            btnSetting.KEEP_PRESS = false; 
            btnSetting.BtnHandler += btnClick;
			btnSetting.setTooltip(Resources.label_setting);
            Controls.Add(btnSetting);

            btnRemote = new CommonButton();
            btnRemote.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnRemote.setImage(Resources.remote_nor, Resources.remote_over, Resources.remote_sel, Resources.remote_sel);
            btnRemote.Location = new Point(953, 10);
            btnRemote.Size = new Size(30, 30);
            btnRemote.ID = CommCtrl.Id.ID_REMOTE;
            btnRemote.KEEP_PRESS = false;
            btnRemote.BtnHandler += btnClick;
            btnRemote.setTooltip(Resources.label_remote_mode);
            Controls.Add(btnRemote);

            btnSend = new CommonButton();
            btnSend.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            // The pressed and selected states share the same stream image. Unlike the other
            // buttons, KEEP_PRESS is not set here.
            btnSend.setImage(Resources.send_nor, Resources.send_over, Resources.Stream_sel, Resources.Stream_sel);
            btnSend.Location = new Point(1001, 10);
            btnSend.Size = new Size(30, 30);
            btnSend.ID = CommCtrl.Id.ID_STREAM;
            btnSend.BtnHandler += btnClick;
			btnSend.setTooltip(Resources.label_streaming_mode);
            Controls.Add(btnSend);

            // The trial controls are always created and are hidden afterwards for non-trial use,
            // so disableTrialView can find them.
            if (!Utils.isTrial())
            {
                disableTrialView();
            }
        }


        public void disableTrialView()
        {
            bgTrial.Visible = false;
            btnTrial.Visible = false;
            labelTrial.Visible = false;
        }

        /// <summary>
        /// Walks the panel's children, keeps those whose runtime type equals the clicked button's
        /// TYPE, and invokes handler for each one whose ID matches. It passes that control's
        /// Selected state. The logo, labels and background fail the type check. btnTrial has no
        /// BtnHandler subscription, so it never triggers this method.
        /// </summary>
        private void btnClick(Object sender, CommCtrlArgs args)
        {
            CommonButton btn = (CommonButton)sender;

            foreach (System.Windows.Forms.Control ctrl in this.Controls)
            {
                if (ctrl.GetType().Equals(btn.TYPE)) {
                    CommonButton btnSender = (CommonButton)ctrl;
                    if(btnSender.ID.Equals(btn.ID))
                    {
                        handler(btn.ID,btnSender.Selected);
                    }
                }
            }

        }
        /// <summary>
        /// Only ID_STREAM is acted on. A mode of "1" selects the send button and any other string
        /// deselects it. Every other id is ignored.
        /// </summary>
        public void setSelected(CommCtrl.Id id, string mode)
        {
            if(id == CommCtrl.Id.ID_STREAM)
            {
                if(mode.Equals("1"))
                {
                    btnSend.Selected = true;
                }else{
                    btnSend.Selected = false;
                }
            }
        }

        /// <summary>
        /// Returns the send button's selected state for ID_STREAM and false for any other id.
        /// </summary>
        public bool getSelected(CommCtrl.Id id)
        {
            Boolean bRet = false;

            if(id == CommCtrl.Id.ID_STREAM)
            {
                bRet = btnSend.Selected;
            }

            return bRet;
        }

        /// <summary>
        /// This overload handles only the network and setting buttons. The stream and remote ids
        /// leave every button unchanged.
        /// </summary>
        public void setSelected(CommCtrl.Id id, Boolean bSelected)
        {
            if(id.Equals(CommCtrl.Id.ID_NETWORK))
            {
                btnNetwork.Selected = bSelected;
            }else if(id.Equals(CommCtrl.Id.ID_SETTING)){
                btnSetting.Selected = bSelected;
            }
        }
    }
}
