/*
 * Builds a fixed-layout settings panel that loads its starting values from a Preference instance
 * and lets the user edit a device name, a digit-only password, a profile thumbnail, a home folder
 * with its download folder, and stream and share toggles for each media category. The constructor
 * creates every child control at absolute pixel positions and wires clicks to a few shared
 * handlers. Those handlers find the sending control again among this control's direct children by
 * comparing its type and ID, then branch on the ID. The thumbnail's current file path is kept in
 * picMyThumb.Tag, where the string "DEFAULT_THUMBNAIL" means no custom image. OK runs
 * savePreference, which writes a new Preference and closes MaskedDialog with DialogResult.OK only
 * when every check passes; Close and Cancel close it with DialogResult.Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZallaRia.bean;
using ZallaRia.common;
using ZallaRia.controls;

namespace ZallaRia.popup
{
    /// <summary>
    /// UserControl that holds the whole settings form. It has no layout manager: each child gets a
    /// hard-coded Location and Size, so moving one control means checking the neighbours that share
    /// its row or column.
    /// </summary>
    public class SettingPopup : UserControl
    {
        /// <summary>
        /// Callback shape that takes the CommCtrl.Id of a control; the public handler field below
        /// starts as null.
        /// </summary>
        public delegate void settingPanelEventHandler(CommCtrl.Id controlID);
        public settingPanelEventHandler handler = null;

        /// <summary>
        /// Black title bar that spans the full width of the control; it hosts labelSetting, which
        /// in turn hosts btnClose.
        /// </summary>
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.Panel panelMyThumb;
        private System.Windows.Forms.PictureBox picMyThumb;
        private System.Windows.Forms.Label labelSetting;
        /// <summary>
        /// Close button placed inside labelSetting and wired to closeDialog, so it ends the dialog
        /// the same way Cancel does.
        /// </summary>
        private CommonButton btnClose;
        private System.Windows.Forms.Label labelDeviceName;
        private System.Windows.Forms.Panel panelName;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.Panel panelPwd;
        private System.Windows.Forms.TextBox tbPwd;
        private System.Windows.Forms.Label labelHomeFolder;
        private System.Windows.Forms.Label labelDownloadFolder;
        private System.Windows.Forms.Label labelPermission;
        private System.Windows.Forms.Label labelStream;
        private System.Windows.Forms.Label labelShare;
        private System.Windows.Forms.Label labelPicture;
        private System.Windows.Forms.Label labelMusic;
        private System.Windows.Forms.Label labelVideo;
        private System.Windows.Forms.Label labelDocument;
        private System.Windows.Forms.Label labelArchive;
        /// <summary>
        /// A Label rather than a TextBox, so the user cannot type a home path; it changes only
        /// through the folder dialog behind btnEdit or when savePreference restores the stored
        /// value.
        /// </summary>
        private System.Windows.Forms.Label labelHomeFolderPath;
        /// <summary>
        /// Also a Label, so it is read-only to the user; labelBtnClick and savePreference set its
        /// Text.
        /// </summary>
        private System.Windows.Forms.Label labelDownloadFolderPath;
        /// <summary>
        /// The six panelLine fields are 1-pixel-high, 290-pixel-wide panels used purely as
        /// horizontal separators between sections and category rows.
        /// </summary>
        private System.Windows.Forms.Panel panelLine1;
        private System.Windows.Forms.Panel panelLine2;
        private System.Windows.Forms.Panel panelLine3;
        private System.Windows.Forms.Panel panelLine4;
        private System.Windows.Forms.Panel panelLine5;
        private System.Windows.Forms.Panel panelLine6;
        /// <summary>
        /// SolrivioLabel instances act as clickable buttons here; labelBtnClick tells them apart
        /// only by the ID each one is given in the constructor.
        /// </summary>
        private SolrivioLabel btnOk;
        private SolrivioLabel btnCancel;
        private SolrivioLabel btnEdit;
        private SolrivioLabel btnNameClear;
        private SolrivioLabel btnPwdClear;
        private SolrivioLabel btnEditDownloadPath;

        /// <summary>
        /// One radio group object per category. The picture, music and video groups each receive
        /// two boxes in the constructor (stream and share), while the document and archive groups
        /// receive only a share box; savePreference later queries each group by box ID.
        /// </summary>
        private SolrivioRadioBtn radioPicture = new SolrivioRadioBtn();
        private SolrivioRadioBtn sharePicture = new SolrivioRadioBtn();
        private SolrivioRadioBtn radioMusic = new SolrivioRadioBtn();
        private SolrivioRadioBtn shareMusic = new SolrivioRadioBtn();
        private SolrivioRadioBtn radioVideo = new SolrivioRadioBtn();
        private SolrivioRadioBtn shareVideo = new SolrivioRadioBtn();
        private SolrivioRadioBtn radioDocument = new SolrivioRadioBtn();
        private SolrivioRadioBtn radioArchive = new SolrivioRadioBtn();

        private CommonButton btnPicRadio1;
        private CommonButton btnPicRadio2;
        private CommonButton btnMusicRadio1;
        private CommonButton btnMusicRadio2;
        private CommonButton btnVideoRadio1;
        private CommonButton btnVideoRadio2;
        private CommonButton btnDocRadio;
        private CommonButton btnArchiveRadio;

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is released only on an explicit Dispose call (disposing is true), not
            // during finalization; base.Dispose then disposes the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.SuspendLayout();
			// 
			// SettingPopup
			// 
			this.AutoScaleMode = AutoScaleMode.None;
			this.Name = "SettingPopup";

			this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Everything is built in code after InitializeComponent, section by section from top to
        /// bottom. The starting value of each field and toggle comes from one Preference read, and
        /// the radio groups are filled last so that their boxes are added after all labels and
        /// lines.
        /// </summary>
        public SettingPopup()
        {
            InitializeComponent();

            // This single instance supplies every initial value shown; savePreference creates its
            // own fresh instances instead of reusing this one.
            Preference pref = new Preference();

            // Window size and background colour come from LayoutAxis constants; panelTop and
            // labelSetting reuse SETTING_WINDOW_X so the title bar always spans the full width.
            this.Size = new Size(LayoutAxis.SETTING_WINDOW_X, LayoutAxis.SETTING_WINDOW_Y);
            this.BackColor = Color.FromArgb(LayoutAxis.COLOR_SETTING_RED, LayoutAxis.COLOR_SETTING_GREEN, LayoutAxis.COLOR_SETTING_BLUE);
            this.Focus();

            // ==============================================================================================
            // panel Top
            // ==============================================================================================
            panelTop = new Panel();
            panelTop.Location = new Point(0, 0);
            panelTop.BackColor = Color.Black;
            // The bar's height is the same constant that labelSetting uses below, so the label
            // fills the bar exactly.
            panelTop.Size = new Size(LayoutAxis.SETTING_WINDOW_X, LayoutAxis.PANEL_SETTING_TOP_LOCATION_Y);
            this.Controls.Add(panelTop);

            labelSetting = new Label();
            labelSetting.Location = new Point(0, 0);
            labelSetting.Size = new Size(LayoutAxis.SETTING_WINDOW_X, LayoutAxis.PANEL_SETTING_TOP_LOCATION_Y);
            // Font sizes in this file are given in pixels (GraphicsUnit.Pixel) and multiplied by
            // Const.DPI_WEIGHT; for example, a weight of 1.25 turns this 12 into 15 pixels. The
            // same pattern repeats for every font below.
            labelSetting.Font = new Font("맑은 고딕", (float)(12 * Const.DPI_WEIGHT), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            labelSetting.ForeColor = Color.FromArgb(153, 153, 153);

            labelSetting.Text = Properties.Resources.label_setting;
            labelSetting.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            panelTop.Controls.Add(labelSetting);

            // close button
            btnClose = new CommonButton();
            // Coordinates are relative to labelSetting, because the button is added to the label's
            // Controls rather than to the form.
            btnClose.Location = new System.Drawing.Point(316, 3);
            btnClose.Size = new System.Drawing.Size(19, 16);
            // setImage takes four images; the third and fourth are the same resource here, as they
            // are for every button in this file.
            btnClose.setImage(Properties.Resources.close_nor, Properties.Resources.close_over, Properties.Resources.close_sel, Properties.Resources.close_sel);
            btnClose.BtnHandler += new CommonButton.BtnEventHandler(closeDialog);
            // It goes on the label rather than on panelTop: the label covers the whole bar and was
            // added first, and a later-added sibling goes behind earlier ones in WinForms z-order,
            // so the button would be hidden.
            labelSetting.Controls.Add(btnClose);

            // ==============================================================================================
            // picture thumb button
            // ==============================================================================================

            panelMyThumb = new Panel();
            // Frame panel for the profile picture; its background image is drawn around the 64×64
            // picture box placed at (8, 8) inside it.
            panelMyThumb.Location = new Point(LayoutAxis.PIC_SETTING_THUMB_LOCATION_X, LayoutAxis.PIC_SETTING_THUMB_LOCATION_Y);
            panelMyThumb.Size = new Size(LayoutAxis.PIC_SETTING_THUMB_WIDTH, LayoutAxis.PIC_SETTING_THUMB_HEIGHT);
            panelMyThumb.BackgroundImage = Properties.Resources.profile_dim_frame;
            this.Controls.Add(panelMyThumb);

            picMyThumb = new PictureBox();
            picMyThumb.Location = new Point(8, 8);
            picMyThumb.Size = new System.Drawing.Size(64, 64);
            picMyThumb.BackColor = Color.Transparent;

            // "DEFAULT_THUMBNAIL" is a sentinel meaning no custom thumbnail. Any other value is
            // treated as a file path.
            string path = pref.Thumbpath;
            // Only a non-sentinel path is checked on disk; with the sentinel, picMyThumb keeps no
            // Image.
            if (!path.Equals("DEFAULT_THUMBNAIL"))
            {
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(path);
                if (fileInfo.Exists)
                {
                    // The image is loaded through Utils.getMyThumb with only the target size; the
                    // path variable is not passed to it.
                    picMyThumb.Image = Utils.getMyThumb(new Size(64, 64));
                }
                else
                {
                    // A stored path whose file no longer exists is reset in storage straight away,
                    // before the user presses OK. Setting the local path to the sentinel makes the
                    // Tag below match, so the right-click menu will offer Add rather than Update
                    // and Delete.
                    pref.update(2, "DEFAULT_THUMBNAIL");
                    path = "DEFAULT_THUMBNAIL";
                }
            }
            // Tag carries the current thumbnail path for myThumb_Btn_Click, which reads it to
            // choose menu items, and for savePreference, which stores it as Thumbpath.
            picMyThumb.Tag = path;
            // MouseDown is used instead of Click so that both left and right buttons reach
            // myThumb_Btn_Click, which branches on e.Button.
            picMyThumb.MouseDown += new System.Windows.Forms.MouseEventHandler(this.myThumb_Btn_Click);
            panelMyThumb.Controls.Add(picMyThumb);

            // ==============================================================================================
            // device name
            // ==============================================================================================
            // device name label
            labelDeviceName = new Label();
            // The name row (label at y 40, field at y 61) and the password row (y 103 and y 124)
            // are 63 pixels apart, and both share x 114 to the right of the thumbnail frame.
            labelDeviceName.Location = new Point(114, 40);
            labelDeviceName.Size = new Size(149, 21);
            labelDeviceName.Font = new Font("맑은 고딕", (float)(16 * Const.DPI_WEIGHT), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            labelDeviceName.ForeColor = Color.White;
            labelDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            labelDeviceName.Text = Properties.Resources.label_device_name;
            this.Controls.Add(labelDeviceName);

            // device name text box
            panelName = new System.Windows.Forms.Panel();
            // The panel's background image draws the input box, and the borderless-looking TextBox
            // sits inside it at (8, 4).
            panelName.BackgroundImage = global::ZallaRia.Properties.Resources.name_input_nor;
            panelName.Location = new System.Drawing.Point(114, 61);
            panelName.Size = new System.Drawing.Size(151, 32);
            this.Controls.Add(panelName);

            tbName = new TextBox();
            tbName.Font = new Font("맑은 고딕", (float)(11 * Const.DPI_WEIGHT), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            tbName.Location = new Point(8, 4);
            tbName.Size = new Size(135, 12);
            // Initial name comes from the stored preference; savePreference later copies
            // tbName.Text back unchanged.
            tbName.Text = pref.Name;
            tbName.Margin = new Padding(0);
            tbName.ForeColor = Color.Black;
            // Typing stops at 16 characters; savePreference separately requires at least one
            // character.
            tbName.MaxLength = 16;
            tbName.KeyDown += new KeyEventHandler(this.tbNameKeyEventHandler);
            panelName.Controls.Add(tbName);

            btnNameClear = new SolrivioLabel();
            // x 264 places the button at the right edge of panelName, which spans 114 + 151 = 265;
            // the same x is used for the password clear button and btnEdit.
            btnNameClear.Location = new System.Drawing.Point(264, 61);
            btnNameClear.Size = new System.Drawing.Size(42, 32);
            btnNameClear.setImage(Properties.Resources.input_nor_btn, Properties.Resources.input_over_btn, Properties.Resources.input_sel_btn, Properties.Resources.input_sel_btn);
            btnNameClear.Text = Properties.Resources.label_clear;
            btnNameClear.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            btnNameClear.ForeColor = Color.White;
            btnNameClear.Font = new Font("맑은 고딕", (float)(12 * Const.DPI_WEIGHT), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            // This ID selects the name-reset branch in labelBtnClick.
            btnNameClear.ID = CommCtrl.Id.ID_SETTING_NAME_CLEAR_BTN;
            btnNameClear.EventHandler += new SolrivioLabel.LabelEventHandler(this.labelBtnClick);
            this.Controls.Add(btnNameClear);

            // ==============================================================================================
            // password
            // ==============================================================================================
            // password label
            labelPassword = new Label();
            labelPassword.Location = new Point(114, 103);
            labelPassword.Size = new Size(149, 21);
            labelPassword.Font = new Font("맑은 고딕", (float)(16 * Const.DPI_WEIGHT), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            labelPassword.ForeColor = Color.White;
            labelPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            labelPassword.Text = Properties.Resources.label_password;
            this.Controls.Add(labelPassword);

            // password text box
            panelPwd = new System.Windows.Forms.Panel();
            panelPwd.BackgroundImage = global::ZallaRia.Properties.Resources.name_input_nor;
            panelPwd.Location = new System.Drawing.Point(114, 124);
            panelPwd.Size = new System.Drawing.Size(151, 32);
            this.Controls.Add(panelPwd);

            tbPwd = new TextBox();
            tbPwd.Location = new Point(8, 4);
            tbPwd.Size = new Size(135, 12);
            // Initial password comes from the stored preference; the KeyPress filter below does
            // not check this starting text.
            tbPwd.Text = pref.Password;
            tbPwd.Font = new Font("맑은 고딕", (float)(12 * Const.DPI_WEIGHT), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            tbPwd.Margin = new Padding(0);
            tbPwd.ForeColor = Color.Black;
            // Together with pwdKeyPressEventHandler and the length check in savePreference, a
            // password can be saved only with 4 to 8 characters: "123" is rejected, while "1234"
            // and "12345678" are accepted.
            tbPwd.MaxLength = 8;
            // KeyPress sees typed characters, so the handler can discard anything that is not a
            // digit or Backspace before it reaches the box.
            tbPwd.KeyPress += new KeyPressEventHandler(this.pwdKeyPressEventHandler);
            panelPwd.Controls.Add(tbPwd);

            btnPwdClear = new SolrivioLabel();
            btnPwdClear.Location = new System.Drawing.Point(264, 124);
            btnPwdClear.Size = new System.Drawing.Size(42, 32);
            btnPwdClear.setImage(Properties.Resources.input_nor_btn, Properties.Resources.input_over_btn, Properties.Resources.input_sel_btn, Properties.Resources.input_sel_btn);
            btnPwdClear.Text = Properties.Resources.label_clear;
            btnPwdClear.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            btnPwdClear.ForeColor = Color.White;
            btnPwdClear.Font = new Font("맑은 고딕", (float)(12 * Const.DPI_WEIGHT), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            btnPwdClear.ID = CommCtrl.Id.ID_SETTING_PWD_CLEAR_BTN;
            btnPwdClear.EventHandler += new SolrivioLabel.LabelEventHandler(this.labelBtnClick);
            this.Controls.Add(btnPwdClear);


            // ==============================================================================================
            // panelLine1
            // ==============================================================================================
            panelLine1 = new System.Windows.Forms.Panel();
            // First separator, 10 pixels below the bottom of the password row (124 + 32 = 156).
            panelLine1.Location = new System.Drawing.Point(22, 166);
            panelLine1.Size = new System.Drawing.Size(290, 1);
            panelLine1.BackColor = Color.FromArgb(70, 74, 76);
            this.Controls.Add(panelLine1);

            // ==============================================================================================
            // home folder
            // ==============================================================================================
            // Home Folder label
            labelHomeFolder = new Label();
            // AutoSize is turned off so the label keeps its fixed 150×21 box regardless of text
            // length.
            labelHomeFolder.AutoSize = false;
            labelHomeFolder.Location = new Point(23, 173);
            labelHomeFolder.Size = new Size(150, 21);
            labelHomeFolder.Font = new Font("맑은 고딕", (float)(16 * Const.DPI_WEIGHT), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            labelHomeFolder.ForeColor = System.Drawing.Color.White;
            labelHomeFolder.Text = Properties.Resources.label_home_folder;
            this.Controls.Add(labelHomeFolder);

            // Home Folder path
            labelHomeFolderPath = new System.Windows.Forms.Label();
            labelHomeFolderPath.AutoSize = false;
            // AutoEllipsis only shortens what is drawn; Text still holds the full path, so
            // savePreference's 239-character check measures the real path.
            labelHomeFolderPath.AutoEllipsis = true;
            labelHomeFolderPath.BackgroundImage = global::ZallaRia.Properties.Resources.folder_input_nor;
            labelHomeFolderPath.Location = new System.Drawing.Point(22, 199);
            labelHomeFolderPath.Size = new System.Drawing.Size(243, 32);
            // Initial home folder from the stored preference.
            labelHomeFolderPath.Text = pref.Rootpath;
            labelHomeFolderPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // The 5-pixel padding keeps the text inside the input-box artwork of the background
            // image.
            labelHomeFolderPath.Padding = new Padding(5);
            labelHomeFolderPath.Font = new Font("맑은 고딕", (float)(12 * Const.DPI_WEIGHT), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.Controls.Add(labelHomeFolderPath);

            // btnEdit
            btnEdit = new SolrivioLabel();
            // btnEdit sits on the same row as labelHomeFolderPath (y 199); its ID leads
            // labelBtnClick to the folder picker.
            btnEdit.Location = new System.Drawing.Point(264, 199);
            btnEdit.Size = new System.Drawing.Size(42, 32);
            btnEdit.setImage(Properties.Resources.input_nor_btn, Properties.Resources.input_over_btn, Properties.Resources.input_sel_btn, Properties.Resources.input_sel_btn);
            btnEdit.Text = Properties.Resources.label_edit;
            btnEdit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            btnEdit.ForeColor = Color.White;
            btnEdit.Font = new Font("맑은 고딕", (float)(12 * Const.DPI_WEIGHT), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            btnEdit.ID = CommCtrl.Id.ID_SETTING_EDIT_BTN;
            btnEdit.EventHandler += new SolrivioLabel.LabelEventHandler(this.labelBtnClick);
            this.Controls.Add(btnEdit);

            // ==============================================================================================
            // download folder
            // ==============================================================================================
            // label
            labelDownloadFolder = new Label();
            labelDownloadFolder.Location = new Point(23, 239);
            labelDownloadFolder.Size = new Size(284, 21);
            labelDownloadFolder.Font = new Font("맑은 고딕", (float)(16 * Const.DPI_WEIGHT), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            labelDownloadFolder.ForeColor = Color.White;
            labelDownloadFolder.Text = Properties.Resources.label_download_folder;
            this.Controls.Add(labelDownloadFolder);

            // downlaod path
            labelDownloadFolderPath = new System.Windows.Forms.Label();
            labelDownloadFolderPath.AutoEllipsis = true;
            labelDownloadFolderPath.BackgroundImage = global::ZallaRia.Properties.Resources.folder_input_nor;
            labelDownloadFolderPath.Location = new System.Drawing.Point(22, 265);
            labelDownloadFolderPath.Size = new System.Drawing.Size(243, 32);
            // Initial download folder from the stored preference; picking a new home folder
            // overwrites this text with that folder plus "Download".
            labelDownloadFolderPath.Text = pref.Downpath;
            labelDownloadFolderPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            labelDownloadFolderPath.Padding = new Padding(5);
            labelDownloadFolderPath.Font = new Font("맑은 고딕", (float)(12 * Const.DPI_WEIGHT), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.Controls.Add(labelDownloadFolderPath);

            // ==============================================================================================
            // panelLine2
            // ==============================================================================================
            panelLine2 = new System.Windows.Forms.Panel();
            panelLine2.Location = new System.Drawing.Point(22, 308);
            panelLine2.Size = new System.Drawing.Size(290, 1);
            panelLine2.BackColor = Color.FromArgb(70, 74, 76);
            this.Controls.Add(panelLine2);

            // ==============================================================================================
            // permission
            // ==============================================================================================
            labelPermission = new Label();
            labelPermission.Location = new Point(23, 316);
            labelPermission.Size = new Size(150, 21);
            labelPermission.Font = new Font("맑은 고딕", (float)(16 * Const.DPI_WEIGHT), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            labelPermission.ForeColor = Color.White;
            labelPermission.Text = Properties.Resources.label_permission;
            this.Controls.Add(labelPermission);

            // ==============================================================================================
            // stream
            // ==============================================================================================
            labelStream = new Label();
            labelStream.BackColor = System.Drawing.Color.Transparent;
            // Stream and share column headings sit on one row at x 237 and x 286, above the first
            // category row.
            labelStream.Location = new System.Drawing.Point(237, 325);
            labelStream.Size = new System.Drawing.Size(52, 18);
            labelStream.Font = new Font("맑은 고딕", (float)(11 * Const.DPI_WEIGHT), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            labelStream.ForeColor = Color.FromArgb(153, 153, 153);
            labelStream.Text = Properties.Resources.label_stream;
            labelStream.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.Controls.Add(labelStream);

            // ==============================================================================================
            // share
            // ==============================================================================================
            labelShare = new Label();
            labelShare.BackColor = System.Drawing.Color.Transparent;
            labelShare.Location = new System.Drawing.Point(286, 325);
            labelShare.Size = new System.Drawing.Size(39, 18);
            labelShare.Font = new Font("맑은 고딕", (float)(11 * Const.DPI_WEIGHT), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            labelShare.ForeColor = Color.FromArgb(153, 153, 153);
            labelShare.Text = Properties.Resources.label_share;
            this.Controls.Add(labelShare);

            // ==============================================================================================
            // picutre category
            // ==============================================================================================
            labelPicture = new Label();
            // Category rows follow a fixed rhythm: labels at y 350, 386, 424, 462 and 500 with
            // separators at 377, 415, 453 and 491. Each separator is 9 pixels above the next
            // label, and from music onward the rows are 38 pixels apart.
            labelPicture.Location = new Point(23, 350);
            labelPicture.Size = new Size(150, 18);
            labelPicture.Font = new Font("맑은 고딕", (float)(14 * Const.DPI_WEIGHT), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            labelPicture.ForeColor = Color.FromArgb(LayoutAxis.COLOR_SETTING_EXTRA_RED, LayoutAxis.COLOR_SETTING_EXTRA_GREEN, LayoutAxis.COLOR_SETTING_EXTRA_BLUE);
            labelPicture.Text = Properties.Resources.label_category_image;
            this.Controls.Add(labelPicture);

            // ==============================================================================================
            // panelLine3
            // ==============================================================================================
            panelLine3 = new System.Windows.Forms.Panel();
            // Separator between the picture and music rows.
            panelLine3.Location = new System.Drawing.Point(22, 377);
            panelLine3.Size = new System.Drawing.Size(290, 1);
            panelLine3.BackColor = Color.FromArgb(70, 74, 76);
            this.Controls.Add(panelLine3);

            // ==============================================================================================
            // music category
            // ==============================================================================================
            labelMusic = new Label();
            // Category labels are transparent and top-left aligned so their text lines up with the
            // picture label above them.
            labelMusic.TextAlign = ContentAlignment.TopLeft;
            labelMusic.BackColor = Color.Transparent;
            labelMusic.Location = new Point(23, 386);
            labelMusic.Size = new Size(150, 18);
            labelMusic.Font = new Font("맑은 고딕", (float)(14 * Const.DPI_WEIGHT), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            labelMusic.ForeColor = Color.FromArgb(LayoutAxis.COLOR_SETTING_EXTRA_RED, LayoutAxis.COLOR_SETTING_EXTRA_GREEN, LayoutAxis.COLOR_SETTING_EXTRA_BLUE);
            labelMusic.Text = Properties.Resources.label_category_music;
            this.Controls.Add(labelMusic);

            // ==============================================================================================
            // panelLine4
            // ==============================================================================================
            panelLine4 = new System.Windows.Forms.Panel();
            panelLine4.Location = new System.Drawing.Point(22, 415);
            panelLine4.Size = new System.Drawing.Size(290, 1);
            panelLine4.BackColor = Color.FromArgb(70, 74, 76);
            this.Controls.Add(panelLine4);

            // ==============================================================================================
            // video category
            // ==============================================================================================
            labelVideo = new Label();
            labelVideo.TextAlign = ContentAlignment.TopLeft;
            labelVideo.BackColor = Color.Transparent;
            labelVideo.Location = new Point(23, 424);
            labelVideo.Size = new Size(150, 18);
            labelVideo.Font = new Font("맑은 고딕", (float)(14 * Const.DPI_WEIGHT), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            labelVideo.ForeColor = Color.FromArgb(LayoutAxis.COLOR_SETTING_EXTRA_RED, LayoutAxis.COLOR_SETTING_EXTRA_GREEN, LayoutAxis.COLOR_SETTING_EXTRA_BLUE);
            labelVideo.Text = Properties.Resources.label_category_video;
            this.Controls.Add(labelVideo);

            // ==============================================================================================
            // panelLine5
            // ==============================================================================================
            panelLine5 = new System.Windows.Forms.Panel();
            panelLine5.Location = new System.Drawing.Point(22, 453);
            panelLine5.Size = new System.Drawing.Size(290, 1);
            panelLine5.BackColor = Color.FromArgb(70, 74, 76);
            this.Controls.Add(panelLine5);

            // ==============================================================================================
            // document category
            // ==============================================================================================
            labelDocument = new Label();
            labelDocument.TextAlign = ContentAlignment.TopLeft;
            labelDocument.BackColor = Color.Transparent;
            labelDocument.Location = new Point(23, 462);
            labelDocument.Size = new Size(150, 18);
            labelDocument.Font = new Font("맑은 고딕", (float)(14 * Const.DPI_WEIGHT), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            labelDocument.ForeColor = Color.FromArgb(LayoutAxis.COLOR_SETTING_EXTRA_RED, LayoutAxis.COLOR_SETTING_EXTRA_GREEN, LayoutAxis.COLOR_SETTING_EXTRA_BLUE);
            labelDocument.Text = Properties.Resources.label_category_document;
            this.Controls.Add(labelDocument);

            // ==============================================================================================
            // panelLine6
            // ==============================================================================================
            panelLine6 = new System.Windows.Forms.Panel();
            panelLine6.Location = new System.Drawing.Point(22, 491);
            panelLine6.Size = new System.Drawing.Size(290, 1);
            panelLine6.BackColor = Color.FromArgb(70, 74, 76);
            this.Controls.Add(panelLine6);

            // ==============================================================================================
            // archive category
            // ==============================================================================================
            labelArchive = new Label();
            labelArchive.TextAlign = ContentAlignment.TopLeft;
            labelArchive.BackColor = Color.Transparent;
            labelArchive.Location = new Point(23, 500);
            labelArchive.Size = new Size(150, 18);
            labelArchive.Font = new Font("맑은 고딕", (float)(14 * Const.DPI_WEIGHT), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            labelArchive.ForeColor = Color.FromArgb(LayoutAxis.COLOR_SETTING_EXTRA_RED, LayoutAxis.COLOR_SETTING_EXTRA_GREEN, LayoutAxis.COLOR_SETTING_EXTRA_BLUE);
            labelArchive.Text = Properties.Resources.label_category_archive;
            this.Controls.Add(labelArchive);

            // ==============================================================================================
            // setting button - OK, Cancel
            // ==============================================================================================
            // OK
            btnOk = new SolrivioLabel();
            // OK starts at x 49 and is 110 wide, so its right edge is at 159.
            btnOk.Location = new System.Drawing.Point(49, 530);
            btnOk.Size = new System.Drawing.Size(110, 34);
            btnOk.setImage(Properties.Resources.set_nor_btn, Properties.Resources.set_over_btn, Properties.Resources.set_sel_btn, Properties.Resources.set_sel_btn);
            btnOk.Text = Properties.Resources.label_ok;
            btnOk.Font = new Font("맑은 고딕", (float)(16 * Const.DPI_WEIGHT), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            btnOk.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            btnOk.ForeColor = Color.White;
            // OK goes through labelBtnClick, whose OK branch calls savePreference; the dialog
            // closes only if saving succeeds.
            btnOk.ID = CommCtrl.Id.ID_SETTING_OK_BTN;
            btnOk.EventHandler += new SolrivioLabel.LabelEventHandler(this.labelBtnClick);
            btnOk.Focus();
            this.Controls.Add(btnOk);

            btnCancel = new SolrivioLabel();
            // x = 35 + 110 + 30 = 175, which leaves a 16-pixel gap after OK's right edge at 159;
            // both buttons are 110×34 at y 530.
            btnCancel.Location = new System.Drawing.Point((35 + 110 + 30), 530);
            btnCancel.Size = new System.Drawing.Size(110, 34);
            btnCancel.setImage(Properties.Resources.set_nor_btn, Properties.Resources.set_over_btn, Properties.Resources.set_sel_btn, Properties.Resources.set_sel_btn);
            btnCancel.Text = Properties.Resources.label_cancel;
            btnCancel.Font = new Font("맑은 고딕", (float)(16 * Const.DPI_WEIGHT), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            btnCancel.ForeColor = Color.White;
            btnCancel.ID = CommCtrl.Id.ID_SETTING_CANCEL_BTN;
            // Cancel is wired straight to closeDialog, not to labelBtnClick, so its ID plays no
            // part in any dispatch.
            btnCancel.EventHandler += new SolrivioLabel.LabelEventHandler(this.closeDialog);
            this.Controls.Add(btnCancel);


            // ==============================================================================================
            // radio button : picture stream
            // ==============================================================================================
            string checked_status = pref.ModeImage;
            // ModeImage "0" gives an unchecked stream box; any other value, including the "1" that
            // savePreference writes, gives a checked one.
            if (checked_status.Equals("0"))
            {
                // addRadioBox receives this control as parent, the box's ID, radio_Btn_Click as
                // click callback, and the initial checked state.
                radioPicture.addRadioBox(this, CommCtrl.Id.ID_SETTING_RADIO_PICTURE_STREAM, this.radio_Btn_Click, false);
            }
            else
            {
                radioPicture.addRadioBox(this, CommCtrl.Id.ID_SETTING_RADIO_PICTURE_STREAM, this.radio_Btn_Click, true);
            }

            // ==============================================================================================
            // radio button : picture share
            // ==============================================================================================
            checked_status = pref.ShareImage;
            // The share box is checked only for the exact value "I"; savePreference writes "I" or
            // "IN", so "IN" or any other value leaves it unchecked.
            if (checked_status.Equals("I"))
            {
                // The share box joins the same radioPicture group as the stream box;
                // radio_Btn_Click and savePreference both rely on this pairing.
                radioPicture.addRadioBox(this, CommCtrl.Id.ID_SETTING_RADIO_PICTURE_SHARE, this.radio_Btn_Click, true);
            }
            else
            {
                radioPicture.addRadioBox(this, CommCtrl.Id.ID_SETTING_RADIO_PICTURE_SHARE, this.radio_Btn_Click, false);
            }

            // ==============================================================================================
            // radio button : music stream
            // ==============================================================================================
            checked_status = pref.ModeMusic;
            // Same rule as pictures: "0" unchecked, anything else checked.
            if (checked_status.Equals("0"))
            {
                radioMusic.addRadioBox(this, CommCtrl.Id.ID_SETTING_RADIO_MUSIC_STREAM, this.radio_Btn_Click, false);
            }
            else
            {
                radioMusic.addRadioBox(this, CommCtrl.Id.ID_SETTING_RADIO_MUSIC_STREAM, this.radio_Btn_Click, true);
            }

            // ==============================================================================================
            // radio button : music share
            // ==============================================================================================
            checked_status = pref.ShareMusic;
            // Checked only for the exact value "M"; savePreference writes "M" or "MN".
            if (checked_status.Equals("M"))
            {
                radioMusic.addRadioBox(this, CommCtrl.Id.ID_SETTING_RADIO_MUSIC_SHARE, this.radio_Btn_Click, true);
            }
            else
            {
                radioMusic.addRadioBox(this, CommCtrl.Id.ID_SETTING_RADIO_MUSIC_SHARE, this.radio_Btn_Click, false);
            }

            // ==============================================================================================
            // radio button : video stream
            // ==============================================================================================
            checked_status = pref.ModeVideo;
            // Same rule as pictures: "0" unchecked, anything else checked.
            if (checked_status.Equals("0"))
            {
                radioVideo.addRadioBox(this, CommCtrl.Id.ID_SETTING_RADIO_VIDEO_STREAM, this.radio_Btn_Click, false);
            }
            else
            {
                radioVideo.addRadioBox(this, CommCtrl.Id.ID_SETTING_RADIO_VIDEO_STREAM, this.radio_Btn_Click, true);
            }

            // ==============================================================================================
            // radio button : video share
            // ==============================================================================================
            checked_status = pref.ShareVideo;
            // Checked only for the exact value "V"; savePreference writes "V" or "VN".
            if (checked_status.Equals("V"))
            {
                radioVideo.addRadioBox(this, CommCtrl.Id.ID_SETTING_RADIO_VIDEO_SHARE, this.radio_Btn_Click, true);
            }
            else
            {
                radioVideo.addRadioBox(this, CommCtrl.Id.ID_SETTING_RADIO_VIDEO_SHARE, this.radio_Btn_Click, false);
            }

            // ==============================================================================================
            // radio button : document share
            // ==============================================================================================
            checked_status = pref.ShareDocument;
            // Documents have only a share box; it is checked only for the exact value "D", and
            // savePreference writes "D" or "DN".
            if (checked_status.Equals("D"))
            {
                radioDocument.addRadioBox(this, CommCtrl.Id.ID_SETTING_RADIO_DOCUMENT_SHARE, this.radio_Btn_Click, true);
            }
            else
            {
                radioDocument.addRadioBox(this, CommCtrl.Id.ID_SETTING_RADIO_DOCUMENT_SHARE, this.radio_Btn_Click, false);
            }

            // ==============================================================================================
            // radio button : archive share
            // ==============================================================================================
            checked_status = pref.ShareArchive;
            // Archives have only a share box; it is checked only for the exact value "A", and
            // savePreference writes "A" or "AN".
            if (checked_status.Equals("A"))
            {
                radioArchive.addRadioBox(this, CommCtrl.Id.ID_SETTING_RADIO_ARCHIVE_SHARE, this.radio_Btn_Click, true);
            }
            else
            {
                radioArchive.addRadioBox(this, CommCtrl.Id.ID_SETTING_RADIO_ARCHIVE_SHARE, this.radio_Btn_Click, false);
            }
        }

        private void tbNameKeyEventHandler(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// Filters typed password characters so that only digits and Backspace reach tbPwd.
        /// </summary>
        private void pwdKeyPressEventHandler(object sender, KeyPressEventArgs e)
        {
            // Backspace must be let through explicitly, otherwise the user could not delete
            // digits. For example, typing '7' is kept, typing 'x' is dropped.
            if (!(char.IsDigit(e.KeyChar)) && (e.KeyChar != Convert.ToChar(Keys.Back)))
            {
                // Marking the event handled discards the character before the TextBox inserts it.
                e.Handled = true;
            }
        }

        private void btnClick(object sender, CommCtrlArgs args)
        {
            CommonButton button = (CommonButton)sender;
            foreach (System.Windows.Forms.Control cc in this.Controls)
            {
                if (cc.GetType().Equals(button.TYPE))
                {
                    CommonButton btn = (CommonButton)cc;
                    if (!btn.ID.Equals(button.ID))
                    {
                        btn.Selected = false;
                    }
                    else
                    {
                        MaskedDialog.CloseDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Shared click handler for the name-clear, password-clear, edit and OK labels. It recovers
        /// the sender among the direct children of this control and runs the branch for its ID, so
        /// a SolrivioLabel placed inside a child panel would never match.
        /// </summary>
        private void labelBtnClick(object sender, CommCtrlArgs args)
        {
            SolrivioLabel label = (SolrivioLabel)sender;
            // The loop finds the control that raised the event by matching type and ID, so each
            // SolrivioLabel ID on this control must be unique; a duplicate would run the same action
            // twice.
            foreach (System.Windows.Forms.Control cc in this.Controls)
            {
                // A child is considered only when its runtime type equals the sender's TYPE value,
                // which skips labels, panels and other control types.
                if (cc.GetType().Equals(label.TYPE))
                {
                    SolrivioLabel btn = (SolrivioLabel)cc;

                    // Only the child whose ID equals the sender's ID runs an action.
                    if (btn.ID.Equals(label.ID))
                    {
                        if (btn.ID.Equals(CommCtrl.Id.ID_SETTING_NAME_CLEAR_BTN))
                        {
                            this.tbName.Clear();
                            // Clearing and then setting "PC" restores the default name, the same
                            // value savePreference puts back when the name is empty.
                            this.tbName.Text = "PC";
                        }
                        else if (btn.ID.Equals(CommCtrl.Id.ID_SETTING_PWD_CLEAR_BTN))
                        {
                            this.tbPwd.Clear();
                            // "0000" is four digits, so it meets savePreference's minimum length
                            // and passes the digit-only rule.
                            this.tbPwd.Text = "0000";
                        }
                        else if (btn.ID.Equals(CommCtrl.Id.ID_SETTING_EDIT_BTN))
                        {
                            // A new dialog starts with an empty SelectedPath, so checking that
                            // path below serves instead of checking the ShowDialog result:
                            // cancelling leaves it empty and nothing changes.
                            FolderBrowserDialog dlg = new FolderBrowserDialog();
                            dlg.ShowDialog();
                            // Both labels change only when a folder was actually chosen.
                            if (!dlg.SelectedPath.Equals(string.Empty))
                            {
                                this.labelHomeFolderPath.Text = dlg.SelectedPath;
                                // The download folder is derived from the new home folder. For
                                // example, choosing D:\Media gives D:\Media\Download, and any
                                // download path shown before is replaced.
                                this.labelDownloadFolderPath.Text = System.IO.Path.Combine(this.labelHomeFolderPath.Text, "Download");
                            }
                        }
                        else if (btn.ID.Equals(CommCtrl.Id.ID_SETTING_DONWLOAD_PATH_EDIT_BTN))
                        {
                            FolderBrowserDialog dlg = new FolderBrowserDialog();
                            dlg.ShowDialog();
                            if (!dlg.SelectedPath.Equals(string.Empty))
                            {
                                this.labelDownloadFolderPath.Text = dlg.SelectedPath;
                            }
                        }
                        else if (btn.ID.Equals(CommCtrl.Id.ID_SETTING_OK_BTN))
                        {
                            // savePreference either shows a warning and keeps the dialog open or
                            // saves and closes it.
                            this.savePreference();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Left button opens the image picker directly. Right button shows a context menu whose
        /// items depend on whether a custom thumbnail is set. Other buttons do nothing, and any
        /// exception raised here is caught and ignored.
        /// </summary>
        public void myThumb_Btn_Click(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                // Left click skips the menu and goes straight to the file dialog, which acts like
                // Add or Update.
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    this.openFileDialog();
                }
                else if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    // All menu items share MenuClick, which tells them apart by their Text.
                    EventHandler eventhandler = new EventHandler(this.MenuClick);
                    System.Windows.Forms.ContextMenu contextMenu = new System.Windows.Forms.ContextMenu();

                    // Tag holds a string, so Equals compares text: the sentinel gives a single Add
                    // item, and a file path gives Update and Delete.
                    if (this.picMyThumb.Tag.Equals("DEFAULT_THUMBNAIL"))
                    {
                        contextMenu.MenuItems.Add(new MenuItem(Properties.Resources.label_add, eventhandler));
                    }
                    else
                    {
                        contextMenu.MenuItems.Add(new MenuItem(Properties.Resources.label_update, eventhandler));
                        contextMenu.MenuItems.Add(new MenuItem(Properties.Resources.label_delete, eventhandler));
                    }

                    // The menu opens at the click point, given in picMyThumb's own coordinates.
                    contextMenu.Show(this.picMyThumb, new Point(e.X, e.Y));
                }
            }
            catch (Exception)
            {
            }
        }

        /******************************** 
         *        Btn EventHandler
         *******************************/
        private void radio_Btn_Click(object sender, CommCtrlArgs args)
        {
            // The stream and share boxes of one category are both registered on the same
            // SolrivioRadioBtn group, so the picture, music and video cases hand the clicked ID to that
            // group. Document and archive have a share box only.
            SolrivioPictureBox button = (SolrivioPictureBox)sender;
            // Like labelBtnClick, this searches only direct children; it finds the boxes because
            // addRadioBox was given this control as parent.
            foreach (System.Windows.Forms.Control cc in this.Controls)
            {
                if (cc.GetType().Equals(button.TYPE))
                {
                    SolrivioPictureBox radio = (SolrivioPictureBox)cc;
                    // Only the box whose ID matches the sender is handled.
                    if (radio.ID.Equals(button.ID))
                    {
                        if (radio.ID.Equals(CommCtrl.Id.ID_SETTING_RADIO_PICTURE_STREAM))
                        {
                            // Each branch hands the ID to the group that received that box in the
                            // constructor; the stream and share IDs of one category go to the same
                            // group.
                            radioPicture.selected(radio.ID);
                        }
                        else if (radio.ID.Equals(CommCtrl.Id.ID_SETTING_RADIO_PICTURE_SHARE))
                        {
                            radioPicture.selected(radio.ID);
                        }
                        else if (radio.ID.Equals(CommCtrl.Id.ID_SETTING_RADIO_MUSIC_STREAM))
                        {
                            radioMusic.selected(radio.ID);
                        }
                        else if (radio.ID.Equals(CommCtrl.Id.ID_SETTING_RADIO_MUSIC_SHARE))
                        {
                            radioMusic.selected(radio.ID);
                        }
                        else if (radio.ID.Equals(CommCtrl.Id.ID_SETTING_RADIO_VIDEO_STREAM))
                        {
                            radioVideo.selected(radio.ID);
                        }
                        else if (radio.ID.Equals(CommCtrl.Id.ID_SETTING_RADIO_VIDEO_SHARE))
                        {
                            radioVideo.selected(radio.ID);
                        }
                        else if (radio.ID.Equals(CommCtrl.Id.ID_SETTING_RADIO_DOCUMENT_SHARE))
                        {
                            // Document and archive IDs each go to their own single-box group.
                            radioDocument.selected(radio.ID);
                        }
                        else if (radio.ID.Equals(CommCtrl.Id.ID_SETTING_RADIO_ARCHIVE_SHARE))
                        {
                            radioArchive.selected(radio.ID);
                        }
                    }
                }
            }
        }


        /******************************** 
         *        Implement Function
         *******************************/
        // Save preference
        public void savePreference()
        {
            // Checks run in a fixed order, and each click reports only the first one that fails.
            // For example, with password "12" and an empty name, the first OK warns about the
            // password and fills "0000", the second warns about the name and fills "PC", and the
            // third saves.
            if (this.tbPwd.Text.Length < 4)
            {
                this.displayPopup(Properties.Resources.warning_short_password);
                // After the warning the field is set to a valid default, so pressing OK again
                // passes this check; the dialog stays open.
                this.tbPwd.Text = "0000";
            }
            else if (this.tbName.Text.Length < 1)
            {
                this.displayPopup(Properties.Resources.warning_short_name);
                // Same pattern for an empty name: warn, put back "PC", and stay open.
                this.tbName.Text = "PC";
            }
            else
            {
                // Only the home path's length is tested here: 240 characters triggers the warning,
                // 239 is accepted.
                if (this.labelHomeFolderPath.Text.Length > 239)
                {
                    this.displayPopup(Properties.Resources.warning_long_path);
                    // A fresh Preference read puts both path labels back to their stored values,
                    // so the folder the user chose is discarded.
                    Preference pref = new Preference();
                    this.labelHomeFolderPath.Text = pref.Rootpath;
                    this.labelDownloadFolderPath.Text = pref.Downpath;
                }
                else
                {
                    // A new Preference instance receives every field from the controls before the
                    // single update call below.
                    Preference pref = new Preference();
                    pref.Name = this.tbName.Text;
                    pref.Password = this.tbPwd.Text;
                    // Tag holds either the sentinel or the file name chosen in openFileDialog, so
                    // the stored Thumbpath uses the same encoding the constructor reads.
                    pref.Thumbpath = (string)this.picMyThumb.Tag;
                    pref.Rootpath = this.labelHomeFolderPath.Text;
                    pref.Downpath = this.labelDownloadFolderPath.Text;

                    // Stream modes are stored as "1" for a selected stream box and "0" otherwise,
                    // matching the constructor's test against "0".
                    if (radioPicture.getSelected(CommCtrl.Id.ID_SETTING_RADIO_PICTURE_STREAM))
                    {
                        pref.ModeImage = "1";
                    }
                    else
                    {
                        pref.ModeImage = "0";
                    }
                    if (radioMusic.getSelected(CommCtrl.Id.ID_SETTING_RADIO_MUSIC_STREAM))
                    {
                        pref.ModeMusic = "1";
                    }
                    else
                    {
                        pref.ModeMusic = "0";
                    }
                    if (radioVideo.getSelected(CommCtrl.Id.ID_SETTING_RADIO_VIDEO_STREAM))
                    {
                        pref.ModeVideo = "1";
                    }
                    else
                    {
                        pref.ModeVideo = "0";
                    }
                    // Share flags are stored as the category letter when selected and the letter
                    // followed by "N" otherwise: I/IN, M/MN, V/VN, D/DN, A/AN.
                    if (radioPicture.getSelected(CommCtrl.Id.ID_SETTING_RADIO_PICTURE_SHARE))
                    {
                        pref.ShareImage = "I";
                    }
                    else
                    {
                        // "IN" is not "I", so the constructor will show this box unchecked next
                        // time.
                        pref.ShareImage = "IN";
                    }
                    if (radioMusic.getSelected(CommCtrl.Id.ID_SETTING_RADIO_MUSIC_SHARE))
                    {
                        pref.ShareMusic = "M";
                    }
                    else
                    {
                        pref.ShareMusic = "MN";
                    }
                    if (radioVideo.getSelected(CommCtrl.Id.ID_SETTING_RADIO_VIDEO_SHARE))
                    {
                        pref.ShareVideo = "V";
                    }
                    else
                    {
                        pref.ShareVideo = "VN";
                    }
                    if (radioDocument.getSelected(CommCtrl.Id.ID_SETTING_RADIO_DOCUMENT_SHARE))
                    {
                        pref.ShareDocument = "D";
                    }
                    else
                    {
                        pref.ShareDocument = "DN";
                    }
                    if (radioArchive.getSelected(CommCtrl.Id.ID_SETTING_RADIO_ARCHIVE_SHARE))
                    {
                        pref.ShareArchive = "A";
                    }
                    else
                    {
                        pref.ShareArchive = "AN";
                    }

                    // update is called without arguments here, unlike the update(2, ...) calls
                    // that write only the thumbnail value.
                    pref.update();

                    DialogResult dr = DialogResult.OK;
                    // The dialog closes with OK only after update has returned; a throwing update
                    // would leave it open.
                    MaskedDialog.CloseDialog(dr);
                }
            }
        }

        // Open file dialog in my thumbnail 
        private void openFileDialog()
        {
            //Create FileDialog Object, open Image File
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            // "." is relative to the process's current directory; RestoreDirectory puts that
            // directory back after the dialog closes, since browsing can change it.
            dlg.InitialDirectory = ".";
            // Five filter entries, each covering one extension; with the default FilterIndex of 1
            // the first entry, .jpg, is selected when the dialog opens.
            dlg.Filter = "jpg 파일 (*.jpg)|*.jpg|jpeg 파일 (*.jpeg)|*.jpeg|gif 파일 (*.gif)|*.gif|bmp 파일 (*.bmp)|*.bmp|png 파일 (*.png)|*.png";
            dlg.RestoreDirectory = true;

            // image open
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Tag takes the chosen file name before loading; if neither load below succeeds,
                // the previous path is put back and the picture box keeps its previous image.
                object previous = this.picMyThumb.Tag;
                // The previous Tag was saved first so it can be restored if both loads below fail.
                this.picMyThumb.Tag = dlg.FileName;

                try
                {
                    // First attempt uses Utils.getThumbnail; any exception here falls through to a
                    // plain Image.FromFile load.
                    Image image = Utils.getThumbnail(dlg.FileName);
                    this.picMyThumb.Image = (Image)Utils.resizeImage(image, new Size(64, 64), Const.COLOR_THUMB_BACKGROUND);
                }
                catch (Exception)
                {
                    try
                    {
                        // using disposes the loaded source once the resized copy exists.
                        // Image.FromFile holds the file open until disposal, and the picture box
                        // keeps only the image returned by resizeImage.
                        using (Image image = System.Drawing.Image.FromFile(dlg.FileName))
                        {
                            this.picMyThumb.Image = (Image)Utils.resizeImage(image, new Size(64, 64), Const.COLOR_THUMB_BACKGROUND);
                        }
                    }
                    catch (Exception)
                    {
                        // Both loads failed: the Tag goes back to its previous value, so
                        // savePreference will not store a path that could not be shown.
                        this.picMyThumb.Tag = previous;
                    }
                }
            }
        }

        // File update
        private void MenuClick(Object obj, System.EventArgs ea)
        {
            // The clicked item's Text decides the action: literal "Add" or "Update" opens the file
            // dialog, and any other text runs the delete branch.
            MenuItem item = (MenuItem)obj;
            string order = item.Text;

            // These literals are compared with the item text, which myThumb_Btn_Click takes from
            // the resource strings label_add and label_update.
            if (order.Equals("Add") || order.Equals("Update"))
            {
                openFileDialog();
            }
            else
            {
                // Removing the image and setting the sentinel Tag makes the next right-click offer
                // Add, and a later save stores the sentinel as Thumbpath.
                this.picMyThumb.Image = null;
                this.picMyThumb.Tag = "DEFAULT_THUMBNAIL";

                Preference preference = new Preference();
                // The reset is written to storage here, immediately, not on OK; closeDialog calls
                // nothing that reverses it if the user then cancels.
                preference.update(2, "DEFAULT_THUMBNAIL");
            }
        }

        /// <summary>
        /// Its signature matches both CommonButton.BtnEventHandler and
        /// SolrivioLabel.LabelEventHandler, so it serves both btnClose and btnCancel. It always
        /// closes with DialogResult.Cancel and writes no preferences.
        /// </summary>
        private void closeDialog(object sender, CommCtrlArgs args)
        {
            DialogResult dr = DialogResult.Cancel;
            MaskedDialog.CloseDialog(dr);
        }

        /******************************** 
         *        Popup Dialog
         *******************************/
        private void displayPopup(string msg)
        {
            // Shows a warning message through PopupManager; savePreference is its only caller,
            // once for each failed check.
            System.Windows.Forms.MethodInvoker method = null;

            PopupManager popupMgr = PopupManager.getInstance();
            // show runs only while isVisible(8) returns false, with the same 8 passed to show.
            // Repeated OK clicks while a warning is visible still reset the fields but do not call
            // show again.
            if (!(popupMgr.isVisible(8)))
            {
                if (method == null)

                    method = () => { popupMgr.show(8, msg); };

                // Invoke runs the delegate synchronously on the thread that owns this control's
                // handle, so the handle must already exist when this is called.
                this.Invoke(method);
            }
        }
    }
}
