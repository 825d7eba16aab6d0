/*
 * Shows a profile settings panel where the user picks a device name and a thumbnail picture,
 * loading the current values from a Preference and writing them back on OK. The constructor builds
 * every control in code and checks the stored thumbnail path, falling back to the
 * DEFAULT_THUMBNAIL marker when the file is gone. The PictureBox Tag carries the chosen path or
 * that marker from the constructor through openFileDialog and MenuClick to savePreference, which
 * persists it. Button clicks go through labelBtnClick by ID: clear resets the name, back calls
 * MaskedDialog.PreViewDialog, and OK saves and closes the dialog.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZallaRia.bean;
using ZallaRia.common;
using ZallaRia.controls;
using ZallaRia.Properties;

namespace ZallaRia.popup
{
    public class WelcomePopup : UserControl
    {

        private Form parent;
        private Panel panelTop;
        private Panel panelMyThumb;
        private Panel panelName;
        private PictureBox picMyThumb;
        private Label labelSetting;
        private Label labelWelcome;
        private Label labelDeviceName;
        private ZallaRia.controls.SolrivioLabel btnNameClear;
        private TextBox tbName;
        private controls.SolrivioLabel btnOk;
        private controls.SolrivioLabel btnBack;
        private System.ComponentModel.IContainer components;

        public WelcomePopup(Form parent)
        {
            InitializeComponent();

            this.parent = parent;
            // Read once here for the stored name and thumbnail path; later saves create fresh
            // Preference objects.
            Preference bean = new Preference();

            // The panel is 260 pixels high, which fits the buttons placed at y 206 with a height
            // of 34.
            Size = new Size(LayoutAxis.SETTING_WINDOW_X, 260);
            BackColor = Color.FromArgb(LayoutAxis.COLOR_SETTING_RED, LayoutAxis.COLOR_SETTING_GREEN, LayoutAxis.COLOR_SETTING_BLUE);
            Focus();

            panelTop = new Panel();
            panelTop.Location = new Point(0, 0);
            panelTop.BackColor = Color.Black;
            panelTop.Size = new Size(LayoutAxis.SETTING_WINDOW_X, LayoutAxis.PANEL_SETTING_TOP_LOCATION_Y);
            Controls.Add(panelTop);

            labelSetting = new Label();
            labelSetting.Location = new Point(0, 0);
            labelSetting.Size = new Size(LayoutAxis.SETTING_WINDOW_X, LayoutAxis.PANEL_SETTING_TOP_LOCATION_Y);
            labelSetting.Font = new Font("맑은 고딕", (float)(12 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            labelSetting.ForeColor = Color.FromArgb(0x99, 0x99, 0x99);
            labelSetting.Text = Resources.label_welcome_title;
            labelSetting.TextAlign = ContentAlignment.MiddleCenter;
            panelTop.Controls.Add(labelSetting);

            panelMyThumb = new Panel();
            panelMyThumb.Location = new Point(LayoutAxis.PIC_SETTING_THUMB_LOCATION_X, LayoutAxis.PIC_SETTING_THUMB_LOCATION_Y);
            panelMyThumb.Size = new Size(LayoutAxis.PIC_SETTING_THUMB_WIDTH, LayoutAxis.PIC_SETTING_THUMB_HEIGHT);
            panelMyThumb.BackgroundImage = Resources.profile_dim_frame;
            Controls.Add(panelMyThumb);

            picMyThumb = new PictureBox();
            picMyThumb.Location = new Point(8, 8);
            picMyThumb.Size = new Size(64, 64);
            picMyThumb.BackColor = Color.Transparent;
            // DEFAULT_THUMBNAIL is a marker value, not a file path. It means no picture is set,
            // and it leaves picMyThumb empty over the frame background.
            string thumbpath = bean.Thumbpath;
            if (!thumbpath.Equals("DEFAULT_THUMBNAIL"))
            {
                FileInfo existsImg = new FileInfo(thumbpath);

                if (existsImg.Exists)
                {
                    // When the stored file exists, the picture comes from Utils.getMyThumb at
                    // 64x64 rather than being loaded from thumbpath here.
                    picMyThumb.Image = Utils.getMyThumb(new Size(64, 64));
                }
                else
                {
                    // A stored path whose file no longer exists is reset to the marker both in the
                    // preference and locally, so the Tag and the context menu treat the thumbnail
                    // as unset.
                    bean.update(2, "DEFAULT_THUMBNAIL");
                    thumbpath = "DEFAULT_THUMBNAIL";
                }
            }
            // The Tag is the one record of the current choice: the context menu reads it to offer
            // Add or Update and Delete, and savePreference writes it as the thumbnail path.
            picMyThumb.Tag = thumbpath;
            // MouseDown is used instead of Click, so both the left and right buttons reach
            // myThumb_Btn_Click.
            picMyThumb.MouseDown += new MouseEventHandler(myThumb_Btn_Click);
            panelMyThumb.Controls.Add(picMyThumb);

            labelDeviceName = new Label();
            labelDeviceName.Location = new Point(116, 89);
            labelDeviceName.Size = new Size(149, 21);
            labelDeviceName.Font = new Font("맑은 고딕", (float)(16 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            labelDeviceName.ForeColor = Color.White;
            labelDeviceName.TextAlign = ContentAlignment.MiddleLeft;
            labelDeviceName.Text = Resources.label_device_name;
            Controls.Add(labelDeviceName);

            panelName = new Panel();
            panelName.BackgroundImage = Resources.name_input_nor;
            panelName.Location = new Point(114, 111);
            panelName.Size = new Size(151, 32);
            Controls.Add(panelName);

            tbName = new TextBox();
            tbName.Font = new Font("맑은 고딕", (float)(11 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            tbName.Location = new Point(8, 4);
            tbName.Size = new Size(135, 12);
            tbName.Text = bean.Name;
            tbName.Margin = new Padding(0);
            tbName.ForeColor = Color.Black;
            // Names are limited to 16 characters, and savePreference rejects an empty one.
            tbName.MaxLength = 16;
            panelName.Controls.Add(tbName);

            btnNameClear = new ZallaRia.controls.SolrivioLabel();
            btnNameClear.Location = new Point(264, 111);
            btnNameClear.Size = new Size(42, 32);
            btnNameClear.setImage(Resources.input_nor_btn, Resources.input_over_btn, Resources.input_sel_btn, Resources.input_sel_btn);
            btnNameClear.Text = Resources.label_clear;
            btnNameClear.TextAlign = ContentAlignment.MiddleCenter;
            btnNameClear.ForeColor = Color.White;
            btnNameClear.Font = new Font("맑은 고딕", (float)(12 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            btnNameClear.ID = CommCtrl.Id.ID_SETTING_NAME_CLEAR_BTN;
            btnNameClear.EventHandler += new SolrivioLabel.LabelEventHandler(labelBtnClick);
            Controls.Add(btnNameClear);

            labelWelcome = new Label();
            labelWelcome.Location = new Point(0, 154);
            labelWelcome.Size = new Size(LayoutAxis.SETTING_WINDOW_X, 25);
            labelWelcome.Font = new Font("맑은 고딕", (float)(12 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            labelWelcome.ForeColor = Color.FromArgb(0x99, 0x99, 0x99);
            labelWelcome.TextAlign = ContentAlignment.MiddleCenter;
            labelWelcome.Text = Resources.label_welcome;
            Controls.Add(labelWelcome);

            btnBack = new controls.SolrivioLabel();
            btnBack.Location = new Point(49, 206);
            btnBack.Size = new Size(110, 34);
            btnBack.setImage(Resources.set_nor_btn, Resources.set_over_btn, Resources.set_sel_btn, Resources.set_sel_btn);
            btnBack.Text = Resources.label_back;
            btnBack.Font = new Font("맑은 고딕", (float)(16 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            btnBack.TextAlign = ContentAlignment.MiddleCenter;
            btnBack.ForeColor = Color.White;
            btnBack.ID = CommCtrl.Id.ID_PREVIEW;
            btnBack.EventHandler += new controls.SolrivioLabel.LabelEventHandler(labelBtnClick);
            btnBack.Focus();
            Controls.Add(btnBack);

            btnOk = new controls.SolrivioLabel();
            btnOk.Location = new Point(175, 206);
            btnOk.Size = new Size(110, 34);
            btnOk.setImage(Resources.set_nor_btn, Resources.set_over_btn, Resources.set_sel_btn, Resources.set_sel_btn);
            btnOk.Text = Resources.label_ok;
            btnOk.Font = new Font("맑은 고딕", (float)(16 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            btnOk.TextAlign = ContentAlignment.MiddleCenter;
            btnOk.ForeColor = Color.White;
            btnOk.ID = CommCtrl.Id.ID_SETTING_OK_BTN;
            btnOk.EventHandler += new controls.SolrivioLabel.LabelEventHandler(labelBtnClick);
            Controls.Add(btnOk);
        }


        public void myThumb_Btn_Click(object sender, MouseEventArgs e)
        {
            // Any exception raised while opening the picker or the menu is caught and dropped
            // here, so a failure leaves the popup as it was.
            try
            {
                // The left button opens the file picker directly. The right button shows a context
                // menu at the pointer, and its items depend on whether a picture is set.
                if (e.Button == MouseButtons.Left)
                {
                    openFileDialog();
                }
                else if (e.Button == MouseButtons.Right)
                {
                    EventHandler handler = new EventHandler(MenuClick);
                    ContextMenu cmenu = new ContextMenu();

                    // Tag holds a string, so Equals compares text: the marker gives only Add, and
                    // any real path gives Update and Delete. All items share MenuClick, which
                    // tells them apart by their text.
                    if (picMyThumb.Tag.Equals("DEFAULT_THUMBNAIL"))
                    {
                        cmenu.MenuItems.Add(new MenuItem("Add", handler));
                    }
                    else
                    {
                        cmenu.MenuItems.Add(new MenuItem("Update", handler));
                        cmenu.MenuItems.Add(new MenuItem("Delete", handler));
                    }
                    cmenu.Show(picMyThumb, new Point(e.X, e.Y));
                }
            }
            catch (Exception)
            {

            }
        }

        private void labelBtnClick(object sender, controls.CommCtrlArgs args)
        {
            controls.SolrivioLabel labelBtn = (controls.SolrivioLabel)sender;

            foreach (Control ctl in Controls)
            {
                // Finds the direct child control of the sender's TYPE that carries the same ID and
                // runs the action for that ID; IDs other than the three listed do nothing.
                if (ctl.GetType().Equals(labelBtn.TYPE))
                {
                    controls.SolrivioLabel tmpBtn = (controls.SolrivioLabel)ctl;
                    if (tmpBtn.ID.Equals(labelBtn.ID))
                    {
                        if (tmpBtn.ID.Equals(CommCtrl.Id.ID_SETTING_NAME_CLEAR_BTN))
                        {
                            // Clearing puts back the default name PC instead of leaving the box
                            // empty, so this button never makes the name blank.
                            tbName.Clear();
                            tbName.Text = "PC";
                        }
                        else if (tmpBtn.ID.Equals(CommCtrl.Id.ID_SETTING_OK_BTN))
                        {
                            // Saving can fail the empty-name check, and in that case the dialog
                            // stays open.
                            savePreference();
                        }
                        else if (tmpBtn.ID.Equals(CommCtrl.Id.ID_PREVIEW))
                        {
                            MaskedDialog.PreViewDialog();
                        }
                    }
                }
            }
        }

        private void openFileDialog()
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            // The initial folder is the process's current directory, and RestoreDirectory puts
            // that directory back after the dialog closes.
            openFileDialog1.InitialDirectory = ".";
            // Offers five filters with one extension each, so the user picks a single image type
            // at a time in the dialog.
            openFileDialog1.Filter = "jpg 파일 (*.jpg)|*.jpg|jpeg 파일 (*.jpeg)|*.jpeg|gif 파일 (*.gif)|*.gif|bmp 파일 (*.bmp)|*.bmp|png 파일 (*.png)|*.png";
            openFileDialog1.RestoreDirectory = true;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // Tag is set to the new path before loading, so previous is needed to undo it on
                // failure. A picked file is only held in Tag; nothing is saved until OK.
                object previous = picMyThumb.Tag;
                picMyThumb.Tag = openFileDialog1.FileName;

                try
                {
                    // Tries Utils.getThumbnail first and falls back to Image.FromFile on any
                    // exception. Either way the result is fitted to 64x64 using
                    // COLOR_THUMB_BACKGROUND. If both fail, the shown picture and Tag stay unchanged.
                    Image tmp = Utils.getThumbnail(openFileDialog1.FileName);
                    picMyThumb.Image = (Image)Utils.resizeImage(tmp, new Size(64, 64), Const.COLOR_THUMB_BACKGROUND);
                }
                catch (Exception)
                {
                    try
                    {
                        // Image.FromFile keeps the file open until the image is disposed, so the
                        // using block releases it once resizeImage has returned.
                        using (Image tmp = Image.FromFile(openFileDialog1.FileName))
                        {
                            picMyThumb.Image = (Image)Utils.resizeImage(tmp, new Size(64, 64), Const.COLOR_THUMB_BACKGROUND);
                        }
                    }
                    catch (Exception)
                    {
                        picMyThumb.Tag = previous;
                    }
                }
            }
        }

        private void MenuClick(object obj, EventArgs ea)
        {

            MenuItem mi = (MenuItem)obj;
            string miText = mi.Text;
            // Any item other than Add or Update is treated as Delete.
            if (miText == "Add" || miText == "Update")
            {
                openFileDialog();
            }
            else
            {
                // Deleting clears the picture and sets the marker. Unlike picking a file, it
                // writes the marker to the stored preference at once, before OK is pressed.
                picMyThumb.Image = null;
                picMyThumb.Tag = "DEFAULT_THUMBNAIL";
                Preference pref = new Preference();
                pref.Name = tbName.Text;
                pref.update(2, "DEFAULT_THUMBNAIL");
            }
        }

        public void savePreference()
        {
            // An empty name shows a notice, refills the box with PC and leaves the dialog open, so
            // the user must press OK again to save.
            if (tbName.Text.Length < 1)
            {
                MessageBoxEx.Show(this, Resources.warning_short_name, Resources.label_notice);
                tbName.Text = "PC";
            }
            else
            {
                // The name and thumbnail path are written in one update call. The Tag holds either
                // a chosen file path or the marker, and the cast expects a string.
                Preference pref = new Preference();
                pref.Name = tbName.Text;
                pref.Thumbpath = (string)picMyThumb.Tag;
                pref.update();

                DialogResult ret = DialogResult.OK;
                // Closes through MaskedDialog with OK only after the preference has been written.
                MaskedDialog.CloseDialog(ret);
            }
        }

        private void closeDialog(object sender, controls.CommCtrlArgs args)
        {
            DialogResult ret = DialogResult.Cancel;
            MaskedDialog.CloseDialog(ret);
        }
             
        /// <summary>
        /// 사용하는 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container; the child controls in Controls are disposed by
            // base.Dispose.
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
