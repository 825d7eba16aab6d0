/*
 * A popup asking what to do when a copied file already exists: replace it, skip it, or copy it
 * under a new name, with a checkbox and a cancel button. The whole layout is built in the
 * constructor with fixed pixel coordinates on a 576x209 control. Every button routes to
 * labelBtnClick, which finds the clicked button by type and ID among the popup's controls. It then
 * fills a CopyTypeBean with the choice and the checkbox state and passes it to
 * MaskedDialog.CloseCopyDialog. The checkbox state is held by a SolrivioRadioBtn helper and
 * updated through radio_Btn_Click.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using ZallaRia.common;
using ZallaRia.controls;
using ZallaRia.util;
using ZallaRia.Properties;
using ZallaRia.net;
using ZallaRia.bean;

namespace ZallaRia.popup
{
    public class CopyPopup : UserControl
    {
        private Panel panelTop;
        private Panel panelLine1;
        private Panel panelLine2;
        private Label labelTitle;
        private Label labelMsg;
        private Label labelFilename;
        private Label labelCheckBoxMsg;

        private SolrivioLabel btnCopyReplace;
        private SolrivioLabel btnDontCopy;
        private SolrivioLabel btnCopyRename;
        private SolrivioLabel btnCancel;

        private IContainer components;

        /// <summary>
        /// addRadioBox in the constructor registers the checkbox on this control under
        /// ID_COPY_CHECK_BOX_BTN; labelBtnClick later reads its state through getSelected.
        /// </summary>
        private SolrivioRadioBtn checkBox = new SolrivioRadioBtn();

        private String filename = string.Empty;

        /// <summary>
        /// InitializeComponent runs first so that components exists for Dispose. The filename is
        /// kept and shown in its own label.
        /// </summary>
        public CopyPopup(String filename)
        {
            InitializeComponent();
            this.filename = filename;

            // Fixed size; every coordinate below assumes this 576-pixel width.
            this.Size = new Size(576, 209);
            this.BackColor = Color.FromArgb(LayoutAxis.COLOR_SETTING_RED, LayoutAxis.COLOR_SETTING_GREEN, LayoutAxis.COLOR_SETTING_BLUE);
            
            this.Focus();

            //상단 title bar
            panelTop = new Panel();
            panelTop.Location = new Point(0, 0);
            panelTop.BackColor = Color.Black;
            // The title bar height comes from LayoutAxis, and the title label fills the whole bar.
            panelTop.Size = new Size(576, LayoutAxis.PANEL_WARNING_TOP_LOCATION_Y);

            this.Controls.Add(panelTop);

            labelTitle = new Label();
            labelTitle.Location = new Point(0, 0);
            labelTitle.Size = new Size(576, LayoutAxis.PANEL_WARNING_TOP_LOCATION_Y);
            labelTitle.Font = new Font("맑은 고딕", (float)(12 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            labelTitle.ForeColor = Color.FromArgb(153, 153, 153);
            labelTitle.Text = Resources.label_copy_exist_title;
            labelTitle.TextAlign = ContentAlignment.MiddleCenter;

            panelTop.Controls.Add(labelTitle);

            labelMsg = new Label();
            labelMsg.Location = new Point(20, 40);
            labelMsg.Size = new Size(536, 20);
            labelMsg.Font = new Font("맑은 고딕", (float)(14 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            labelMsg.ForeColor = Color.FromArgb(153, 153, 153);
            labelMsg.Text = Resources.label_copy_popup_msg;
            labelMsg.TextAlign = ContentAlignment.MiddleCenter;

            this.Controls.Add(labelMsg);

            //라인 1
            panelLine1 = new Panel();
            // One-pixel separators 534 wide at x 21 frame the filename line, at y 66 above it and
            // y 104 below it.
            panelLine1.Location = new Point(21, 66);
            panelLine1.Size = new Size(534, 1);
            panelLine1.BackColor = Color.FromArgb(70, 74, 76);

            this.Controls.Add(panelLine1);

            labelFilename = new Label();
            labelFilename.Location = new Point(20, 75);
            labelFilename.Size = new Size(536, 23);
            labelFilename.Font = new Font("맑은 고딕", (float)(16 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            labelFilename.ForeColor = Color.FromArgb(153, 153, 153);
            labelFilename.Text = filename;
            labelFilename.TextAlign = ContentAlignment.MiddleCenter;

            this.Controls.Add(labelFilename);

            //라인2
            panelLine2 = new Panel();
            panelLine2.Location = new Point(21, 104);
            panelLine2.Size = new Size(534, 1);
            panelLine2.BackColor = Color.FromArgb(70, 74, 76);

            this.Controls.Add(panelLine2);

            btnCopyReplace = new SolrivioLabel();
            // The three choice buttons are 168 wide at x 20, 204 and 392 on one row. Each has its
            // own ID but shares labelBtnClick.
            btnCopyReplace.Location = new Point(20, 114);
            btnCopyReplace.Size = new Size(168, 34);
            btnCopyReplace.setImage(Resources.set_nor_btn_02, Resources.set_over_btn_02, Resources.set_sel_btn_02, Resources.set_sel_btn_02);
            btnCopyReplace.Text = Resources.label_copy_and_replace;
            btnCopyReplace.Font = new Font("맑은 고딕", (float)(16 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            btnCopyReplace.TextAlign = ContentAlignment.MiddleCenter;
            btnCopyReplace.ForeColor = Color.White;
            btnCopyReplace.ID = CommCtrl.Id.ID_COPY_AND_REPLACE;
            btnCopyReplace.EventHandler += labelBtnClick;
            btnCopyReplace.Focus();

            this.Controls.Add(btnCopyReplace);

            btnDontCopy = new SolrivioLabel();
            btnDontCopy.Location = new Point(204, 114);
            btnDontCopy.Size = new Size(168, 34);
            btnDontCopy.setImage(Resources.set_nor_btn_02, Resources.set_over_btn_02, Resources.set_sel_btn_02, Resources.set_sel_btn_02);
            btnDontCopy.Text = Resources.label_dont_copy;
            btnDontCopy.Font = new Font("맑은 고딕", (float)(16 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            btnDontCopy.TextAlign = ContentAlignment.MiddleCenter;
            btnDontCopy.ForeColor = Color.White;
            btnDontCopy.ID = CommCtrl.Id.ID_DONT_COPY;
            btnDontCopy.EventHandler += labelBtnClick;
            btnDontCopy.Focus();

            this.Controls.Add(btnDontCopy);

            btnCopyRename = new SolrivioLabel();
            btnCopyRename.Location = new Point(392, 114);
            btnCopyRename.Size = new Size(168, 34);
            btnCopyRename.setImage(Resources.set_nor_btn_02, Resources.set_over_btn_02, Resources.set_sel_btn_02, Resources.set_sel_btn_02);
            btnCopyRename.Text = Resources.label_copy_rename;
            btnCopyRename.Font = new Font("맑은 고딕", (float)(16 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            btnCopyRename.TextAlign = ContentAlignment.MiddleCenter;
            btnCopyRename.ForeColor = Color.White;
            btnCopyRename.ID = CommCtrl.Id.ID_COPY_RENAME;
            btnCopyRename.EventHandler += labelBtnClick;
            btnCopyRename.Focus();

            this.Controls.Add(btnCopyRename);

            // The checkbox is added directly to this control with radio_Btn_Click as its click
            // handler and starts unselected.
            checkBox.addRadioBox(this, CommCtrl.Id.ID_COPY_CHECK_BOX_BTN, radio_Btn_Click, false);

            labelCheckBoxMsg = new Label();
            labelCheckBoxMsg.Location = new Point(261, 168);
            labelCheckBoxMsg.Size = new Size(171, 18);
            labelCheckBoxMsg.Font = new Font("맑은 고딕", (float)(12 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            labelCheckBoxMsg.ForeColor = Color.FromArgb(153, 153, 153);
            labelCheckBoxMsg.Text = Resources.label_checkbox_msg;
            labelCheckBoxMsg.TextAlign = ContentAlignment.MiddleCenter;

            this.Controls.Add(labelCheckBoxMsg);

            btnCancel = new SolrivioLabel();
            // Cancel sits at the right end of the lower row, beside the checkbox message.
            btnCancel.Location = new Point(445, 162);
            btnCancel.Size = new Size(110, 34);
            btnCancel.setImage(Resources.set_nor_btn, Resources.set_over_btn, Resources.set_sel_btn, Resources.set_sel_btn);
            btnCancel.Text = Resources.label_cancel;
            btnCancel.Font = new Font("맑은 고딕", (float)(16 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            btnCancel.TextAlign = ContentAlignment.MiddleCenter;
            btnCancel.ForeColor = Color.White;
            // ID_CLOSE marks Cancel, and labelBtnClick leaves the bean at its defaults for it.
            btnCancel.ID = CommCtrl.Id.ID_CLOSE;
            btnCancel.EventHandler += labelBtnClick;
            btnCancel.Focus();

            this.Controls.Add(btnCancel);
        }

        /// <summary>
        /// Scans the controls for one whose type equals the sender's TYPE and whose ID matches,
        /// then builds the result from that control's ID.
        /// </summary>
        private void labelBtnClick(object sender, CommCtrlArgs args)
        {
            SolrivioLabel label = (SolrivioLabel)sender;

            foreach (Control ctrl in this.Controls)
            {
                if (ctrl.GetType().Equals(label.TYPE))
                {
                    SolrivioLabel solrivioLabel = (SolrivioLabel)ctrl;

                    if (solrivioLabel.ID.Equals(label.ID))
                    {
                        CopyTypeBean bean = new CopyTypeBean();

                        // For the three choices, CheckBox copies the checkbox state and CopyType
                        // is set to 1 for replace, 2 for don't copy and 3 for rename.
                        if (!CommCtrl.Id.ID_CLOSE.Equals(solrivioLabel.ID))
                        {
                            if (checkBox.getSelected(CommCtrl.Id.ID_COPY_CHECK_BOX_BTN))
                            {
                                bean.CheckBox = true;
                            }
                            else
                            {
                                bean.CheckBox = false;
                            }

                            if (CommCtrl.Id.ID_COPY_AND_REPLACE.Equals(solrivioLabel.ID))
                            {
                                bean.CopyType = 1;
                            }
                            else if (CommCtrl.Id.ID_DONT_COPY.Equals(solrivioLabel.ID))
                            {
                                bean.CopyType = 2;
                            }
                            else if (CommCtrl.Id.ID_COPY_RENAME.Equals(solrivioLabel.ID))
                            {
                                bean.CopyType = 3;
                            }
                        }

                        // Runs for Cancel as well, handing over a bean with no choice filled in.
                        MaskedDialog.CloseCopyDialog(bean);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same type-and-ID scan as labelBtnClick, then marks the checkbox in the helper
        /// only when the clicked picture box carries ID_COPY_CHECK_BOX_BTN.
        /// </summary>
        private void radio_Btn_Click(object sender, CommCtrlArgs args)
        {
            SolrivioPictureBox picBox = (SolrivioPictureBox)sender;

            foreach (Control ctrl in this.Controls)
            {
                if (ctrl.GetType().Equals(picBox.TYPE))
                {
                    SolrivioPictureBox checkBox = (SolrivioPictureBox)ctrl;

                    if (checkBox.ID.Equals(picBox.ID))
                    {
                        if (checkBox.ID.Equals(CommCtrl.Id.ID_COPY_CHECK_BOX_BTN))
                        {
                            this.checkBox.selected(checkBox.ID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports Cancel through the warning dialog's close call, not the copy dialog's.
        /// </summary>
        private void closeDialog(object sender, CommCtrlArgs args)
        {
            DialogResult result = DialogResult.Cancel;
            MaskedDialog.CloseWarningDialog(result);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the container that Dispose releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
