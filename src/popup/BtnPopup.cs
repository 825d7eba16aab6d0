/*
 * Builds an OK/Cancel popup as a UserControl. The constructor lays out a black title bar with the
 * title, a centered message and two image buttons, sized from LayoutAxis constants and using pixel
 * fonts scaled by Const.DPI_WEIGHT. Both buttons end in MaskedDialog.CloseWarningDialog with a
 * DialogResult: OK only from the button whose ID is the OK id, Cancel otherwise. Other code can
 * close the popup through the public closeDialog overload.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZallaRia.common;
using ZallaRia.controls;

namespace ZallaRia.popup
{
    public class BtnPopup : UserControl
    {
        private Panel panelTop;
        private CommonButton btnClose;
        private Label labelTitle;
        private Label labelMsg;
        private SolrivioLabel btnOk;
        private SolrivioLabel btnCancel;
        private System.ComponentModel.IContainer components = null;
        private Form mParent = null;

        public BtnPopup(Form parent, String title, String msg)
        {
            // InitializeComponent runs first, so the Size set below replaces the 284 x 262 client
            // size it assigns.
            InitializeComponent();
            this.mParent = parent;

            Point standardWindow = parent.Location;

            int windowWidth = LayoutAxis.WARNING_WINDOW_X;
            int windowHeight = LayoutAxis.WARNING_WINDOW_Y;
            int msgLocationY = LayoutAxis.WARNING_MSG_LOCATION_Y;
            int msgFontSize = 12;

            this.Size = new System.Drawing.Size(windowWidth, windowHeight);
            this.BackColor = Color.FromArgb(LayoutAxis.COLOR_SETTING_RED, LayoutAxis.COLOR_SETTING_GREEN, LayoutAxis.COLOR_SETTING_BLUE);
            this.Focus();

            panelTop = new Panel();
            panelTop.Location = new Point(0, 0);
            panelTop.BackColor = Color.Black;
            panelTop.Size = new Size(windowWidth, LayoutAxis.PANEL_WARNING_TOP_LOCATION_Y);
            this.Controls.Add(panelTop);

            labelTitle = new Label();
            labelTitle.Location = new Point(0, 0);
            labelTitle.Size = new Size(windowWidth, LayoutAxis.PANEL_WARNING_TOP_LOCATION_Y);
            // Font sizes are pixels multiplied by Const.DPI_WEIGHT: with a weight of 1.5, 12
            // becomes 18 px.
            labelTitle.Font = new Font("맑은 고딕", (float)(12.0 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            labelTitle.ForeColor = Color.FromArgb(153, 153, 153);
            labelTitle.Text = title;
            labelTitle.TextAlign = ContentAlignment.MiddleCenter;
            panelTop.Controls.Add(labelTitle);

            labelMsg = new Label();
            labelMsg.Location = new Point(22, 40);
            // The message is inset 22 px on each side, since X is 22 and the width is the window
            // width minus 44; it starts 40 px from the top.
            labelMsg.Size = new Size(windowWidth - 44, msgLocationY);
            labelMsg.Font = new Font("맑은 고딕", (float)(msgFontSize * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            labelMsg.ForeColor = Color.FromArgb(153, 153, 153);
            labelMsg.Text = msg;
            labelMsg.TextAlign = ContentAlignment.MiddleCenter;
            this.Controls.Add(labelMsg);

            btnOk = new SolrivioLabel();
            // Buttons sit 45 px above the bottom edge of a window of height WARNING_WINDOW_Y, and
            // at 34 px tall they leave 11 px below them. OK spans x 49 to 159 and Cancel x 175 to
            // 285, 16 px apart.
            btnOk.Location = new Point(49, LayoutAxis.WARNING_WINDOW_Y - 45);
            btnOk.Size = new Size(110, 34);
            btnOk.setImage(Properties.Resources.set_nor_btn, Properties.Resources.set_over_btn, Properties.Resources.set_sel_btn, Properties.Resources.set_sel_btn);
            btnOk.Text = Properties.Resources.label_ok;
            btnOk.TextAlign = ContentAlignment.MiddleCenter;
            btnOk.ForeColor = Color.White;
            btnOk.Font = new Font("맑은 고딕", (float)(16.0 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            btnOk.ID = CommCtrl.Id.ID_SETTING_OK_BTN;
            // OK goes to labelBtnClick, which reads the sender's ID; Cancel goes to the private
            // closeDialog, which always gives Cancel.
            btnOk.EventHandler += new SolrivioLabel.LabelEventHandler(this.labelBtnClick);
            btnOk.Focus();
            this.Controls.Add(btnOk);

            btnCancel = new SolrivioLabel();
            btnCancel.Location = new Point(175, LayoutAxis.WARNING_WINDOW_Y - 45);
            btnCancel.Size = new Size(110, 34);
            btnCancel.setImage(Properties.Resources.set_nor_btn, Properties.Resources.set_over_btn, Properties.Resources.set_sel_btn, Properties.Resources.set_sel_btn);
            btnCancel.Text = Properties.Resources.label_cancel;
            btnCancel.TextAlign = ContentAlignment.MiddleCenter;
            btnCancel.Font = new Font("맑은 고딕", (float)(16.0 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            btnCancel.ForeColor = Color.White;
            btnCancel.ID = CommCtrl.Id.ID_SETTING_CANCEL_BTN;
            btnCancel.EventHandler += new SolrivioLabel.LabelEventHandler(this.closeDialog);
            this.Controls.Add(btnCancel);
        }

        /// <summary>
        /// Moves the popup to the screen position of the sender form's client origin and matches
        /// that form's client size. The sender must be a Form, otherwise the cast gives null and
        /// the next line throws.
        /// </summary>
        private void AdjustPosition(object sender, EventArgs e)
        {
            Form mainWindow = sender as Form;
            this.Location = mainWindow.PointToScreen(Point.Empty);
            this.ClientSize = mainWindow.ClientSize;
        }

        private void labelBtnClick(Object sender, CommCtrlArgs args)
        {
            SolrivioLabel btnlabel = (SolrivioLabel)sender;
            DialogResult dr = DialogResult.Cancel;
            // Any ID other than the OK id, including the Cancel id, leaves the result as Cancel.
            if (btnlabel.ID == CommCtrl.Id.ID_SETTING_OK_BTN)
            {
                dr = DialogResult.OK;
            }
            MaskedDialog.CloseWarningDialog(dr);
        }

        private void closeDialog(Object sender, CommCtrlArgs args)
        {
            DialogResult dr = DialogResult.Cancel;
            MaskedDialog.CloseWarningDialog(dr);
        }

        /// <summary>
        /// Public overload that closes with any result; it differs from the private event handler
        /// only by its parameters.
        /// </summary>
        public void closeDialog(DialogResult dr)
        {
            MaskedDialog.CloseWarningDialog(dr);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BtnPopup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Name = "BtnPopup";
            this.Text = "BtnPopup";
            this.ResumeLayout(false);

        }
    }
}
