/*
 * Tests the player and sending-list controls by driving their mouse handlers directly and pumping
 * the WinForms message loop until an expected state shows up. The tests cover several things: drag
 * seeking on the seek bar and clamping of its values, how buttons and labels look when selected or
 * focused, and a sending popup that renders rows, cancels sends and clears ended ones. They also
 * check that a remote media popup stops polling a local TCP server once disposed, and that overlay
 * pictures stay centred. Tests that pump wait through the shared Pump helper, which fails them
 * after five seconds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Manina.Windows.Forms;
using ZallaRia.bean;
using ZallaRia.common;
using ZallaRia.controls;
using ZallaRia.controlSeekbar;
using ZallaRia.popup;
using ZallaRia.Properties;
using Xunit;

namespace ZallaRia.Tests
{
    // The seek bar as the remote media popup drives it, the sending list as Form1 opens it, the
    // popups' polls and the overlays' placement.
    // Run alone: WinForms under Mono, one thread pumping at a time.
    [Collection("registry")]
    public class UiTests
    {
        /// <summary>
        /// Seek bar fixed at 305 px wide with a maximum of 60, so each of the 61 slots is 5 px.
        /// Every change event is recorded as "state:value" for the tests to compare.
        /// </summary>
        private class Track : VISTA_Track
        {
            public List<string> Seen = new List<string>();

            public Track()
            {
                Size = new System.Drawing.Size(305, 19);
                Maximum = 60;
                // RemoteMediaPopup's seek handler: Maximum + 1 slots across the bar (5 px each here).
                TrackBarChanged += (s, e) =>
                {
                    // Worked example: x 52 gives 52 / 5 = 10.4, truncated to 10. x 400 gives 80,
                    // which the Value setter is expected to clamp to 60.
                    Value = (int)(e.X / (Width / (float)(Maximum + 1)));
                    Seen.Add(TrackballState + ":" + Value);
                };
            }

            /// <summary>
            /// These helpers call the protected mouse handlers straight away, so no window or
            /// message loop is needed.
            /// </summary>
            public void Down(int x) { OnMouseDown(Left(x)); }
            public void Move(int x) { OnMouseMove(Left(x)); }
            public void Up(int x) { OnMouseUp(Left(x)); }
            /// <summary>
            /// Always a single left click at y 9, the middle of the 19 px bar; only x varies.
            /// </summary>
            public static MouseEventArgs Left(int x) { return new MouseEventArgs(MouseButtons.Left, 1, x, 9, 0); }
        }

        [Fact]
        public void DragOnTheTrackSeeksAndValuesAreClamped()
        {
            Track track = new Track();
            // A move before any press must not seek, so it adds nothing to Seen. The move after
            // release at the end is ignored the same way.
            track.Move(30);
            track.Down(52);
            track.Move(103);
            track.Move(400);
            // Releasing at -20 gives -4, which clamps to 0. State 3 marks the release, after 1 for
            // press and 2 for drag.
            track.Up(-20);
            track.Move(200);
            Assert.Equal(new[] { "1:10", "2:20", "2:60", "3:0" }, track.Seen);

            // The one-second poll assigns the device's position as it comes.
            track.Value = 90000;
            Assert.Equal(60, track.Value);
            track.Value = -5;
            Assert.Equal(0, track.Value);
            // New media with a shorter duration pulls the knob in.
            track.Value = 50;
            // Lowering the maximum below the current value must pull the value down to the new
            // maximum.
            track.Maximum = 30;
            Assert.Equal(30, track.Value);
        }

        [Fact]
        public void DragStartedOnTheKnobSeeksInTrackCoordinates()
        {
            Track track = new Track();
            track.Value = 30;
            // The knob is the bar's first child control and takes its own mouse events.
            Thumb knob = (Thumb)track.Controls[0];
            // Knob events are in knob coordinates. With the value at 30, a press at 9 reads 30,
            // and moving 50 px adds 10 slots to reach 40. The release at 9 again reads 40 because
            // the knob has followed the value.
            knob.onMouseDown(Track.Left(9));
            knob.onMouseMove(Track.Left(59));
            knob.onMouseUp(Track.Left(9));
            Assert.Equal(new[] { "1:30", "2:40", "3:40" }, track.Seen);
        }

        /// <summary>
        /// Runs DoEvents every 20 ms until the condition holds or five seconds pass. The final
        /// check then fails the test on timeout.
        /// </summary>
        private static void Pump(Func<bool> done)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done() && sw.ElapsedMilliseconds < 5000)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(done());
        }

        private static string Row(SendingListView list, int row)
        {
            Control.ControlCollection c = list.Controls[row].Controls;
            // Column 3 is skipped; the row is read as name, file, progress bar value and status
            // text.
            return c[0].Text + "|" + c[1].Text + "|" + ((LoadingBar)c[2]).Value + "|" + c[4].Text;
        }

        [Fact]
        public void ButtonsKeepTheirLookAndTakePressesWithoutHandlers()
        {
            // Reading a selection leaves the selected look; a dimmed button reads as dimmed.
            CategoryButton category = new CategoryButton(null, null, "Music");
            category.SELECTED = true;
            Assert.True(category.SELECTED);
            Assert.NotNull(category.BackgroundImage);
            HostButton host = new HostButton(0, "PC");
            host.SELECTED = true;
            Assert.True(host.SELECTED);
            Assert.NotNull(host.BackgroundImage);
            CommonButton common = new CommonButton();
            common.Dim = true;
            Assert.True(common.Dim);

            // Four distinct bitmaps let Assert.Same tell which slot of setImage the label is
            // showing.
            System.Drawing.Image[] im = Enumerable.Range(0, 4).Select(i => new System.Drawing.Bitmap(2, 2)).ToArray();
            SolrivioLabel label = new SolrivioLabel();
            label.setImage(im[0], im[1], im[2], im[3]);
            label.SELECTED = true;
            // Selected, the label shows the fourth image and does not count as focused.
            Assert.True(label.SELECTED && label.BackgroundImage == im[3] && !label.FOCUS && label.BackgroundImage == im[3]);
            label.SELECTED = false;
            Assert.Same(im[0], label.BackgroundImage);
            label.FOCUS = true;
            Assert.Same(im[1], label.BackgroundImage);
            label.FOCUS = false;
            Assert.Same(im[0], label.BackgroundImage);

            // A press on a control nobody listens to yet does nothing.
            common.Dim = false;
            // With no handlers attached, these presses must return without throwing.
            common.button_MouseDown(common, Track.Left(5));
            label.button_MouseDown(label, Track.Left(5));
            new SolrivioPictureBox().button_MouseDown(null, Track.Left(5));
        }

        [Fact]
        public void ImageViewShowsNothingOnceItsImageIsCleared()
        {
            Form form = new Form();
            ImageView view = new ImageView();
            form.Controls.Add(view);
            form.Show();
            System.Drawing.Image picture = new System.Drawing.Bitmap(4, 4);
            view.Image = picture;
            // The background may be applied asynchronously, so the loop is pumped until it
            // matches.
            Pump(() => ((Control)view).BackgroundImage == picture);
            view.Image = null;
            Pump(() => ((Control)view).BackgroundImage == null);
            form.Close();
        }

        [Fact]
        public void SendingPopupShowsRowsAndCancelsAllRunning()
        {
            SendingData data = new SendingData();
            // Index 0 of a count of 3 is shown as "(1/3)". Both the backslash path and the slash
            // path are reduced to their file name.
            data.add("127.0.0.2", "u1", "Phone", @"C:\pics\a.jpg", 0, 3);
            data.add("127.0.0.3", "u2", "Tablet", "/music/b.mp3", 1, 2);
            object[] got = null;
            SendingPopup popup = new SendingPopup(new Form(), data, (m, o, o1) => got = new[] { m, o, o1 });
            popup.CreateControl();
            SendingListView list = popup.Controls.OfType<SendingListView>().Single();
            Pump(() => list.Controls.Count == 2);

            data.update("u1", 40, 100);
            data.update("u2", 100, 100);
            data.Complete("u2");
            // Rows refresh from the popup's poll, so the test waits for the completed status to
            // render.
            Pump(() => list.Controls[1].Controls[4].Text == Resources.label_complete);
            Assert.Equal("Phone|a.jpg (1/3)|40|", Row(list, 0));
            Assert.Equal("Tablet|b.mp3 (2/2)|100|" + Resources.label_complete, Row(list, 1));

            // Cancel all asks first (a modal message box under Mono); the timer answers Yes.
            SolrivioLabel[] buttons = popup.Controls.OfType<SolrivioLabel>().OrderBy(b => b.Top).ToArray();
            System.Windows.Forms.Timer yes = new System.Windows.Forms.Timer();
            yes.Interval = 200;
            yes.Tick += (s, e) =>
            {
                // Every modal form gets Yes. The press below blocks until the box closes, which is
                // why the timer starts before it and stops after.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                    f.DialogResult = DialogResult.Yes;
            };
            yes.Start();
            buttons[0].button_MouseDown(buttons[0], Track.Left(5));
            yes.Stop();

            // Only the running send is cancelled; the completed one keeps its state and its label.
            Assert.Equal(SendingData.ResultStates.Cancel, data.get(0).state);
            Assert.Equal("Phone|a.jpg (1/3)|40|" + Resources.label_cancelled, Row(list, 0));
            Assert.Equal(SendingData.ResultStates.Complete, data.get(1).state);
            Assert.Equal("Tablet|b.mp3 (2/2)|100|" + Resources.label_complete, Row(list, 1));
            // The owner's callback receives 0, "ALL" and the sending data.
            Assert.Equal(new object[] { 0, "ALL", data }, got);

            // Close stops the poll, which then drops the ended sends from Form1's list.
            SolrivioLabel close = buttons[buttons.Length - 1];
            close.button_MouseDown(close, Track.Left(5));
            // The count falls to zero only when the poll's final pass removes the ended sends.
            Pump(() => data.getCount() == 0);

            // A popup disposed by its owner stops its poll as well.
            data.add("127.0.0.4", "u3", "Board", "/c.png", 0, 1);
            SendingPopup gone = new SendingPopup(new Form(), data, (m, o, o1) => { });
            gone.CreateControl();
            Pump(() => gone.Controls.OfType<SendingListView>().Single().Controls.Count == 1);
            data.Complete("u3");
            // Disposing without Close must still let the last poll clear the completed send.
            gone.Dispose();
            Pump(() => data.getCount() == 0);
        }

        [Fact]
        public void RemotePopupStopsPollingTheDeviceOnceDisposed()
        {
            // This PC's TcpSimple port stands in for the device; it logs the service of each poll.
            ServerManager servers = new ServerManager();
            servers.startTcpSimpleServer(new MyInfoBean(), null, arg => { });
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            // Server threads write log lines concurrently, so the capture is wrapped as
            // synchronized.
            Console.SetOut(TextWriter.Synchronized(log));
            try
            {
                Header device = new Header();
                device.setIp("127.0.0.1");
                device.setUid("600000000006");
                device.setData(new DataBean().getBytes());
                MediaBean shown = new MediaBean();
                shown.setTitle("beach.png");
                RemoteMediaPopup popup = new RemoteMediaPopup(shown, device);
                // Each poll of the device shows up as one log line with service 81.
                Func<int> polls = () => Regex.Matches(log.ToString(), @"getService\(\)=81").Count;
                Pump(() => polls() > 0);
                popup.Dispose();
                // The 1.5 s wait lets a poll already in flight finish. After that, 2.5 s must pass
                // with no new poll lines.
                Thread.Sleep(1500);
                int seen = polls();
                Thread.Sleep(2500);
                Assert.Equal(seen, polls());
            }
            finally
            {
                Console.SetOut(console);
                // Runs even when an assertion fails, restoring the console and freeing the server
                // port for other tests.
                servers.stop(ServerManager.SERVER_TCP_SIMPLE);
            }
        }

        [Fact]
        public void OverlaysKeepTheirPictureCentredWhenMoved()
        {
            ImageListView grid = new ImageListView();
            grid.Size = new Size(400, 300);
            NoFileForm nofile = new NoFileForm(grid);
            LoadingForm loading = new LoadingForm(grid);
            nofile.SetPosition(new Point(900, 700));
            loading.SetPosition(new Point(900, 700));
            // Reads the private "pic" field by reflection to get the picture box's location.
            Func<Form, Point> pic = f => ((PictureBox)f.GetType().GetField("pic", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f)).Location;
            // The 152 px no-file picture and the 140 px spinner, centred on the 400 x 300 form.
            Assert.Equal(new Point(124, 74), pic(nofile));
            // Worked numbers: (400 − 152) / 2 = 124 and (300 − 152) / 2 = 74; (400 − 140) / 2 =
            // 130 and (300 − 140) / 2 = 80. The far-off position does not shift them.
            Assert.Equal(new Point(130, 80), pic(loading));
        }
    }
}
