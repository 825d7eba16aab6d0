/*
 * A user control, shown inside a masked dialog, that reports the state of a search and lets the
 * user pick a network. The caller drives it with state codes through displayText and with a list
 * of network names through displayNetworkList. SetVisible maps each code to whether the combo box
 * is shown and then forces a repaint, and OnPaintBackground draws the fixed message text plus a
 * status line and an optional help line chosen from curEvent. When the user picks a different
 * network, the popup returns to the searching state and passes the new name to the callback given
 * to registeryCallback. Closing goes through static MaskedDialog calls rather than through the
 * parent form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Forms;
using ZallaRia.common;
using ZallaRia.controls;
using ZallaRia.util;
using ZallaRia.Properties;
using ZallaRia.net;
using ZallaRia.bean;

namespace ZallaRia.popup
{
    public class CetiricationPopup : UserControl
    {
        /// <summary>
        /// Message code handed to the registered callback, together with the newly chosen network
        /// name, when the selection changes.
        /// </summary>
        public const int MSG_NETWORK_CHANGED = 100;

        /// <summary>
        /// State codes held in curEvent; SetVisible, displayText and OnPaintBackground each switch
        /// on them, and a code that SetVisible does not list leaves the combo box visibility as it
        /// was.
        /// </summary>
        private const int EVENT_PARENTS_NOT_FOUND = 1;
        private const int EVENT_PARENTS_FOUND_SUCCEED = 2;
        private const int EVENT_PARENTS_FINDING = 4;
        private const int EVENT_WELPLAYER_NOT_FOUND = 5;

        /// <summary>
        /// Static and shared by every instance; the Load handler calls it unconditionally, so it
        /// has to be assigned before the control loads.
        /// </summary>
        public static ThreadUIDelegate uideligate;
        private PopupCallback mCallback;
        private Form parent;
        private Panel panelTop;
        private SolrivioLabel btnClose;
        private Panel panelLine1;
        /// <summary>
        /// Starts in the searching state, so the first paint shows the searching status and no help
        /// text.
        /// </summary>
        private int curEvent = EVENT_PARENTS_FINDING;
        private Label mLabelTitle = new Label();
        private Label mLabelMsg1 = new Label();
        private Label mLabelMsg2 = new Label();
        private Label mLabelState = new Label();
        private Label mLabelHelp = new Label();
        private PictureBox pic = new PictureBox();
        private ComboBox networkComboBox = new ComboBox();

        /// <summary>
        /// Network shown as selected; the combo box handler compares against it so that a selection
        /// which does not change the network triggers no callback.
        /// </summary>
        private string mCurNetworkName = string.Empty;
        private bool bFirstRun;
        private IContainer components;


        /// <summary>
        /// 현재 이벤트
        /// </summary>
        public int CurEvent
        {
            get { return curEvent; }
            set { this.curEvent = value; }
        }

        public string CurNetworkName
        {
            get { return mCurNetworkName; }
            set { this.mCurNetworkName = value; }
        }

        public void setFirstFlag(bool bFirstRun)
        {
            this.bFirstRun = bFirstRun;
        }

        /// <summary>
        /// Sets the non-public DoubleBuffered property of another control through reflection,
        /// because it cannot be set from outside that control; under a terminal server session the
        /// control is left unchanged.
        /// </summary>
        public void SetDoubleBuffered(Control c)
        {
            if (SystemInformation.TerminalServerSession)
            {
                return;
            }

            PropertyInfo property = typeof(Control).GetProperty("DoubleBuffered",
                BindingFlags.Instance | BindingFlags.NonPublic);
            property.SetValue(c, true, null);
        }

        public CetiricationPopup(Form parent)
        {
            // UserPaint with all painting in WM_PAINT and double buffering keeps the text that
            // OnPaintBackground draws from flickering on each Invalidate.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);

            // InitializeComponent sets the 492x352 size, so ClientSize below already holds the
            // width used for centring.
            InitializeComponent();
            this.parent = parent;

            Load += handler;

            // The loading picture sits at y 134 and is roughly centred: with a 492 client width, x
            // = 246 - 35 = 211. It starts hidden, and OnPaintBackground makes it visible on the
            // first paint.
            Point point = new Point(0, 134);
            pic.Location = point;
            pic.Image = Properties.Resources.loading_p_1;
            pic.Size = new Size(60, 60);
            point.X = (this.ClientSize.Width / 2) - 35;
            pic.Location = point;
            pic.Visible = false;
            this.Controls.Add(pic);

            point = new Point();
            // Centres the 280-pixel combo box: 246 - 140 = 106, placed at y 300.
            point.X = (this.ClientSize.Width / 2) - 140;
            point.Y = 300;
            
            networkComboBox.Width = 280;

            networkComboBox.Font = new Font("맑은 고딕", (float)(10 * Const.DPI_WEIGHT), FontStyle.Bold);
            networkComboBox.FlatStyle = FlatStyle.System;
            networkComboBox.Location = point;
            // Attached before any items exist, so every later change of SelectedIndex runs the
            // handler, including changes made by displayNetworkList.
            networkComboBox.SelectedIndexChanged += networkSelectChangedHandler;
            // DropDownList allows only the listed names and no typed text, so SelectedItem is cast
            // straight to a string in the handler.
            networkComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            networkComboBox.ForeColor = Color.Black;
            networkComboBox.Visible = false;

            this.Controls.Add(networkComboBox);

            // Applies the initial searching state, which hides the combo box.
            SetVisible(curEvent);
        }

        public void registeryCallback(PopupCallback callback)
        {
            this.mCallback = callback;
        }

        /// <summary>
        /// Reports OK through the masked dialog; displayText calls this as soon as the success
        /// state arrives.
        /// </summary>
        public void Close()
        {
            DialogResult result = DialogResult.OK;
            MaskedDialog.CloseDialog(result);
        }

        /// <summary>
        /// 팝업 창 닫기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void btnCloseClick(object sender, CommCtrlArgs args)
        {
            // The X button ends the dialog through MaskedDialog.Finish instead of the OK result
            // that Close passes.
            SolrivioLabel label = (SolrivioLabel)sender;

            // x 버튼 클릭
            MaskedDialog.Finish();
        }

        /// <summary>
        /// Refills the combo box and shows it. If selectName is not in a non-empty list, no index
        /// is set. For example, the list {"A","B"} with selectName "B" selects index 1.
        /// </summary>
        public void displayNetworkList(String[] networkList, String selectName)
        {
            int index = 0;

            // Stored before the items are added, so the SelectedIndexChanged raised for selectName
            // matches mCurNetworkName and triggers no callback.
            this.mCurNetworkName = selectName;

            networkComboBox.Items.Clear();

            // With an empty list, the combo box shows selectName as its only entry.
            if (networkList.Length == 0)
            {
                networkComboBox.Items.Add(selectName);
                networkComboBox.SelectedIndex = 0;
            }
            else
            {
                foreach (String network in networkList)
                {
                    networkComboBox.Items.Add(network);

                    // If the same name appears more than once, the last match stays selected.
                    if (selectName.Equals(network) == true)
                    {
                        networkComboBox.SelectedIndex = index;
                    }

                    index++;
                }
            }

            networkComboBox.Visible = true;
        }

        /// <summary>
        /// 컨트롤 가시성 정리
        /// </summary>
        /// <param name="dgEvent"></param>
        public void displayText(int dgEvent)
        {
            // Stores the state and updates visibility before setting any text. The success state
            // closes the popup immediately, and the not-found state changes no label, because
            // OnPaintBackground picks its status text from curEvent.
            this.curEvent = dgEvent;
            SetVisible(curEvent);

            switch (dgEvent)
            {
                case EVENT_PARENTS_NOT_FOUND:
                    break;

                case EVENT_PARENTS_FOUND_SUCCEED:
                    mLabelState.Text = Resources.label_dg_found_succeeded;
                    Close();
                    break;

                case EVENT_PARENTS_FINDING:
                    mLabelState.Text = Resources.label_search_dg;
                    break;
            }
        }

        /// <summary>
        /// Runs Close on the control's UI thread through Invoke, so it can be called from another
        /// thread; the argument is not used.
        /// </summary>
        private void finishForm(Object o)
        {
            this.Invoke(new MethodInvoker(delegate
            {
                Close();
            }));
        }

        /// <summary>
        /// 각 상황별 컨트롤 가시성 설정
        /// </summary>
        /// <param name="dgEvent"></param>
        private void SetVisible(int dgEvent)
        {
            // Not-found shows the combo box so that another network can be chosen, while searching
            // and the other not-found code hide it. Success is not listed, so visibility is left
            // as it was.
            switch (dgEvent)
            {
                case EVENT_PARENTS_NOT_FOUND:
                    networkComboBox.Visible = true;
                    break;

                case EVENT_PARENTS_FINDING:
                case EVENT_WELPLAYER_NOT_FOUND:
                    networkComboBox.Visible = false;
                    break;
            }

            this.curEvent = dgEvent;

            // The repaint makes OnPaintBackground draw the status and help text for the new state.
            Invalidate();
        }

        private void networkSelectChangedHandler(object sender, EventArgs arg)
        {
            ComboBox comboBox = (ComboBox)sender;
            String text = (String)comboBox.SelectedItem;

            // Only a real change restarts the search. The state goes back to searching, which
            // hides the combo box, and the name is stored before the callback, so selecting the
            // same name again does nothing.
            if (text.Equals(mCurNetworkName) == false)
            {
                curEvent = EVENT_PARENTS_FINDING;
                SetVisible(curEvent);

                mCurNetworkName = text;
                // registeryCallback must have been called before the user can change the
                // selection, because mCallback is invoked without a check.
                mCallback(MSG_NETWORK_CHANGED, text);
            }
        }

        private void handler(object sender, EventArgs args)
        {
            // The Load handler first calls the shared static delegate with the fixed code 401 and
            // literal strings, then builds the title bar.
            uideligate(401, "thumbPath", "deviceId", null);

            // A transparent panel sized from LayoutAxis holds the close button and the title.
            panelTop = new Panel();
            panelTop.Location = new Point(0, 0);
            panelTop.BackColor = Color.Transparent;
            panelTop.Size = new Size(LayoutAxis.CERTIFICATION_WINDOW_X, LayoutAxis.CERTIFICATION_WINDOW_Y);

            this.Controls.Add(panelTop);

            /** X 버튼 생성*/
            btnClose = new SolrivioLabel();
            // Pinned 29 pixels from the right edge, which puts it at x 463 for a 492 client width.
            btnClose.Location = new Point(this.ClientSize.Width - 29, 6);
            btnClose.Size = new Size(19, 18);

            btnClose.setImage(Resources.close_nor_02,
            Resources.close_over_02, Resources.close_sel_02,
            Resources.close_sel_02);

            btnClose.ID = CommCtrl.Id.ID_CERTIFICATION_CLOSE;
            btnClose.EventHandler += btnCloseClick;
            // Uses the reflection helper above so that the image button redraws without flicker.
            SetDoubleBuffered(btnClose);
            panelTop.Controls.Add(btnClose);

            Point point = new Point(0, 0);

            // The title spans the client width minus 11 with centred text, in a pixel-unit font
            // scaled by Const.DPI_WEIGHT.
            mLabelTitle.Width = this.ClientSize.Width - 11;
            mLabelTitle.Height = 29;
            mLabelTitle.TextAlign = ContentAlignment.MiddleCenter;
            mLabelTitle.Location = point;

            mLabelTitle.Font = new Font("맑은 고딕",
                    (float)(15 * Const.DPI_WEIGHT),
                    FontStyle.Regular,
                    GraphicsUnit.Pixel);

            mLabelTitle.Text = Resources.label_trial_expired_title;

            mLabelTitle.ForeColor = Color.White;

            panelTop.Controls.Add(mLabelTitle);
            
            point = new Point(0, 0);

            mLabelTitle.Width = this.ClientSize.Width - 11;
            mLabelTitle.Height = 29;
            mLabelTitle.TextAlign = ContentAlignment.MiddleCenter;
            mLabelTitle.Location = point;

            mLabelTitle.Font = new Font("맑은 고딕",
                    (float)(15 * Const.DPI_WEIGHT),
                    FontStyle.Regular,
                    GraphicsUnit.Pixel);

            mLabelTitle.Text = Resources.label_trial_expired_title;

            mLabelTitle.ForeColor = Color.White;

            panelTop.Controls.Add(mLabelTitle);
        }

        /// <summary>
        /// Draws the background image and then, on every paint, the two fixed message lines. The
        /// status line comes from curEvent: not-found text, succeeded text, or the searching text
        /// for any other code.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);

            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;

            pevent.Graphics.DrawString(Resources.label_trial_expired_msg_1,
                new Font("맑은 고딕", (float)(15 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel),
                new SolidBrush(Color.FromArgb(253,66,16)),
    new Rectangle(11 , 51, this.ClientSize.Width - 11, 19), stringFormat);

           pevent.Graphics.DrawString(Resources.label_trial_expired_msg_2,
                new Font("맑은 고딕", (float)(13 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel),
                new SolidBrush(Color.FromArgb(30,30,30)),
                new Rectangle(11, 81, this.ClientSize.Width - 11, 35), stringFormat);

            // The loading picture becomes visible on the first paint and stays so.
            pic.Visible = true;

            String msg = Resources.label_search_dg;

            if (curEvent == EVENT_PARENTS_NOT_FOUND)
            {
                msg = Resources.label_dg_not_found;
            }
            else if (curEvent == EVENT_PARENTS_FOUND_SUCCEED)
            {
                msg = Resources.label_dg_found_succeeded;
            }

            pevent.Graphics.DrawString(msg,
                new Font("맑은 고딕", (float)(13 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel),
                new SolidBrush(Color.FromArgb(124,124,124)),
                new Rectangle(11, 208, this.ClientSize.Width - 11, 16), stringFormat);

    // Separator from x 21 to the client width minus 42 at y 235, between the status line and the
    // help text.
    pevent.Graphics.DrawLine(new Pen(new SolidBrush(Color.FromArgb(70,74,76))), 21, 235, this.ClientSize.Width - 42, 235);

            // The help text appears only for codes other than searching and the other not-found
            // code, which among the defined codes means not-found and success.
            if (curEvent != EVENT_PARENTS_FINDING &&
                curEvent != EVENT_WELPLAYER_NOT_FOUND)
            {
                msg = Resources.label_dg_not_found_help;
             
                pevent.Graphics.DrawString(msg,
                    new Font("맑은 고딕", (float)(13 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel),
                    new SolidBrush(Color.FromArgb(30,30,30)),
    new Rectangle(11, 248, this.ClientSize.Width - 11, 35), stringFormat);
            }
        }

        /// <summary>
        /// Releases the designer container when it exists, then the base control's resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CetiricationPopup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = Resources.popup_bg_p;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "CetiricationPopup";
            this.Size = new System.Drawing.Size(492, 352);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
