/*
 * Builds a fixed-layout warning panel whose size, title and font depend on which resource message
 * it shows, with a single OK button that closes the warning through MaskedDialog. The constructor
 * draws everything in code: a black title bar holding the title label, a centered message label
 * and the OK button. Clicks from the button arrive in labelBtnClick, which matches the sender by
 * ID among the child controls before closing with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZallaRia.common;
using ZallaRia.Properties;

namespace ZallaRia.popup
{
    public class WarningPopup : UserControl
    {
        private Panel panelTop;
        private Label labelTitle;
        private Label labelMsg;
        private controls.SolrivioLabel btnOk;

        System.ComponentModel.IContainer components;

        public WarningPopup(string msg)
        {
            InitializeComponent();

            string title = Resources.label_warning_title;
            int setWidth = LayoutAxis.WARNING_WINDOW_X;
            int setHeight = LayoutAxis.WARNING_WINDOW_Y;
            int setMsgLocationY = LayoutAxis.WARNING_MSG_LOCATION_Y;
            int setBtnY = 92;
            int fontSize = 12;
            // The message is matched against known resource strings by value, so msg must not be
            // null. Worked case: the long-path warning gives a 344x158 panel, a 60-pixel-high
            // message area, the button at y 112 and a 14-pixel font, and it keeps the default
            // warning title.
            if (msg.Equals(Resources.warning_long_path))
            {
                setWidth = 344;
                setHeight = 158;
                setMsgLocationY = 60;
                setBtnY = 112;
                fontSize = 14;
            }
            else if (msg.Equals(Resources.label_copy_err_msg))
            {
                setWidth = 444;
                title = Resources.label_copy_err_title;
            }
            else if (msg.Equals(Resources.label_file_not_found))
            {
                title = Resources.label_notice;
            }
            else
            {
                // Any message that matches none of the known strings gets the copy title, so the
                // default warning title is kept only for the long-path message.
                title = Resources.label_copy_title;
            }

            Size = new Size(setWidth, setHeight);
            BackColor = Color.FromArgb(LayoutAxis.COLOR_SETTING_RED, LayoutAxis.COLOR_SETTING_GREEN, LayoutAxis.COLOR_SETTING_BLUE);
            Focus();

            panelTop = new Panel();
            panelTop.Location = new Point(0, 0);
            panelTop.BackColor = Color.Black;
            panelTop.Size = new Size(setWidth, LayoutAxis.PANEL_WARNING_TOP_LOCATION_Y);
            Controls.Add(panelTop);

            labelTitle = new Label();
            labelTitle.Location = new Point(0, 0);
            labelTitle.Size = new Size(setWidth, LayoutAxis.PANEL_WARNING_TOP_LOCATION_Y);
            // Font sizes are in pixels scaled by Const.DPI_WEIGHT, so every text size in this
            // panel follows that one factor.
            labelTitle.Font = new Font("맑은 고딕", (float)(12 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            labelTitle.ForeColor = Color.FromArgb(0x99, 0x99, 0x99);
            labelTitle.Text = title;
            labelTitle.TextAlign = ContentAlignment.MiddleCenter;
            panelTop.Controls.Add(labelTitle);

            labelMsg = new Label();
            labelMsg.Location = new Point(22, 40);
            // Starting at x 22 and narrowing the width by 44 leaves equal 22-pixel margins on both
            // sides. setMsgLocationY is used here as the label height, not as a y position.
            labelMsg.Size = new Size(setWidth - 44, setMsgLocationY);
            labelMsg.Font = new Font("맑은 고딕", (float)(fontSize * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            labelMsg.ForeColor = Color.FromArgb(0x99, 0x99, 0x99);
            labelMsg.Text = msg;
            labelMsg.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(labelMsg);

            btnOk = new controls.SolrivioLabel();
            // Centers the 110-pixel button: for the 344-wide long-path panel, 344 / 2 - 55 = 117.
            btnOk.Location = new Point(setWidth / 2 - 55, setBtnY);
            btnOk.Size = new Size(110, 34);
            btnOk.setImage(Resources.set_nor_btn, Resources.set_over_btn, Resources.set_sel_btn, Resources.set_sel_btn);
            btnOk.Text = Resources.label_ok;
            btnOk.Font = new Font("맑은 고딕", (float)(16 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            btnOk.TextAlign = ContentAlignment.MiddleCenter;
            btnOk.ForeColor = Color.White;
            btnOk.ID = CommCtrl.Id.ID_WARNING_OK;
            btnOk.EventHandler += new controls.SolrivioLabel.LabelEventHandler(labelBtnClick);
            btnOk.Focus();
            Controls.Add(btnOk);

        }

        private void labelBtnClick(object sender, controls.CommCtrlArgs args)
        {
            controls.SolrivioLabel labelBtn = (controls.SolrivioLabel)sender;

            foreach (Control ctl in Controls)
            {
                // Looks among the direct children for a control of the sender's TYPE with the same
                // ID, and acts only on the OK ID, so any other ID does nothing.
                if (ctl.GetType().Equals(labelBtn.TYPE))
                {
                    controls.SolrivioLabel tmpBtn = (controls.SolrivioLabel)ctl;
                    if (tmpBtn.ID.Equals(labelBtn.ID))
                    {
                        if (tmpBtn.ID.Equals(CommCtrl.Id.ID_WARNING_OK))
                        {
                            DialogResult ret = DialogResult.OK;
                            MaskedDialog.CloseWarningDialog(ret);
                        }
                    }
                }
            }

        }

        private void closeDialog(object sender, controls.CommCtrlArgs args)
        {
            DialogResult ret = DialogResult.Cancel;
            MaskedDialog.CloseWarningDialog(ret);
        }

        /// <summary>
        /// 사용하는 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container created in InitializeComponent; the child controls
            // in Controls are disposed by base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 구성 요소 디자이너에서 생성한 코드

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
    }
}
