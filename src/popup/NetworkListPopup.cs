/*
 * A popup control that lists the networks from NetworkManager, one label per row, and lets the
 * user pick one. The pending pick lives in SelectNet and is copied to the static NetworkName only
 * on confirm. Clicking a row, or Up/Down forwarded by MaskedDialog, changes SelectNet and
 * recolours the rows. Double-click, the OK button and savePreference (Enter) close with OK; the
 * close and cancel buttons close with Cancel. Every close goes through MaskedDialog.CloseDialog,
 * so the control must be shown through MaskedDialog.ShowDialog, as type 2 for keyboard handling.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZallaRia.controls;
using ZallaRia.common;
using ZallaRia.bean;

namespace ZallaRia.popup
{
	public partial class NetworkListPopup : System.Windows.Forms.UserControl
	{
        private NetworkManager mNetworkManager = NetworkManager.getInstance();

		/// <summary>
		/// Static, so the caller reads it after ShowDialog returns; a Cancel close leaves the
		/// previous value.
		/// </summary>
		public static string NetworkName = System.String.Empty;

		public settingPanelEventHandler handler;

        private Panel panelTop;
        private CommonButton btnClose;
        private Label labelTitle;
        private Label labelNetwork;
        private Label[] labelName;
        private SolrivioLabel btnOk;
        private SolrivioLabel btnCancel;

        /// <summary>
        /// Filled once in the constructor; the rows are not rebuilt if the manager's list changes.
        /// </summary>
        private string[] netList;
        /// <summary>
        /// Starts as the manager's current name. Rows are matched by text, so any rows with the
        /// same name highlight together.
        /// </summary>
        private string SelectNet;


        public NetworkListPopup()
		{
			InitializeComponent();
			Preference mPreference = new Preference();

            this.Size = new Size(LayoutAxis.NSETTING_WINDOW_X, LayoutAxis.NSETTING_WINDOW_Y);
            this.BackColor = Color.FromArgb(LayoutAxis.COLOR_NSETTING_RED, LayoutAxis.COLOR_NSETTING_GREEN, LayoutAxis.COLOR_NSETTING_BLUE);
            this.Focus();
            
            //상단 PriroRio Network View
            panelTop = new Panel();
            panelTop.Location = new Point(0, 0);
            panelTop.BackColor = Color.Black;
            panelTop.Size = new Size(LayoutAxis.NSETTING_WINDOW_X, LayoutAxis.PANEL_NSETTING_TOP_LOCATION_Y);
            this.Controls.Add(panelTop);

            // PriroRio Network 문자
            labelTitle = new Label();
            labelTitle.Location = new Point(0, 0);
            labelTitle.Size = new Size(LayoutAxis.NSETTING_WINDOW_X, LayoutAxis.PANEL_NSETTING_TOP_LOCATION_Y);
            // Sizes are in pixels scaled by Const.DPI_WEIGHT, so the text grows with the display
            // weight while the layout stays fixed.
            labelTitle.Font = new Font( "맑은 고딕", ( float ) ( 12 * Const.DPI_WEIGHT ) ,FontStyle.Regular, GraphicsUnit.Pixel );
            labelTitle.ForeColor = Color.FromArgb(153, 153, 153);
            labelTitle.Text = Properties.Resources.label_network_setting;
            labelTitle.TextAlign = ContentAlignment.MiddleCenter;
            panelTop.Controls.Add(labelTitle);

            // close 버튼
            btnClose = new CommonButton();
            // Added to labelTitle, so this location is relative to the title label.
            btnClose.Location = new Point(316, 3);
            btnClose.Size = new Size(19, 16);
            btnClose.setImage(Properties.Resources.close_nor, Properties.Resources.close_over, Properties.Resources.close_sel, Properties.Resources.close_sel);
            btnClose.BtnHandler += new CommonButton.BtnEventHandler(closeDialog);
            labelTitle.Controls.Add(btnClose);


            // network List 문자
            labelNetwork = new Label();
            labelNetwork.Location = new Point(22, 28);
            labelNetwork.Size = new Size(LayoutAxis.NSETTING_WINDOW_X - 22, 36);
            labelNetwork.Font = new Font("맑은 고딕", (float)(16 * Const.DPI_WEIGHT), FontStyle.Bold, GraphicsUnit.Pixel);
            labelNetwork.ForeColor = Color.FromArgb(255, 255, 255);
            labelNetwork.Text = Properties.Resources.label_network;
            labelNetwork.TextAlign = ContentAlignment.MiddleLeft;
            this.Controls.Add(labelNetwork);

            // network List
            netList = mNetworkManager.getNetworks();
            SelectNet = mNetworkManager.SelectName;

            labelName = new Label[netList.Length];
            for (int i = 0; i < netList.Length; i++)
            {
                labelName[i] = new Label();
                // Rows are 38 pixels tall from y = 64: row 2 starts at 64 + 76 = 140.
                labelName[i].Location = new Point(22, 64 + i * 38);
                labelName[i].Size = new Size(LayoutAxis.NSETTING_WINDOW_X - 44, 38);
                labelName[i].Font = new Font("맑은 고딕", (float)(14 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
                labelName[i].Text = netList[i];
                labelName[i].TextAlign = ContentAlignment.MiddleLeft;
                
                labelName[i].MouseEnter += new EventHandler(button_MouseEnter);
                labelName[i].MouseLeave += new EventHandler(button_MouseLeave);
                labelName[i].MouseUp += new MouseEventHandler(button_MouseUp);

                labelName[i].DoubleClick += new EventHandler(doubleClickHandler);


                // Marks the current network white on orange; all others get grey text on the panel
                // colour. If nothing matches SelectNet, no row is marked.
                if (netList[i].Equals(SelectNet))
                {
                    labelName[i].ForeColor = Color.FromArgb(255, 255, 255);
                    labelName[i].BackColor = Color.FromArgb(224, 85, 17);
                }
                else
                {
                    labelName[i].ForeColor = Color.FromArgb(183, 190, 194);
                    labelName[i].BackColor = Color.FromArgb(LayoutAxis.COLOR_NSETTING_RED, LayoutAxis.COLOR_NSETTING_GREEN, LayoutAxis.COLOR_NSETTING_BLUE);
                }

                Label line = new Label();
                // A 2-pixel rule starting at the last pixel of each row: for row 0 that is y =
                // 101, covering 101 and 102, where row 1 begins.
                line.Location = new Point(22, 64 + (i + 1) * 38 - 1);
                line.Size = new Size(LayoutAxis.NSETTING_WINDOW_X - 44, 2);
                line.BackColor = Color.FromArgb(153, 153, 153);
                line.Text = "";

                this.Controls.Add(labelName[i]);
                this.Controls.Add(line);
            }

            // 저장버튼
            btnOk = new SolrivioLabel();
            btnOk.Location = new Point(49, 510);
            btnOk.Size = new Size(110, 34);
            btnOk.setImage(Properties.Resources.set_nor_btn, Properties.Resources.set_over_btn, Properties.Resources.set_sel_btn, Properties.Resources.set_sel_btn);


            btnOk.Text = Properties.Resources.label_ok;
            btnOk.TextAlign = ContentAlignment.MiddleCenter;
            btnOk.ForeColor = Color.White;
            btnOk.Font = new Font("맑은 고딕", (float)(16 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            btnOk.ID = CommCtrl.Id.ID_SETTING_OK_BTN;
            btnOk.EventHandler += new SolrivioLabel.LabelEventHandler(labelBtnClick);
            btnOk.Focus();
            this.Controls.Add(btnOk);

            // 취소버튼
            btnCancel = new SolrivioLabel();
            btnCancel.Location = new Point(175, 510);
            btnCancel.Size = new Size(110, 34);
            btnCancel.setImage(Properties.Resources.set_nor_btn, Properties.Resources.set_over_btn, Properties.Resources.set_sel_btn, Properties.Resources.set_sel_btn);
            btnCancel.Text = Properties.Resources.label_cancel;
            btnCancel.TextAlign = ContentAlignment.MiddleCenter;
            btnCancel.Font = new Font("맑은 고딕", (float)(16 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);

            btnCancel.ForeColor = Color.White;
            btnCancel.ID = CommCtrl.Id.ID_SETTING_CANCEL_BTN;
            // Cancel goes to closeDialog, so it never reaches the OK branch of labelBtnClick.
            btnCancel.EventHandler += new SolrivioLabel.LabelEventHandler(closeDialog);
            this.Controls.Add(btnCancel);
		}

        /// <summary>
        /// Takes the name straight from the clicked label rather than from SelectNet, then closes
        /// with OK.
        /// </summary>
        private void doubleClickHandler(object sender, EventArgs args)
        {
            Label label = (Label)sender;
            NetworkName = label.Text;
            DialogResult result = DialogResult.OK;
            MaskedDialog.CloseDialog(result);
        }

        /// <summary>
        /// Recolours every row from SelectNet using the same rule as the constructor.
        /// </summary>
        private void redrawList()
        {
            for (int i = 0; i < netList.Length; i++)
            {
                if (netList[i].Equals(SelectNet))
                {
                    labelName[i].ForeColor = Color.FromArgb(255, 255, 255);
                    labelName[i].BackColor = Color.FromArgb(224, 85, 17);
                }
                else
                {
                    labelName[i].ForeColor = Color.FromArgb(183, 190, 194);
                    labelName[i].BackColor = Color.FromArgb(LayoutAxis.COLOR_NSETTING_RED, LayoutAxis.COLOR_NSETTING_GREEN, LayoutAxis.COLOR_NSETTING_BLUE);
                }
            }
        }

        /// <summary>
        /// Hovering turns only unselected rows orange, so the selected row keeps its
        /// white-on-orange look.
        /// </summary>
        public void button_MouseEnter(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            
            if (!label.Text.Equals(SelectNet))
            {
                label.ForeColor = Color.FromArgb(224, 85, 17);
            }
        }

        private void button_MouseLeave(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            if (!label.Text.Equals(SelectNet))
            {
                label.ForeColor = Color.FromArgb(183, 190, 194);
            }
        }


        /// <summary>
        /// A row becomes selected only if the button is released strictly inside it. For a row 290
        /// wide, X from 1 to 289 counts, so dragging off the row before release leaves the
        /// selection unchanged.
        /// </summary>
        private void button_MouseUp(object sender, MouseEventArgs e)
        {
            Label label = (Label) sender;
            if (!label.Text.Equals(SelectNet))
            {
                Point p = label.Location;
                Size size = label.Size;

                if (0 < e.X && e.X < size.Width && 0 < e.Y && e.Y < size.Height)
                {
                    SelectNet = label.Text;
                    redrawList();
                }

            }
        }

        /// <summary>
        /// Only the OK button's ID copies SelectNet to NetworkName and yields OK; any other ID
        /// closes with Cancel.
        /// </summary>
        private void labelBtnClick(object sender, CommCtrlArgs args)
        {
            SolrivioLabel label = (SolrivioLabel)sender;
            DialogResult result = DialogResult.Cancel;
            if (label.ID == CommCtrl.Id.ID_SETTING_OK_BTN)
            {
                NetworkName = SelectNet;
                result = DialogResult.OK;
            }

            MaskedDialog.CloseDialog(result);
        }

        /// <summary>
        /// Shared by the title close button and the cancel button; NetworkName is left untouched.
        /// </summary>
        private void closeDialog(object sender, CommCtrlArgs args)
        {
            DialogResult result = DialogResult.Cancel;
            MaskedDialog.CloseDialog(result);
        }

        /// <summary>
        /// Called by MaskedDialog's Enter handler for type 2; it confirms the highlighted row as
        /// the OK button does.
        /// </summary>
        public void savePreference()
        {
            NetworkName = SelectNet;
            DialogResult result = DialogResult.OK;
            MaskedDialog.CloseDialog(result);
        }

        public delegate void settingPanelEventHandler(CommCtrl.Id controlID);



        /// <summary>
        /// Moves to the row after the first one matching SelectNet, wrapping: with 4 rows, i = 3
        /// gives (3 + 1) % 4 = 0. If no row matches, nothing changes.
        /// </summary>
        public void nextItem()
        {
            for (int i = 0; i < labelName.Length; i++)
            {
                if (labelName[i].Text.Equals(SelectNet))
                {
                    SelectNet = labelName[(i + 1) % labelName.Length].Text;
                    redrawList();
                    break;
                }
            }
        }
        /// <summary>
        /// Moves to the previous row, wrapping from row 0 to the last one, at Length - 1.
        /// </summary>
        public void prevItem()
        {
            for (int i = 0; i < labelName.Length; i++)
            {
                if (labelName[i].Text.Equals(SelectNet))
                {
                    int index = i - 1 < 0 ? (labelName.Length - 1) : i - 1;

                    SelectNet = labelName[index].Text;
                    redrawList();
                    break;
                }
            }
        }
	}
}
