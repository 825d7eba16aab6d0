/*
 * Builds a category panel: five stacked CategoryButtons for image, music, video, document and
 * archive, above a thumbnail viewer and three labels for the chosen file's name, size and folder.
 * The child controls are created in the Load handler rather than the constructor, so any public
 * method that touches them needs Load to have run first. A click, or selectCatetory, makes one
 * button the sole selection, clears its new-content badge and passes the matching category
 * constant to the assigned handler. setPreview picks a thumbnail by category from the given image,
 * the file itself, embedded music artwork or a fixed icon, then fills the labels, with ToFileSize
 * formatting the byte count.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZallaRia.common;
using ZallaRia.controls;
using ZallaRia.Properties;
using TagLib;

namespace ZallaRia.layout
{
    public class CategoryPanel : UserControl
    {
        /// <summary>
        /// Category codes passed into displayNewSymbol, setPreview and selectCatetory and handed
        /// out through the handler; they are separate from the CommCtrl.Id values that identify the
        /// buttons themselves.
        /// </summary>
        public const int IMAGE = 1;
        public const int MUSIC = 2;
        public const int VIDEO = 3;
        public const int DOCUMENT = 5;
        public const int ARCHIVE = 6;

        // 이벤트 핸들러 선언
        public categoryPanelEventHandler handler = null;

        /// <summary>
        /// One button per category; category_Btn_Click and setSelect address these fields directly,
        /// so they must have been created in CategoryPanel_Load before either runs.
        /// </summary>
        private CategoryButton btnImage;
        private CategoryButton btnMusic;
        private CategoryButton btnVideo;
        private CategoryButton btnDocument;
        private CategoryButton btnArchive;

        /// <summary>
        /// Shows the image chosen by setPreview; it is 192x192, and generated thumbnails are scaled
        /// to 190x190 to fit inside it.
        /// </summary>
        private ImageView picThumbViewer;

        private TextView labelFilename;
        private TextView labelFilesize;
        private TextView labelFilepath;

        private bool bLoading = false;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Reads and writes the same delegate as the public handler field, so assigning through
        /// either replaces the other.
        /// </summary>
        public categoryPanelEventHandler Handler
        {
            get { return handler; }
            set { handler = value; }
        }

        public CategoryPanel()
        {
            InitializeComponent2();
        }
        /// <summary>
        /// Used in place of the designer's InitializeComponent, so the back colour set here is the
        /// one in effect; child controls are not built until Load fires.
        /// </summary>
        private void InitializeComponent2()
        {
            SuspendLayout();
            AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(103, 112, 118);
            Name = "CategoryPanel";
            Load += new System.EventHandler(this.CategoryPanel_Load);
            ResumeLayout(false);
        }
        /// <summary>
        /// Builds all child controls when the panel first loads. Buttons sit at x=5 and 40 px apart
        /// (y = 0, 40, 80, 120, 160), each 232x40 with the default top-left anchor; the viewer and
        /// labels are anchored bottom-left so they follow the panel's bottom edge on resize.
        /// </summary>
        private void CategoryPanel_Load(object sender, EventArgs e)
        {
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);

            btnImage = new CategoryButton(Resources.image_nor, Resources.image_sel, Resources.label_category_image);
            btnImage.Location = new Point(5, 0);
            btnImage.Size = new Size(232, 40);
            // Image starts selected, but the handler is not called here, so the owner is not told
            // about this initial selection.
            btnImage.SELECTED = true;
            btnImage.ID = CommCtrl.Id.ID_IMAGE;
            btnImage.handler += category_Btn_Click;
            this.Controls.Add(btnImage);

            btnMusic = new CategoryButton(Resources.music_nor, Resources.music_sel, Resources.label_category_music);
            btnMusic.Location = new Point(5, 40);
            btnMusic.Size = new Size(232, 40);
            btnMusic.handler += category_Btn_Click;
            btnMusic.ID = CommCtrl.Id.ID_MUSIC;
            this.Controls.Add(btnMusic);

            btnVideo = new CategoryButton(Resources.video_nor, Resources.video_sel, Resources.label_category_video);
            btnVideo.Location = new Point(5, 80);
            btnVideo.Size = new Size(232, 40);
            btnVideo.handler += category_Btn_Click;
            btnVideo.ID = CommCtrl.Id.ID_VIDEO;
            this.Controls.Add(btnVideo);

            btnDocument = new CategoryButton(Resources.document_nor, Resources.document_sel, Resources.label_category_document);
            btnDocument.Location = new Point(5, 120);
            btnDocument.Size = new Size(232, 40);
            btnDocument.handler += category_Btn_Click;
            btnDocument.ID = CommCtrl.Id.ID_DOCUMENT;
            this.Controls.Add(btnDocument);

            btnArchive = new CategoryButton(Resources.archive_nor, Resources.archive_sel, Resources.label_category_archive);
            btnArchive.Location = new Point(5, 160);
            btnArchive.Size = new Size(232, 40);
            btnArchive.handler += category_Btn_Click;
            btnArchive.ID = CommCtrl.Id.ID_ARCHIVE;
            this.Controls.Add(btnArchive);


            picThumbViewer = new ImageView();
            picThumbViewer.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            picThumbViewer.Location = new Point(20, 211);
            picThumbViewer.BackgroundImage = Resources.Image_frame_01;
            picThumbViewer.Size = new Size(192, 192);
            picThumbViewer.BackgroundImageLayout = ImageLayout.Center;
            // Right-clicks on the viewer go through the same handler as right-clicks on the panel
            // itself.
            picThumbViewer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            picThumbViewer.ImgStrech = false;
            this.Controls.Add(picThumbViewer);

            labelFilename = new TextView();
            labelFilename.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            labelFilename.Location = new Point(20, 408);
            labelFilename.ForeColor = Color.FromArgb(254, 254, 254);
            labelFilename.TextAlign = ContentAlignment.TopLeft;
            // Sizes are in pixels multiplied by Const.DPI_WEIGHT, so scaling comes from that
            // factor; AutoScaleMode.None keeps WinForms from rescaling on top of it.
            labelFilename.Font = new Font("맑은 고딕", (float)(14 * Const.DPI_WEIGHT), FontStyle.Bold, GraphicsUnit.Pixel);
            labelFilename.Padding = new Padding(0);
            labelFilename.Size = new Size(192, 40);
            labelFilename.AutoEllipsis = true;

            this.Controls.Add(labelFilename);

            labelFilesize = new TextView();
            labelFilesize.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            labelFilesize.Location = new Point(20, 448);
            labelFilesize.ForeColor = Color.FromArgb(0, 0, 0);
            labelFilesize.TextAlign = ContentAlignment.MiddleLeft;
            labelFilesize.Font = new Font("맑은 고딕", (float)(12 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            labelFilesize.Padding = new Padding(0);
            labelFilesize.Size = new Size(192, 16);
            this.Controls.Add(labelFilesize);

            labelFilepath = new TextView();
            labelFilepath.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            labelFilepath.Location = new Point(20, 465);
            labelFilepath.ForeColor = Color.FromArgb(0, 0, 0);
            labelFilepath.TextAlign = ContentAlignment.TopLeft;
            labelFilepath.Font = new Font("맑은 고딕", (float)(12 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            labelFilepath.Size = new Size(192, 32);
            labelFilepath.Padding = new Padding(0);
            labelFilepath.Margin = new Padding(0);
            labelFilepath.AutoEllipsis = true;

            this.Controls.Add(labelFilepath);
        }

        // 신규 파일 여부
        public void displayNewSymbol(int categoryIndex)
        {
            // Raises the new-content badge on one category's button; a code other than the five
            // constants changes nothing but still repaints. The badge is cleared again when that
            // category is selected through setSelect, or by disableNewContent.
            switch (categoryIndex)
            {
                case IMAGE:
                    btnImage.NEW_CONTENT = true;
                    break;

                case MUSIC:
                    btnMusic.NEW_CONTENT = true;
                    break;

                case VIDEO:
                    btnVideo.NEW_CONTENT = true;
                    break;

                case DOCUMENT:
                    btnDocument.NEW_CONTENT = true;
                    break;

                case ARCHIVE:
                    btnArchive.NEW_CONTENT = true;
                    break;
            }

            Refresh();
        }


        /// <summary>
        /// Shared by the panel and the thumbnail viewer: a right-button press disposes any
        /// ContextMenu attached to the panel, while other buttons, or no menu, do nothing.
        /// </summary>
        private void button_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && this.ContextMenu != null)
            {
                this.ContextMenu.Dispose();
            }
        }

        public void setLoading(bool bLoading)
        {
            this.bLoading = bLoading;
        }

        /// <summary>
        /// Chooses the viewer image by category, then splits filepath into name and folder for the
        /// labels. A supplied thumb is shown as-is for IMAGE and VIDEO, and for any unknown code,
        /// because those fall to the final else; IMAGE and VIDEO only generate an image when thumb
        /// is null. Example: VIDEO with a non-null thumb skips the VIDEO branch and shows thumb.
        /// </summary>
        public void setPreview(int categoryIndex, Image thumb, String filepath, long filesize)
        {
            String fileName = String.Empty;
            String fileDir = String.Empty;

            // Looked up once from the extension and read only by the DOCUMENT and ARCHIVE
            // switches.
            String mimeType = Utils.getMimeType(Utils.getExt(filepath));

            if (categoryIndex == IMAGE && thumb == null)
            {
                try
                {
                    // Scaled to 190x190 so it fits inside the 192x192 viewer; the file is let go
                    // at once.
                    using (Image _Img = Image.FromFile(filepath))
                        picThumbViewer.Image = Utils.resizeImage(_Img, new Size(190, 190), Const.COLOR_THUMB_BACKGROUND);
                }
                catch (Exception e)
                {
                    // Any load or resize failure, such as an unreadable or non-image file, falls
                    // back to the generic image icon.
                    picThumbViewer.Image = Resources.image;
                }
            }
            else if (categoryIndex == MUSIC)
            {
                try
                {
                    // A backslash is taken to mean a local Windows path that TagLib can open;
                    // other paths are not read for tags and use the supplied thumb or the music
                    // icon.
                    if (filepath.Contains("\\"))
                    {
                        try
                        {
                            TagLib.File f = TagLib.File.Create(filepath);

                            // Only the first embedded picture is used; a file with none throws on
                            // pictures[0] and lands in the catch below, which shows the music
                            // icon.
                            TagLib.IPicture[] pictures = f.Tag.Pictures;
                            MemoryStream ms = new MemoryStream(pictures[0].Data.Data);
                            Image image_from_file = new Bitmap(ms);


                            if (image_from_file != null)
                            {
                                Bitmap _Img = Utils.resizeImage(image_from_file, new Size(190, 190), Const.COLOR_THUMB_BACKGROUND);

                                picThumbViewer.Image = _Img;
                            }
                        }
                        catch (Exception exceptOne)
                        {
                            picThumbViewer.Image = Resources.music;
                        }
                        
                    }
                    else
                    {
                        if (thumb == null)
                        {
                            picThumbViewer.Image = Resources.music;
                        }
                        else
                        {
                            picThumbViewer.Image = thumb;
                        }
                    }
                    
                }
                catch(Exception exception)
                {
                    // Reached when something outside the inner try throws, such as the Contains
                    // check; the fallback matches the non-path branch above.
                    if (thumb == null)
                    {
                        picThumbViewer.Image = Resources.music;
                    }
                    else
                    {
                        picThumbViewer.Image = thumb;
                    }
                }
            }
            else if (categoryIndex == VIDEO && thumb == null)
            {
                picThumbViewer.Image = Resources.video;
            }
            else if (categoryIndex == DOCUMENT)
            {
                // Case strings must equal exactly what Utils.getMimeType returns; a type with no
                // case assigns nothing, so the viewer keeps whatever image it already had.
                switch (mimeType)
                {
                    case "application/x-hwp":
                        picThumbViewer.Image = Resources.hwp;
                        break;
                    case "application/msword":
                        picThumbViewer.Image = Resources.doc;
                        break;
                    case "application/vnd.ms-powerpoin":
                        picThumbViewer.Image = Resources.ppt;
                        break;
                    case "application/vnd.ms-excel":
                        picThumbViewer.Image = Resources.xls;
                        break;
                    case "text/html":
                        picThumbViewer.Image = Resources.html;
                        break;
                    case "application/pdf":
                        picThumbViewer.Image = Resources.pdf;
                        break;
                    case "application/txt":
                        picThumbViewer.Image = Resources.txt;
                        break;
                }
            }
            else if (categoryIndex == ARCHIVE)
            {
                // As with documents, a type other than these two leaves the previous image in the
                // viewer.
                switch (mimeType)
                {
                    case "application/zip":
                        picThumbViewer.Image = Resources.archive;
                        break;
                    case "application/apk":
                        picThumbViewer.Image = Resources.apk;
                        break;
                }
            }
            else
            {
                // Covers IMAGE or VIDEO with a thumb and any unrecognised code; a null thumb here
                // empties the viewer.
                picThumbViewer.Image = thumb;
            }

            // Example: C:\a\b.jpg has its last backslash at 4, so index is 5, fileName becomes
            // b.jpg (length 10 - 5) and fileDir C:\a\, keeping the trailing separator.
            if (filepath.Contains("\\"))
            {
                int index = filepath.LastIndexOf("\\") + 1;
                String extendName = Utils.getMimeType(Path.GetExtension(filepath));
                fileName = filepath.Substring(filepath.LastIndexOf("\\") + 1, filepath.Length - index);
                fileDir = filepath.Substring(0, index);
            }
            else
            {
                // fileDir is whatever precedes the last fileName.Length characters, so this relies
                // on Utils.getFileName returning the tail of filepath; a longer result would make
                // the Substring length negative and throw.
                fileName = Utils.getFileName(filepath);
                fileDir = filepath.Substring(0, filepath.Length - fileName.Length);
            }


            labelFilename.Text = fileName;
            labelFilepath.Text = fileDir;
            labelFilesize.Text = ToFileSize(filesize);
        }

        /// <summary>
        /// Empties the viewer and all three labels; the category buttons and their selection stay
        /// as they are.
        /// </summary>
        public void clearPreview()
        {
            picThumbViewer.Image = null;
            labelFilename.Text = String.Empty;
            labelFilepath.Text = String.Empty;
            labelFilesize.Text = String.Empty;
        }

        /**
         * 해당 카테고리를 선택한다.
         */
        public void selectCatetory(int categoryIndex)
        {
            // category_Btn_Click never reads args, so null is passed; an unknown code selects
            // nothing and calls no handler.
            CommCtrlArgs args = null;

            if (categoryIndex == IMAGE)
            {
                category_Btn_Click(btnImage, args);
            }
            else if (categoryIndex == MUSIC)
            {
                category_Btn_Click(btnMusic, args);
            }
            else if (categoryIndex == VIDEO)
            {
                category_Btn_Click(btnVideo, args);
            }
            else if (categoryIndex == DOCUMENT)
            {
                category_Btn_Click(btnDocument, args);
            }
            else if (categoryIndex == ARCHIVE)
            {
                category_Btn_Click(btnArchive, args);
            }
        }

        /// <summary>
        /// Finds, among the panel's children, the control whose type matches tmpBtn.TYPE and whose
        /// ID equals the sender's, then selects that category and reports its constant. handler is
        /// called without a check, so it must be assigned before any button is clicked or
        /// selectCatetory runs. A sender whose ID matches none of the five IDs changes nothing.
        /// </summary>
        private void category_Btn_Click(object sender, CommCtrlArgs args)
        {
            CategoryButton tmpBtn = (CategoryButton)sender;

            CategoryButton item;

            foreach (Control control in this.Controls)
            {
                if (Equals(control.GetType(), tmpBtn.TYPE))
                {
                    item = (CategoryButton)control;
                    if (Equals(item.ID, tmpBtn.ID))
                    {
                        if (Equals(item.ID, CommCtrl.Id.ID_IMAGE))
                        {
                            setSelect(true, false, false, false, false);
                            handler(IMAGE);
                        }
                        else if (Equals(item.ID, CommCtrl.Id.ID_MUSIC))
                        {
                            setSelect(false, true, false, false, false);
                            handler(MUSIC);
                        }
                        else if (Equals(item.ID, CommCtrl.Id.ID_VIDEO))
                        {
                            setSelect(false, false, true, false, false);
                            handler(VIDEO);
                        }
                        else if (Equals(item.ID, CommCtrl.Id.ID_DOCUMENT))
                        {
                            setSelect(false, false, false, true, false);
                            handler(DOCUMENT);
                        }
                        else if (Equals(item.ID, CommCtrl.Id.ID_ARCHIVE))
                        {
                            setSelect(false, false, false, false, true);
                            handler(ARCHIVE);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets SELECTED on all five buttons from the flags, so callers pass exactly one true to
        /// keep a single selection. Only the selected button's new-content badge is cleared; the
        /// other badges stay as they were.
        /// </summary>
        private void setSelect(bool selImage, bool selMusic, bool selVideo, bool selDocumemt, bool selArchive)
        {
            btnImage.SELECTED = selImage;
            btnMusic.SELECTED = selMusic;
            btnVideo.SELECTED = selVideo;
            btnDocument.SELECTED = selDocumemt;
            btnArchive.SELECTED = selArchive;

            if (selImage)
            {
                btnImage.NEW_CONTENT = false;
            }

            if (selMusic)
            {
                btnMusic.NEW_CONTENT = false;
            }

            if (selVideo)
            {
                btnVideo.NEW_CONTENT = false;
            }

            if (selDocumemt)
            {
                btnDocument.NEW_CONTENT = false;
            }

            if (selArchive)
            {
                btnArchive.NEW_CONTENT = false;
            }

        }
        /// <summary>
        /// Clears every badge whatever the selection, then repaints, unlike setSelect, which clears
        /// only the chosen button's badge.
        /// </summary>
        public void disableNewContent()
        {
            btnImage.NEW_CONTENT = false;
            btnMusic.NEW_CONTENT = false;
            btnVideo.NEW_CONTENT = false;
            btnDocument.NEW_CONTENT = false;
            btnArchive.NEW_CONTENT = false;
            Refresh();
        }

        /// <summary>
        /// Stretches sourceBMP onto a new width x height bitmap without keeping the aspect ratio;
        /// the caller owns the returned bitmap, and sourceBMP is only read.
        /// </summary>
        private static Bitmap ResizeBitmap(Bitmap sourceBMP, int width, int height)
        {
            Bitmap result = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(result))
                g.DrawImage(sourceBMP, 0, 0, width, height);
            return result;
        }
        /// <summary>
        /// Picks the largest 1024-based unit below size and formats it with no decimals. The KB
        /// branch divides two integers and truncates, so 1536 becomes 1 KB, while higher units
        /// divide as double and F0 rounds, so 1,610,612 bytes (about 1.54 MB) becomes 2 MB.
        /// Negative sizes take the bytes branch, and long.MaxValue lands in EB as 8 EB.
        /// </summary>
        public string ToFileSize(long size)
        {
            string s;
            if (size < 1024)
            {
                s = size.ToString("F0") + " bytes";
            }
            else if (size < Math.Pow(1024, 2))
            {
                s = (size / 1024).ToString("F0") + " KB";
            }
            else if (size < Math.Pow(1024, 3))
            {
                s = (size / Math.Pow(1024, 2)).ToString("F0") + " MB";
            }
            else if (size < Math.Pow(1024, 4))
            {
                s = (size / Math.Pow(1024, 3)).ToString("F0") + " GB";
            }
            else if (size < Math.Pow(1024, 5))
            {
                s = (size / Math.Pow(1024, 4)).ToString("F0") + " TB";
            }
            else if (size < Math.Pow(1024, 6))
            {
                s = (size / Math.Pow(1024, 5)).ToString("F0") + " PB";
            }
            else
            {
                s = (size / Math.Pow(1024, 6)).ToString("F0") + " EB";
            }
            return s;
        }

        /// <summary>
        /// base.Dispose also disposes the child controls in Controls, which include the buttons,
        /// the viewer and the labels.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CategoryPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.DoubleBuffered = true;
            this.Name = "CategoryPanel";
            this.Size = new System.Drawing.Size(232, 499);
            this.ResumeLayout(false);

        }
        #endregion

        #region 이벤트 핸들러 및 컨트롤 변수

        /// <summary>
        /// Receives one of the category constants IMAGE, MUSIC, VIDEO, DOCUMENT or ARCHIVE when a
        /// category is chosen.
        /// </summary>
        public delegate void categoryPanelEventHandler(int arg);
        #endregion
    }
}
