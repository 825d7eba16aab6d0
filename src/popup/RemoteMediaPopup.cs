/*
 * A WinForms control that shows and steers media playing on a remote peer during screen sharing.
 * The constructor and updateInfo build one of two layouts: a player with volume, seek and
 * play/pause controls when the bean reports a positive MaxVolume, otherwise an image viewer sized
 * to the picture. A background loop then asks the peer for its position about once a second.
 * Replies and action results come back through updateUI, which marshals them onto the UI thread,
 * where ThreadProcUpdateUI dispatches on a message code. User actions go to the peer as action
 * strings on new threads. The flags mKeep, moveVolume, moveSeek and readImg are shared between
 * these paths.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ZallaRia.net;
using ZallaRia.bean;
using ZallaRia.common;
using ZallaRia.Properties;
using ZallaRia.controlSeekbar;
using ZallaRia.controls;
using System.Threading;

namespace ZallaRia.popup
{
    /// <summary>
    /// 리모트제어
    /// 화면 공유중인 대상에게 재생되는 미디어를 조작한다.
    /// </summary>
    public class RemoteMediaPopup : UserControl
    {
        /// <summary>
        /// Seek bar whose Maximum is mBean.Duration. Its values share their unit with
        /// PlayBean.Position, and calDuration treats both as milliseconds.
        /// </summary>
        private VISTA_Track playTrackBar;
        private VISTA_Track volumeBar;
        private Label labelFile;
        private Label labelTitle;
        private Label labelSinger;
        private Label labelTime;
        private Label labelTotalTiem;
        private CommonButton btnPlay;
        private CommonButton btnPause;
        private CommonButton btnExit;
        private CommonButton btnClose;

        private Header mHeader;
        private PictureBox pic;
        private Panel panelTop;
        private Panel panelBottom;
        private Panel panelSoundBar;
        private PictureBox pictureBox; 
        /// <summary>
        /// True when the image layout was built. Position updates then skip the volume, seek and
        /// button handling, because the image layout never creates those controls.
        /// </summary>
        private bool RemoteTypeImage = false;
        /// <summary>
        /// Set while the user drags the volume thumb, so polled volume values do not pull the thumb
        /// away from the pointer.
        /// </summary>
        private bool moveVolume = false;
        /// <summary>
        /// Same as moveVolume, but for the seek thumb against polled positions.
        /// </summary>
        private bool moveSeek = false;
        private MediaBean mBean;
        /// <summary>
        /// Set once a real image from the bean is shown. Message 3 uses it to load a late-arriving
        /// image only once.
        /// </summary>
        private bool readImg = false;
        private bool bPause = false;
        /// <summary>
        /// Set by closeDialog and reported by isFinish.
        /// </summary>
        private bool bFinish = false;
        /// <summary>
        /// True from construction until closeDialog runs. Reported by isVisible.
        /// </summary>
        private bool bVisible = false;
        /// <summary>
        /// Loop condition of requestPositionRun. Cleared by closeDialog and Dispose.
        /// </summary>
        private bool mKeep = true;

        /// <summary>
        /// Attached to RequestCurrentMediaInfo when playback runs with an unknown duration. The
        /// owner must assign it before position updates arrive.
        /// </summary>
        public RemoteMediaPopup.hostThumbEventHandler remotehandler;
        /// <summary>
        /// Handed to every position request as its tcpHandler.
        /// </summary>
        public TcpServer.tcpEventHandler eventHandler;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Builds the fixed-size player layout from mBean. The sound bar and the bottom control
        /// panel stay hidden while Duration is 0, and message 3 shows them once a positive duration
        /// is known.
        /// </summary>
        public void setMediaLayout()
        {
            // Decodes the header payload only to read the peer nickname shown in the top bar.
            DataBean db = new DataBean();
            db.setBytes(mHeader.getData());

            Size = new Size(common.LayoutAxis.MREMOTE_WINDOW_X, common.LayoutAxis.MREMOTE_WINDOW_Y);
            BackColor = Color.FromArgb(common.LayoutAxis.COLOR_REMOTE_RED, common.LayoutAxis.COLOR_REMOTE_GREEN, common.LayoutAxis.COLOR_REMOTE_BLUE);
            Focus();

            panelTop = new Panel();
            panelTop.Location = new Point(0, 0);
            panelTop.BackColor = Color.Black;
            panelTop.Size = new Size(common.LayoutAxis.MREMOTE_WINDOW_X, common.LayoutAxis.PANEL_REMOTE_TOP_LOCATION_Y);
            Controls.Add(panelTop);

            labelFile = new Label();
            labelFile.Location = new Point(0, 0);
            labelFile.Size = new Size(common.LayoutAxis.MREMOTE_WINDOW_X, common.LayoutAxis.PANEL_REMOTE_TOP_LOCATION_Y);
            labelFile.Font = new Font("맑은 고딕", 9 * common.Const.DPI_WEIGHT, FontStyle.Regular);
            labelFile.ForeColor = Color.FromArgb(0x99, 0x99, 0x99);
            labelFile.Text = Resources.running_remotemode + " ( " + db.getNickname() + " )";
            labelFile.TextAlign = ContentAlignment.MiddleCenter;
            panelTop.Controls.Add(labelFile);

            btnClose = new CommonButton();
            btnClose.Location = new Point(316, 3);
            btnClose.Size = new Size(19, 16);
            btnClose.setImage(Resources.close_nor, Resources.close_over, Resources.close_sel, Resources.close_sel);
            btnClose.BtnHandler += new CommonButton.BtnEventHandler(closeDialog);
            // The close button is a child of labelFile, so x 316 is measured inside that label.
            labelFile.Controls.Add(btnClose);

            panelSoundBar = new Panel();
            panelSoundBar.Location = new Point(0, 28);
            panelSoundBar.Size = new Size(common.LayoutAxis.MREMOTE_WINDOW_X, 58);
            Controls.Add(panelSoundBar);

            volumeBar = new VISTA_Track();
            volumeBar.Location = new Point(41, 30);
            volumeBar.Size = new Size(252, 19);
            volumeBar.Margin = new Padding(0, 0, 0, 0);
            // The volume range comes from the peer, so volumeBar positions map directly to the
            // values sent in ACTION_VOLUMETO.
            volumeBar.Maximum = mBean.MaxVolume;
            volumeBar.Minimum = 0;
            volumeBar.Value = mBean.Volume;
            volumeBar.MinimumSize = new Size(18, 18);
            volumeBar.TrackBarChanged += new MouseEventHandler(VolumeBarChanged);
            panelSoundBar.Controls.Add(volumeBar);

            PictureBox low = new PictureBox();
            low.Image = Resources.sound_low;
            low.Location = new Point(14, 23);
            low.SizeMode = PictureBoxSizeMode.CenterImage;
            low.Size = new Size(32, 32);
            panelSoundBar.Controls.Add(low);

            PictureBox high = new PictureBox();
            high.Image = Resources.sound_high;
            high.Location = new Point(Convert.ToInt32(common.LayoutAxis.MREMOTE_WINDOW_X - 46), 23);
            high.SizeMode = PictureBoxSizeMode.CenterImage;
            high.Size = new Size(32, 32);
            panelSoundBar.Controls.Add(high);

            // With no known duration the volume controls are hidden. A later position message with
            // a positive Duration shows them again.
            if (mBean.Duration == 0)
            {
                panelSoundBar.Visible = false;
            }

            pictureBox = new PictureBox();
            pictureBox.Location = new Point(41, 103);
            pictureBox.Size = new Size(252, 252);
            pictureBox.Image = Resources.music_frame;
            Controls.Add(pictureBox);

            pic = new PictureBox();
            pic.Location = new Point(2, 2);
            pic.Size = new Size(248, 248);
            pic.SizeMode = PictureBoxSizeMode.StretchImage;
            pic.BackColor = Color.FromArgb(common.LayoutAxis.COLOR_REMOTE_RED, common.LayoutAxis.COLOR_REMOTE_GREEN, common.LayoutAxis.COLOR_REMOTE_BLUE);
            pictureBox.Controls.Add(pic);
                        
            // Must run after pic exists, because setPicImage writes pic.Image and pic.SizeMode.
            setPicImage(mBean);
            
            labelTitle = new Label();
            labelTitle.Location = new Point(41, 369);
            labelTitle.Size = new Size(252, 21);
            labelTitle.Font = new Font("맑은 고딕", 12 * common.Const.DPI_WEIGHT, FontStyle.Regular);
            labelTitle.ForeColor = Color.FromArgb(255, 255, 255);
            labelTitle.Text = mBean.getTitle();
            labelTitle.AutoEllipsis = true;
            labelTitle.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(labelTitle);

            labelSinger = new Label();
            labelSinger.Location = new Point(41, 394);
            labelSinger.Size = new Size(252, 17);
            labelSinger.Font = new Font("맑은 고딕", 10 * common.Const.DPI_WEIGHT, FontStyle.Regular);
            labelSinger.ForeColor = Color.FromArgb(108, 117, 121);
            labelSinger.Text = mBean.getSinger();
            labelSinger.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(labelSinger);

            Label lineZero = new Label();
            lineZero.Location = new Point(0, common.LayoutAxis.MREMOTE_WINDOW_Y - 121);
            lineZero.Size = new Size(common.LayoutAxis.MREMOTE_WINDOW_X, 1);
            lineZero.BackColor = Color.FromArgb(0, 0, 0);

            panelBottom = new Panel();
            panelBottom.Location = new Point(0, common.LayoutAxis.MREMOTE_WINDOW_Y - 120);
            panelBottom.BackgroundImage = Resources.pattern;
            panelBottom.Size = new Size(common.LayoutAxis.MREMOTE_WINDOW_X, 120);
            Controls.Add(panelBottom);

            playTrackBar = new VISTA_Track();
            playTrackBar.Location = new Point(15, 13);
            playTrackBar.Size = new Size(305, 19);
            playTrackBar.Margin = new Padding(0,0,0,0);
            playTrackBar.Maximum = mBean.Duration;
            playTrackBar.Minimum = 0;
            playTrackBar.MinimumSize = new Size(18, 18);
            playTrackBar.ValueChanged += new EventHandler(PlayTracBarValueChanged);
            playTrackBar.TrackBarChanged += new MouseEventHandler(TrackBarChanged);
            panelBottom.Controls.Add(playTrackBar);

            labelTime = new Label();
            labelTime.Location = new Point(12, 33);
            labelTime.Size = new Size(60, 17);
            labelTime.Font = new Font("맑은 고딕", 9 * common.Const.DPI_WEIGHT, FontStyle.Regular);
            labelTime.ForeColor = Color.FromArgb(108, 117, 121);
            labelTime.Text = "00:00";
            labelTime.TextAlign = ContentAlignment.MiddleLeft;
            panelBottom.Controls.Add(labelTime);

            labelTotalTiem = new Label();
            labelTotalTiem.Location = new Point(common.LayoutAxis.MREMOTE_WINDOW_X - 72, 33);
            labelTotalTiem.Size = new Size(60, 17);
            labelTotalTiem.Font = new Font("맑은 고딕", 9 * common.Const.DPI_WEIGHT, FontStyle.Regular);
            labelTotalTiem.ForeColor = Color.FromArgb(108, 117, 121);
            labelTotalTiem.Text = calDuration(mBean.Duration);
            labelTotalTiem.TextAlign = ContentAlignment.MiddleRight;
            panelBottom.Controls.Add(labelTotalTiem);

            btnPlay = new CommonButton();
            // Play and pause share one location. Message 3 toggles their visibility from the
            // peer's playing state.
            btnPlay.Location = new Point(141, 52);
            btnPlay.Size = new Size(52, 52);
            btnPlay.setImage(Resources.play_nor, Resources.play_over, Resources.play_sel, Resources.play_sel);
            btnPlay.KEEP_PRESS = false;
            btnPlay.BtnHandler += new CommonButton.BtnEventHandler(playBtnClick);
            panelBottom.Controls.Add(btnPlay);

            btnPause = new CommonButton();
            btnPause.Location = new Point(141, 52);
            btnPause.Size = new Size(52, 52);
            btnPause.setImage(Resources.stop_nor, Resources.stop_over, Resources.stop_sel, Resources.stop_sel);
            btnPause.KEEP_PRESS = false;
            btnPause.BtnHandler += new CommonButton.BtnEventHandler(pauseBtnClick);
            panelBottom.Controls.Add(btnPause);

            btnExit = new CommonButton();
            btnExit.Location = new Point(common.LayoutAxis.MREMOTE_WINDOW_X - 35, 87);
            btnExit.Size = new Size(28, 28);
            btnExit.setImage(Resources.icon_quit_nor, Resources.icon_quit_sel, Resources.icon_quit_sel, Resources.icon_quit_sel);
            btnExit.BtnHandler += new CommonButton.BtnEventHandler(exitBtnClick);
            panelBottom.Controls.Add(btnExit);

            if (mBean.Duration == 0)
            {
                panelBottom.Visible = false;
            }

            // Transparent backgrounds let the Resources.pattern background of panelBottom show
            // around these controls.
            labelTime.BackColor = Color.Transparent;
            labelTotalTiem.BackColor = Color.Transparent;
            btnPlay.BackColor = Color.Transparent;
            btnPause.BackColor = Color.Transparent;
            btnExit.BackColor = Color.Transparent;
        }

        /// <summary>
        /// Builds the image viewer, sizing the control to the image. Width and height are each
        /// clamped to the IREMOTE_PIC min/max range. The total height adds the top bar and a
        /// 90-pixel title bar. For example, an image height within range of 300 gives 300 + 90 +
        /// PANEL_REMOTE_TOP_LOCATION_Y.
        /// </summary>
        public void setImageLayout()
        {
            DataBean db = new DataBean();
            db.setBytes(mHeader.getData());

            int winX = common.LayoutAxis.IREMOTE_PIC_MIN_X;
            int winY = common.LayoutAxis.IREMOTE_PIC_MIN_Y;
            Image img = Resources.image;
            PictureBoxSizeMode mode = PictureBoxSizeMode.CenterImage;

            // With no image bytes, the placeholder Resources.image is centred at the minimum size.
            // readImg stays false, so message 3 can load the picture later.
            if (mBean.ImageSize > 0)
            {
                readImg = true;
                img = mBean.getImage();

                // Width and height are clamped separately. If either exceeds its maximum, Zoom
                // mode fits the image into the clamped box while keeping its aspect ratio.
                if (img.Width > common.LayoutAxis.IREMOTE_PIC_MAX_X)
                {
                    mode = PictureBoxSizeMode.Zoom;
                    winX = common.LayoutAxis.IREMOTE_PIC_MAX_X;
                }
                else if (img.Width < common.LayoutAxis.IREMOTE_PIC_MIN_X)
                {
                    winX = common.LayoutAxis.IREMOTE_PIC_MIN_X;
                }
                else
                {
                    winX = img.Width;
                }

                if (img.Height > common.LayoutAxis.IREMOTE_PIC_MAX_Y)
                {
                    mode = PictureBoxSizeMode.Zoom;
                    winY = common.LayoutAxis.IREMOTE_PIC_MAX_Y;
                }
                else if (img.Height < common.LayoutAxis.IREMOTE_PIC_MIN_Y)
                {
                    winY = common.LayoutAxis.IREMOTE_PIC_MIN_Y;
                }
                else
                {
                    winY = img.Height;
                }
            }

            // Width and Height below repeat the values just set through Size.
            Size = new Size(winX, winY + 90 + common.LayoutAxis.PANEL_REMOTE_TOP_LOCATION_Y);
            Width = winX;
            Height = winY + 90 + common.LayoutAxis.PANEL_REMOTE_TOP_LOCATION_Y;
            BackColor = Color.FromArgb(common.LayoutAxis.COLOR_REMOTE_RED, common.LayoutAxis.COLOR_REMOTE_GREEN, common.LayoutAxis.COLOR_REMOTE_BLUE);
            Focus();

            panelTop = new Panel();
            panelTop.Location = new Point(0, 0);
            panelTop.BackColor = Color.Black;
            panelTop.Size = new Size(winX, common.LayoutAxis.PANEL_REMOTE_TOP_LOCATION_Y);
            Controls.Add(panelTop);

            labelFile = new Label();
            labelFile.Location = new Point(0, 0);
            labelFile.Size = new Size(winX, common.LayoutAxis.PANEL_REMOTE_TOP_LOCATION_Y);
            labelFile.Font = new Font("맑은 고딕", 9 * common.Const.DPI_WEIGHT, FontStyle.Regular);
            labelFile.ForeColor = Color.FromArgb(0x99, 0x99, 0x99);
            labelFile.Text = Resources.running_remotemode + " ( " + db.getNickname() + " )";
            labelFile.TextAlign = ContentAlignment.MiddleCenter;
            panelTop.Controls.Add(labelFile);

            btnClose = new CommonButton();
            // Keeps the close button 19 pixels from the right edge at any clamped width.
            btnClose.Location = new Point(winX - 19, 3);
            btnClose.Size = new Size(19, 16);
            btnClose.setImage(Resources.close_nor, Resources.close_over, Resources.close_sel, Resources.close_sel);
            btnClose.BtnHandler += new CommonButton.BtnEventHandler(closeDialog);
            labelFile.Controls.Add(btnClose);

            pic = new PictureBox();
            pic.Location = new Point(0, common.LayoutAxis.PANEL_REMOTE_TOP_LOCATION_Y);
            pic.Size = new Size(winX, winY);
            pic.SizeMode = mode;
            pic.Image = img;
            Controls.Add(pic);
            
            panelBottom = new Panel();
            panelBottom.Location = new Point(0, winY + common.LayoutAxis.PANEL_REMOTE_TOP_LOCATION_Y);
            panelBottom.Size = new Size(winX, 90);
            panelBottom.BackColor = Color.FromArgb(0x18, 0x1B, 0x1C);
            Controls.Add(panelBottom);

            labelTitle = new Label();
            labelTitle.Location = new Point(0, 0);
            labelTitle.Size = new Size(winX, 90);
            labelTitle.Font = new Font("맑은 고딕", 12 * common.Const.DPI_WEIGHT, FontStyle.Regular);
            labelTitle.ForeColor = Color.FromArgb(255, 255, 255);
            labelTitle.Text = mBean.getTitle();
            labelTitle.TextAlign = ContentAlignment.MiddleCenter;
            panelBottom.Controls.Add(labelTitle);

            btnExit = new CommonButton();
            // The exit button is a child of labelTitle, so its position is relative to the
            // 90-pixel title label.
            btnExit.Location = new Point(winX - 35, 55);
            btnExit.Size = new Size(28, 28);
            btnExit.setImage(Resources.icon_quit_nor, Resources.icon_quit_sel, Resources.icon_quit_sel, Resources.icon_quit_sel);
            btnExit.BtnHandler += new CommonButton.BtnEventHandler(exitBtnClick);
            labelTitle.Controls.Add(btnExit);
        }

        /// <summary>
        /// Shows the bean's own image stretched into the frame when bytes exist. Otherwise it picks
        /// a centred placeholder by Ready: 1 or 11 gives the image icon, 2 or 12 the music icon,
        /// and 3 or 13 the video icon. Any other Ready value leaves pic.Image as it was.
        /// </summary>
        private void setPicImage(MediaBean bean)
        {
            if (bean.ImageSize > 0)
            {
                readImg = true;                
                pic.Image = bean.getImage();
                pic.SizeMode = PictureBoxSizeMode.StretchImage;
            }
            else
            {
                pic.SizeMode = PictureBoxSizeMode.CenterImage;

                if (bean.Ready == 1)
                {
                    pic.Image = Resources.image;
                }
                else if (bean.Ready == 2)
                {
                    pic.Image = Resources.music;
                }
                else if (bean.Ready == 3)
                {
                    pic.Image = Resources.video;
                }
                else if (bean.Ready == 11)
                {
                    pic.Image = Resources.image;
                }
                else if (bean.Ready == 12)
                {
                    pic.Image = Resources.music;
                }
                else if (bean.Ready == 13)
                {
                    pic.Image = Resources.video;
                }
            }
        }

        /// <summary>
        /// ex. bean = new MediaBean(); Not DataBean
        /// </summary>
        /// <param name="mediabean"></param>
        /// <param name="header"></param>
        public RemoteMediaPopup(object mediabean, Header header)
        {
            // Runs first so the autoscale settings apply before any child controls are added.
            InitializeComponent();

            // These styles make painting double-buffered and done by the control, which limits
            // flicker when the layout is rebuilt.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer, true);
            this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);

            bVisible = true;
            mHeader = header;
            // The argument must be a MediaBean, not a DataBean, or this cast throws
            // InvalidCastException.
            mBean = (MediaBean)mediabean;

            // A positive MaxVolume is the only test used to choose the player layout over the
            // image layout.
            if (mBean.MaxVolume > 0)
            {
                RemoteTypeImage = false;
                setMediaLayout();
            }
            else
            {
                RemoteTypeImage = true;
                setImageLayout();
            }

            // Polling starts only after the layout exists, because its replies update those
            // controls.
            requestPosition();
        }

        /// <summary>
        /// Replaces the header and bean, discards every child control and rebuilds the matching
        /// layout from scratch.
        /// </summary>
        public void updateInfo(object bean, Header header)
        {
            mHeader = header;
            mBean = (MediaBean)bean;
            
            if (mBean.MaxVolume > 0)
            {
                RemoteTypeImage = false;
                Controls.Clear();
                setMediaLayout();

                // For player beans with Duration of at least 0 and Ready below 10, message 5 is
                // queued. It resets the elapsed time and syncs the volume thumb once the UI thread
                // processes it.
                if (mBean.Duration >= 0)
                {
                    if (mBean.Ready < 10)
                    {
                        updateUI(5, bean);
                    }
                }
            }
            else
            {
                Controls.Clear();
                RemoteTypeImage = true;
                setImageLayout();
            }

            // Forces an immediate repaint of the rebuilt layout.
            Refresh();
        }
                
        /// <summary>
        /// Safe to call from any thread, and passed as the reply handler to the request classes.
        /// BeginInvoke queues ThreadProcUpdateUI on the UI thread and returns without waiting. If
        /// the control has no window handle, BeginInvoke throws, and the exception is only logged.
        /// </summary>
        public void updateUI(int message, object obj)
        {
            try
            {
                UIDelegate uidel = new UIDelegate(this.ThreadProcUpdateUI);
                object[] objArray1 = new object[] { message, obj };
                base.BeginInvoke(uidel, objArray1);
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Concat(new object[] { ex }), this.ToString());
            }
        }

        /// <summary>
        /// Runs on the UI thread. Code 2 closes, code 3 applies a PlayBean position reply, and code
        /// 5 refreshes the labels, track range and artwork from mBean. Codes 1, 4 and 6 do nothing.
        /// </summary>
        private void ThreadProcUpdateUI(int message, object obj)
        {
            int what = message;
            switch (what)
            {
                case 1://Thumbnail
                    break;

                case 2://Close
                    closeDialog();
                    break;

                case 5://Information
                    // Only the volume comes from the message object. The text and duration are
                    // read from the field mBean.
                    MediaBean mediaBean = (MediaBean)obj;

                    labelTitle.Text = mBean.getTitle();
                    labelSinger.Text = mBean.getSinger();
                    labelTotalTiem.Text = calDuration(mBean.Duration);

                    playTrackBar.Maximum = mBean.Duration;
                    labelTime.Text = "00:00";

                    setPicImage(mBean);
                    
                    // Skipped while the user is dragging, so the thumb does not jump back.
                    if (!moveVolume)
                    {
                        volumeBar.Value = mediaBean.Volume;
                    }

                    break;

                case 3://Postion
                    if (!RemoteTypeImage)
                    {
                        // Shows again the panels that setMediaLayout hid for a zero duration.
                        if (mBean.Duration > 0)
                        {
                            panelSoundBar.Visible = true;
                            panelBottom.Visible = true;
                        }

                        PlayBean play = (PlayBean)obj;

                        if (!moveVolume)
                        {
                            volumeBar.Value = play.Volume;
                        }

                        if (!moveSeek)
                        {
                            playTrackBar.Value = play.Position;
                        }

                        // Elapsed time updates even during a seek drag. Only the thumb is held
                        // back.
                        labelTime.Text = calDuration(play.Position);

                        if (play.isPlaying())
                        {
                            btnPlay.Visible = false;
                            btnPause.Visible = true;

                            // Playing with an unknown duration triggers a full media-info request
                            // on a new thread. This repeats on every position reply until Duration
                            // becomes positive.
                            if (mBean.Duration == 0)
                            {
                                RequestCurrentMediaInfo tr = new RequestCurrentMediaInfo(mHeader.getIp(), mHeader.getUid(), true);
                                tr.handler += new RequestCurrentMediaInfo.hostThumbEventHandler(remotehandler);
                                Thread t = new Thread(new ThreadStart(tr.run));
                                t.Start();
                            }
                        }
                        else
                        {
                            btnPlay.Visible = true;
                            btnPause.Visible = false;
                        }
                    }

                    // Picks up image bytes that arrived after the layout was built. readImg makes
                    // this happen once.
                    if (!readImg && mBean.ImageSize > 0)
                    {
                        if (!RemoteTypeImage)
                        {
                            readImg = true;

                            setPicImage(mBean);
                        }
                        else
                        {
                            readImg = true;
                            pic.Image = mBean.getImage();

                            // Zooms when the picture is larger than the minimum box in either
                            // dimension, so it fits the control.
                            if (pic.Image.Width > common.LayoutAxis.IREMOTE_PIC_MIN_X || pic.Image.Height > common.LayoutAxis.IREMOTE_PIC_MIN_Y)
                            {
                                pic.SizeMode = PictureBoxSizeMode.Zoom;
                            }
                        }
                    }
                    break;

                case 4:
                    break;

                case 6://Current Status Image Music or Video

                    break;
            }
        }

        private void requestPosition()
        {
            // This is a background thread, so it does not keep the process alive. It polls until
            // closeDialog or Dispose clears mKeep.
            Thread thread = new Thread(new ThreadStart(this.requestPositionRun));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Each pass starts a new position request on its own thread and sleeps a second without
        /// waiting for the reply. Slow replies can therefore overlap. mKeep is only checked between
        /// sleeps, so the loop can run about one more second after closing.
        /// </summary>
        private void requestPositionRun()
        {
            while (mKeep)
            {
                // A new request object is built each pass with the current mHeader, so a header
                // swapped by updateInfo takes effect on the next poll.
                RequestCurrentPostion thumbnail = new RequestCurrentPostion(mHeader.getIp(), mHeader.getUid());
                thumbnail.handler += new RequestCurrentPostion.hostThumbEventHandler(updateUI);
                thumbnail.tcpHandler = this.eventHandler;

                Thread t = new Thread(new ThreadStart(thumbnail.run));
                t.Start();
                try
                {
                    Thread.Sleep(1000);
                }
                catch (Exception e)
                {
                }
            }
        }

        /// <summary>
        /// calDuration
        /// 재생 시간에 따른 초를  시간분초로 변환한다.
        /// </summary>
        /// <param name="ndur"></param>
        /// <returns></returns>
        public string calDuration(Int32 ndur)
        {
            long lseconds = ndur / 1000;
            long lMinutes = 0;
            long lHours = 0;
            long lDays = 0;
            String sLhours = "";

            if (lseconds >= 60)
            {
                lMinutes = lseconds / 60;
                lseconds = lseconds % 60;
            }

            if (lMinutes >= 60)
            {
                lHours = lMinutes / 60;
                lMinutes = lMinutes % 60;
            }

            if (lHours >= 24)
            {
                lDays = lHours / 24;
                lHours = lHours % 24;
            }

            if (lHours > 0)
            {
                sLhours = String.Format("{0:00}:{1:00}:{2:00}", lHours, lMinutes, lseconds);
            }
            else
            {
                sLhours = String.Format("{0:00}:{1:00}", lMinutes, lseconds);
            }

            return sLhours;
        }

        /// <summary>
        /// Sends ACTION_FINISH on a new thread and closes at once, without waiting for the peer's
        /// reply.
        /// </summary>
        private void exitBtnClick(Object sender, CommCtrlArgs args)
        {
            ExecuteActionClient excuteAction = new ExecuteActionClient(mHeader.getIp(), mHeader.getUid(), "ACTION_FINISH");
            excuteAction.handler += new ExecuteActionClient.hostThumbEventHandler(updateUI);

            Thread t = new Thread(new ThreadStart(excuteAction.run));
            t.Start();

            closeDialog();
        }

        /// <summary>
        /// Only sends the command. The play/pause buttons swap on the next position reply that
        /// reports the new state.
        /// </summary>
        private void playBtnClick(Object sender, CommCtrlArgs args)
        {
            ExecuteActionClient excuteAction = new ExecuteActionClient(mHeader.getIp(), mHeader.getUid(), "ACTION_PLAY");
            excuteAction.handler += new ExecuteActionClient.hostThumbEventHandler(updateUI);

            Thread t = new Thread(new ThreadStart(excuteAction.run));
            t.Start();
        }

        private void pauseBtnClick(Object sender, CommCtrlArgs args)
        {
            ExecuteActionClient excuteAction = new ExecuteActionClient(mHeader.getIp(), mHeader.getUid(), "ACTION_PAUSE");
            excuteAction.handler += new ExecuteActionClient.hostThumbEventHandler(updateUI);

            Thread t = new Thread(new ThreadStart(excuteAction.run));
            t.Start();
        }

        /// <summary>
        /// Converts the pointer x into a value by dividing by the pixel width of one step, Width /
        /// (Maximum + 1). With width 252 and Maximum 15, one step is 15.75 px, so x = 100 gives 6.
        /// States 1 and 2 only move the thumb and set moveVolume. State 3 clears it and sends the
        /// final value.
        /// </summary>
        private void VolumeBarChanged(Object sender, MouseEventArgs e)
        {
            VISTA_Track track = (VISTA_Track)sender;
            int nValue = track.Value;
            int nState = track.TrackballState;

            if (nState == 1)
            {
                moveVolume = true;
                try
                {
                    // Any exception from this conversion or assignment is swallowed, leaving the
                    // previous value.
                    int nRealValue = (int)(e.X / (volumeBar.Width / (float)(volumeBar.Maximum + 1)));
                    volumeBar.Value = nRealValue;
                }
                catch (Exception ei)
                {
                }
            }
            else if (nState == 2)
            {
                moveVolume = true;
                try
                {
                    int nRealValue = (int)(e.X / (volumeBar.Width / (float)(volumeBar.Maximum + 1)));

                    volumeBar.Value = nRealValue;
                }
                catch (Exception ei)
                {
                }
            }
            else if (nState == 3)
            {
                moveVolume = false;
                try
                {
                    int nRealValue = (int)(e.X / (volumeBar.Width / (float)(volumeBar.Maximum + 1)));
                    volumeBar.Value = nRealValue;
                }
                catch (Exception ei)
                {
                }

                // The value after the last assignment is sent, e.g. "ACTION_VOLUMETO:6".
                ExecuteActionClient excuteAction = new ExecuteActionClient(mHeader.getIp(), mHeader.getUid(), "ACTION_VOLUMETO:" + volumeBar.Value);
                excuteAction.handler += new ExecuteActionClient.hostThumbEventHandler(updateUI);

                Thread t = new Thread(new ThreadStart(excuteAction.run));
                t.Start();
            }
        }

        /// <summary>
        /// Same pointer mapping as VolumeBarChanged, over the duration range. With width 305 and
        /// Duration 180,000, x = 152 maps to about 89,700. States 1 and 2 set moveSeek, and state 3
        /// clears it and sends the seek.
        /// </summary>
        private void TrackBarChanged(Object sender, MouseEventArgs e)
        {
            VISTA_Track track = (VISTA_Track)sender;
            int nValue = track.Value;
            int nState = track.TrackballState;

            if (nState == 1)
            {
                moveSeek = true;
                try
                {
                    int nRealValue = (int)(e.X / (playTrackBar.Width / (float)(playTrackBar.Maximum + 1)));
                    playTrackBar.Value = nRealValue;
                }
                catch (Exception ei)
                {
                }
            }
            else if (nState == 2)
            {
                moveSeek = true;
                try
                {
                    int nRealValue = (int)(e.X / (playTrackBar.Width / (float)(playTrackBar.Maximum + 1)));

                    playTrackBar.Value = nRealValue;
                }
                catch (Exception ei)
                {
                }
            }
            else if (nState == 3)
            {
                moveSeek = false;
                try
                {
                    int nRealValue = (int)(e.X / (playTrackBar.Width / (float)(playTrackBar.Maximum + 1)));
                    playTrackBar.Value = nRealValue;
                }
                catch (Exception ei)
                {
                }

                // Sent only when the drag state reaches 3, so intermediate drag positions never
                // reach the peer.
                ExecuteActionClient excuteAction = new ExecuteActionClient(mHeader.getIp(), mHeader.getUid(), "ACTION_SEEKTO:" + playTrackBar.Value);
                excuteAction.handler += new ExecuteActionClient.hostThumbEventHandler(updateUI);

                Thread t = new Thread(new ThreadStart(excuteAction.run));
                t.Start();
            }
        }

        private void PlayTracBarValueChanged(Object sender, EventArgs e)
        {
            VISTA_Track track = (VISTA_Track)sender;
            int nValue = track.Value;
        }

        private void ValueChanged(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// True once closeDialog has run by either path.
        /// </summary>
        public bool isFinish()
        {
            return bFinish;
        }

        public bool isVisible()
        {
            return bVisible;
        }

        /// <summary>
        /// Handler form for the close button, matching CommonButton.BtnEventHandler. It forwards to
        /// the private overload.
        /// </summary>
        public void closeDialog(Object sender, CommCtrlArgs args)
        {
            mKeep = false;
            bFinish = true;

            closeDialog();
        }

        /// <summary>
        /// Stops the poll loop before closing, so no new requests start. MaskedDialog.CloseDialog
        /// is static, and any exception from it is caught. bVisible becomes false whether or not
        /// closing succeeded.
        /// </summary>
        private void closeDialog()
        {
            mKeep = false;
            bFinish = true;

            try
            {
                MaskedDialog.CloseDialog();
            }
            catch (Exception e)
            {
                Console.WriteLine("");
            }
            bVisible = false;
        }

        protected override void Dispose(bool disposing)
        {
            // Clears the poll flag so the background loop ends even if closeDialog was never
            // called.
            mKeep = false;
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Name = "RemoteMediaPopup";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Signature used to marshal updates through BeginInvoke in updateUI.
        /// </summary>
        private delegate void UIDelegate(int message, object obj);

        /// <summary>
        /// Public signature matching updateUI, for callers that forward replies into this control.
        /// </summary>
        public delegate void hostThumbEventHandler(int message, object obj);
    }
}
