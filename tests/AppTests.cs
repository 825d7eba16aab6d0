/*
 * Drives the program's main window through one shared App whose trial began one day back, calling
 * its private handlers and fields by reflection and polling with App.WaitUntil for the work those
 * handlers finish later on the UI thread. All tests but the last reuse that window and its share
 * folder, so files and stored settings from one test are still there in the next, and list checks
 * use Contains where earlier files may remain. The expired-trial test starts a second App, which
 * deletes and rewrites the same registry keys the shared one was started from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Manina.Windows.Forms;
using ZallaRia.bean;
using ZallaRia.common;
using ZallaRia.controls;
using ZallaRia.hostfinder;
using ZallaRia.layout;
using ZallaRia.popup;
using Xunit;

namespace ZallaRia.Tests
{
    // The own-machine jobs, through the main window as the program runs it.
    [Collection("registry")]
    [TestCaseOrderer("ZallaRia.Tests.ExpiredLast", "ZallaRia.Tests")]
    public class AppTests
    {
        /// <summary>
        /// Null until the first Running call; after that it is never replaced or closed, so every
        /// test talks to the same window and share.
        /// </summary>
        static App app;

        /// <summary>
        /// The first call pays for the whole start-up and the wait after it; later calls return at
        /// once with the window as earlier tests left it.
        /// </summary>
        static App Running()
        {
            if (app == null)
            {
                // One day back is 86,400,000 ms before now, which StartShowsThisPcAndTrialDays
                // expects to read as 29 days left.
                app = new App(1);
                // The form's load ends 2 s after it is shown, reading the stored name again: wait for it.
                Assert.True(App.WaitUntil(() => app.Get<Thread>("mLocalContentListUiThread") != null));
            }
            return app;
        }

        /// <summary>
        /// File names without folders, sorted so a check does not depend on the grid's order;
        /// duplicates are kept, which the delete test relies on to see items appended twice.
        /// </summary>
        static string[] Listed(App a)
        {
            ImageListView grid = a.Get<ImageListView>("imageListView");
            return grid.Items.Cast<ImageListViewItem>().Select(i => Path.GetFileName(i.FileName)).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void StartShowsThisPcAndTrialDays()
        {
            App a = Running();
            HostPanel hosts = a.Get<HostPanel>("hostPanel");
            // Polled because the host panel fills after start-up; the active host is this PC once
            // its header uid equals the uid kept in Preference.
            Assert.True(App.WaitUntil(() => hosts.ActiveHost != null && new Preference().Uid == hosts.ActiveHost.HEADER.getUid()));
            // labelTrial is private to TopPanel, so it is read by reflection from the window's
            // topPanel field.
            Control trial = (Control)typeof(TopPanel).GetField("labelTrial", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(a.Get<TopPanel>("topPanel"));
            Assert.Equal("29" + Properties.Resources.label_day, trial.Text);
            // With one day used, the certification popup must not be open.
            Assert.False(a.Get<PopupManager>("mPopupMgr").isVisible(PopupManager.POPUP_DORTEREL_CERTIFICATION));
        }

        [Fact]
        public void CategoryShowsShareFilesOfThatCategory()
        {
            App a = Running();
            Fixtures.Png(Path.Combine(a.Share, "beach.png"), 40, 30);
            Fixtures.Wav(Path.Combine(a.Share, "song.wav"), 1);
            // Ui uses Invoke, so the category switch has run when it returns, but the grid fills
            // later; hence the polling that follows.
            a.Ui(() => a.Form.categoryEventHandler(Const.CATEGORY_MUSIC));
            // SequenceEqual needs song.wav alone, so no image file, this one or one left by
            // another test, may show under music.
            Assert.True(App.WaitUntil(() => Listed(a).SequenceEqual(new[] { "song.wav" })));
            a.Ui(() => a.Form.categoryEventHandler(Const.CATEGORY_IMAGE));
            Assert.True(App.WaitUntil(() => Listed(a).Contains("beach.png") && !Listed(a).Contains("song.wav")));
        }

        [Fact]
        public void DroppedFilesAreCopiedIntoShare()
        {
            App a = Running();
            a.Ui(() => a.Form.categoryEventHandler(Const.CATEGORY_IMAGE));
            // CreateDirectory returns the existing folder when an earlier run made it, so the drop
            // files are simply written again.
            string outside = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "zr-drop")).FullName;
            string[] dropped = { Fixtures.Png(Path.Combine(outside, "drop1.png"), 10, 10), Fixtures.Png(Path.Combine(outside, "drop2.png"), 10, 10) };
            // The drop handler first asks on the warning dialog; answering OK lets the copy into
            // the share go ahead. The null is the sender argument.
            a.Answer(true, DialogResult.OK, "fileDragDrop", null, new DropFileEventArgs(0, dropped));
            Assert.True(App.WaitUntil(() => File.Exists(Path.Combine(a.Share, "drop1.png")) && File.Exists(Path.Combine(a.Share, "drop2.png"))));
            Assert.True(App.WaitUntil(() => Listed(a).Contains("drop1.png")));
            // A file reported as newly added (index -1) is listed once.
            string added = Fixtures.Png(Path.Combine(outside, "added.png"), 10, 10);
            a.Form.threadUIDelegate(Const.ImageListViewMsg.LOCAL_LIST_VIEW_UPDATE, new[] { added }, -1, Const.CATEGORY_IMAGE);
            // This overload of Assert.Single passes only when exactly one listed name equals
            // added.png, so a second entry for the same file fails it.
            Assert.Single(Listed(a), "added.png");

            // A file that fails to copy (it is gone) removes no earlier copy, renamed or not.
            string gone = Path.Combine(outside, "gone.png");
            // gone.png is never created, so this copy has nothing to read; any exception thrown
            // here fails the test.
            new FileCopier(a.Form).FileCopy(new CopyBean { Files = new[] { gone }, DestPath = a.Share });
            FileCopier renaming = new FileCopier(a.Form);
            // The private copy choice is set directly to RENAME, so drop1.png, already in the
            // share, is written as drop1[0].png.
            typeof(FileCopier).GetField("mCopyType", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(renaming, new CopyTypeBean { CheckBox = true, CopyType = Const.CopyType.RENAME });
            renaming.FileCopy(new CopyBean { Files = new[] { dropped[0], gone }, DestPath = a.Share });
            // drop1[0].png was copied before gone.png failed in the same batch, and it must still
            // be there.
            Assert.True(File.Exists(Path.Combine(a.Share, "drop1[0].png")));
            // A cancelled copy lets go of its source.
            FileCopier.CancelCopy(true);
            try { new FileCopier(a.Form).FileCopy(new CopyBean { Files = new[] { dropped[1] }, DestPath = Path.Combine(a.Share, "Download") }); }
            finally { FileCopier.CancelCopy(false); }
            // File.Open with ReadWrite and no share flags throws while any other handle to the
            // file is open, so this passes only if the cancelled copy closed its source.
            File.Open(dropped[1], FileMode.Open, FileAccess.ReadWrite).Close();
        }

        [Fact]
        public void DeleteKeyRemovesSelectedFilesAfterConfirming()
        {
            App a = Running();
            string doomed = Fixtures.Png(Path.Combine(a.Share, "doomed.png"), 10, 10);
            Fixtures.Png(Path.Combine(a.Share, "kept.png"), 10, 10);
            // Switching to music and back makes the grid list image files again, so the two new
            // files appear.
            a.Ui(() => { a.Form.categoryEventHandler(Const.CATEGORY_MUSIC); a.Form.categoryEventHandler(Const.CATEGORY_IMAGE); });
            Assert.True(App.WaitUntil(() => Listed(a).Contains("doomed.png")));
            // Selection is changed on the UI thread, leaving doomed.png as the only selected item.
            a.Ui(() =>
            {
                ImageListView grid = a.Get<ImageListView>("imageListView");
                grid.ClearSelection();
                grid.Items.Cast<ImageListViewItem>().First(i => i.FileName == doomed).Selected = true;
            });
            // The Delete key asks on the warning dialog first; only after OK is the file removed
            // from disk and grid.
            a.Answer(true, DialogResult.OK, "imageListKeyEventHandler", null, new KeyEventArgs(Keys.Delete));
            Assert.True(App.WaitUntil(() => !File.Exists(doomed) && !Listed(a).Contains("doomed.png")));
            // The grid is listed anew after the delete, not appended to what stayed.
            Assert.False(App.WaitUntil(() => Listed(a).Distinct().Count() != Listed(a).Length, 3));
        }

        [Fact]
        public void SavedSettingsReachThisPcsAnnouncement()
        {
            App a = Running();
            Preference pref = new Preference();
            // The values are stored before the settings dialog opens; its OK applies what is
            // stored to this PC's header.
            pref.update(Const.SettingIndex.NAME, "Den");
            pref.update(Const.SettingIndex.PASSWORD, "9876");
            a.Answer(false, DialogResult.OK, "TopPanelEventHandler", CommCtrl.Id.ID_SETTING, true);
            Assert.True(App.WaitUntil(() =>
            {
                DataBean data = new DataBean();
                // The header's data bytes are decoded into a DataBean to read the name and
                // password this PC announces.
                data.setBytes(a.Get<Header>("mHeader").getData());
                return data.getNickname() == "Den" && data.getPassword() == "9876";
            }));
            // Escape on the next settings dialog is a Cancel: what was stored meanwhile is not applied.
            pref.update(Const.SettingIndex.NAME, "Elm");
            // DialogResult.None makes Answer press Escape on the settings dialog instead of
            // calling CloseDialog.
            a.Answer(false, DialogResult.None, "TopPanelEventHandler", CommCtrl.Id.ID_SETTING, true);
            // The handler goes on past the dialog once the popup is cleared; the next UI call waits for it.
            FieldInfo setting = typeof(PopupManager).GetField("mSettingPopup", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.True(App.WaitUntil(() => setting.GetValue(a.Get<PopupManager>("mPopupMgr")) == null));
            a.Ui(() => { });
            DataBean after = new DataBean();
            after.setBytes(a.Get<Header>("mHeader").getData());
            // The header still carries Den, not the Elm stored before the dialog that was escaped.
            Assert.Equal("Den", after.getNickname());
        }

        [Fact]
        public void EscapeClosesTheWarningItIsPressedOn()
        {
            App a = Running();
            PopupManager popups = a.Get<PopupManager>("mPopupMgr");
            a.Answer(true, DialogResult.None, "showMessageBoxFileNotFound", Properties.Resources.label_file_not_found);
            bool open = true;
            // isVisible is read on the UI thread in each poll; five seconds are allowed.
            Assert.True(App.WaitUntil(() => { a.Ui(() => open = popups.isVisible(PopupManager.POPUP_WARNING)); return !open; }, 5));

            // Escape on the remote control ends it as its close button does: its polls stop.
            FieldInfo remote = typeof(MaskedDialog).GetField("remoteFormContainer", BindingFlags.NonPublic | BindingFlags.Static);
            MethodInfo key = typeof(MaskedDialog).GetMethod("maskDialowKeyEventHandler", BindingFlags.NonPublic | BindingFlags.Static);
            MediaBean shown = new MediaBean();
            shown.setTitle("beach.png");
            // Post queues the handler without waiting; PLAY_START with a MediaBean opens the
            // remote popup in MaskedDialog's remote container.
            a.Post("RemoteHandlerUI", Const.MediaRemoteMsg.PLAY_START, shown);
            RemoteMediaPopup popup = null;
            // The popup is kept in a local, since the window clears its field on close and mKeep
            // is read from it afterwards.
            Assert.True(App.WaitUntil(() => (popup = a.Get<RemoteMediaPopup>("remotePopup")) != null && ((Form)remote.GetValue(null)).Visible));
            a.Ui(() => key.Invoke(null, new object[] { remote.GetValue(null), new KeyPressEventArgs((char)Keys.Escape) }));
            Assert.True(App.WaitUntil(() => a.Get<RemoteMediaPopup>("remotePopup") == null));
            Assert.False((bool)typeof(RemoteMediaPopup).GetField("mKeep", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup));
        }

        [Fact]
        public void StreamUrlOfAnotherHostGoesToThePlayer()
        {
            App a = Running();
            // Another host whose address starts with this PC's own, as .10 does with .1.
            TcpArgBean bean = new TcpArgBean();
            bean.Msg = Const.TcpMsgEvent.RECEIVE_STREMING;
            bean.Str = "http://" + a.Get<Header>("mHeader").getIp() + "0:13853/evening.mp3";
            TextWriter console = Console.Out;
            StringWriter seen = new StringWriter();
            // Output is swapped for a synchronized writer during the call and restored in the
            // finally, so later tests write to the real console again.
            Console.SetOut(TextWriter.Synchronized(seen));
            // The handler is called straight from the test thread; the player is expected to be
            // opened with the full URL, which it prints as openPlayer followed by the URL.
            try { a.Form.tcpServerEventHandler(bean); } finally { Console.SetOut(console); }
            Assert.Contains("openPlayer " + bean.Str, seen.ToString());
        }

        [Fact]
        public void PeerWithSamePasswordAppearsOthersStayHidden()
        {
            App a = Running();
            string password = a.Get<DataBean>("mDataBean").getPassword();
            string myIp = a.Get<Header>("mHeader").getIp();
            string subnet = myIp.Substring(0, myIp.LastIndexOf('.') + 1);
            Dictionary<string, Header> hosts = new Dictionary<string, Header>();
            // The first peer uses this PC's own password, the second uses 4444.
            foreach (string[] peer in new[] { new[] { "800000000008", password, "201" }, new[] { "900000000009", "4444", "202" } })
            {
                DataBean data = new DataBean();
                data.setNickname("Peer " + peer[2]);
                data.setPassword(peer[1]);
                data.setDeviceid(Const.DeviceId.PC);
                data.setCertificate(Const.Certificate.TRUE);
                Header header = PeerTests.Host(subnet + peer[2], peer[0]);
                header.setData(data.getBytes());
                hosts[peer[0]] = header;
            }
            a.Post("hostFinderEventHandler", hosts, ExternMessageID.ADD_HOST, 0);
            HostPanel panel = a.Get<HostPanel>("hostPanel");
            System.Func<string[]> shown = () => panel.Controls.Cast<HostButton>().Select(b => b.HEADER.getUid()).ToArray();
            Assert.True(App.WaitUntil(() => shown().Contains("800000000008")));
            Assert.DoesNotContain("900000000009", shown());
            // A new dictionary is built so the one posted earlier is not changed while the handler
            // may still use it.
            hosts = new Dictionary<string, Header>(hosts);
            hosts.Remove("800000000008");
            a.Post("hostFinderEventHandler", hosts, ExternMessageID.ADD_HOST, 0);
            // Sending the full host map without the first peer must take its button away.
            Assert.True(App.WaitUntil(() => !shown().Contains("800000000008")));
        }

        [Fact]
        public void ChosenShareFolderGetsItsDownloadChild()
        {
            App a = Running();
            string chosen = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "zr-other-share")).FullName;
            SettingPopup popup = null;
            // The popup is a control, so it is made on the UI thread.
            a.Ui(() => popup = new SettingPopup());
            BindingFlags own = BindingFlags.NonPublic | BindingFlags.Instance;
            object edit = typeof(SettingPopup).GetField("btnEdit", own).GetValue(popup);
            MethodInfo click = typeof(SettingPopup).GetMethod("labelBtnClick", own);
            // BeginInvoke, because the click opens a modal folder dialog; Invoke would not return
            // until that dialog closed, and only this test closes it.
            a.Form.BeginInvoke((MethodInvoker)(() => click.Invoke(popup, new object[] { edit, null })));
            // Answers the folder dialog as if the share folder had been picked in it.
            Form picker = null;
            // Application.OpenForms is read on the UI thread and polled until the dialog's form is
            // open.
            Assert.True(App.WaitUntil(() => { a.Ui(() => picker = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm")); return picker != null; }));
            a.Ui(() =>
            {
                ((FolderBrowserDialog)picker.GetType().GetField("owner", own).GetValue(picker)).SelectedPath = chosen;
                // Setting DialogResult closes the modal form, so the click handler goes on with
                // the chosen path.
                picker.DialogResult = DialogResult.OK;
            });
            Label download = (Label)typeof(SettingPopup).GetField("labelDownloadFolderPath", own).GetValue(popup);
            string shown = null;
            Assert.True(App.WaitUntil(() => { a.Ui(() => shown = download.Text); return shown.StartsWith(chosen); }));
            // The download path is the chosen folder with Download joined to it.
            Assert.Equal(Path.Combine(chosen, "Download"), shown);
        }

        [Fact]
        public void LoadingOverlayIsHiddenByAReplyAfterAWaitingShow()
        {
            App a = Running();
            MethodInfo loading = typeof(Form1).GetMethod("showLoadingProgress", BindingFlags.NonPublic | BindingFlags.Instance);
            ManualResetEvent busy = new ManualResetEvent(false);
            // Blocks the UI thread until busy is set, so both calls below have to wait for it.
            a.Form.BeginInvoke((MethodInvoker)(() => busy.WaitOne()));
            // The local list thread shows the overlay while the UI thread is busy; the reply's
            // hide comes from another thread before the UI thread is free again.
            Thread show = new Thread(() => loading.Invoke(a.Form, new object[] { true }));
            show.Start();
            // The pauses order the calls: show starts first, hide half a second later, both while
            // the UI thread is still blocked.
            Thread.Sleep(500);
            Thread hide = new Thread(() => loading.Invoke(a.Form, new object[] { false }));
            hide.Start();
            Thread.Sleep(500);
            busy.Set();
            show.Join();
            hide.Join();
            bool visible = true;
            a.Ui(() => visible = a.Get<PopupManager>("mPopupMgr").isVisible(PopupManager.POPUP_LOADING));
            // After both threads end, the overlay must reflect the hide, the later call, even
            // though both waited behind the busy UI thread.
            Assert.False(visible);
        }

        [Fact]
        public void ExpiredTrialKeepsCertificationPopupOpen()
        {
            // Running comes first so the shared window exists before this App deletes and rewrites
            // the registry keys it started from.
            Running();
            App expired = new App(31);
            // A file in the new share means an empty list shows that the list never loaded, not
            // that the folder was empty.
            Fixtures.Png(Path.Combine(expired.Share, "waiting.png"), 10, 10);
            PopupManager popups = expired.Get<PopupManager>("mPopupMgr");
            Assert.True(App.WaitUntil(() => popups.isVisible(PopupManager.POPUP_DORTEREL_CERTIFICATION)));
            // The trial check ran at start and the licence flag is on for every host panel; it runs last.
            // Past the device search the popup says "not found" and stays; the list never loads.
            System.Threading.Thread.Sleep(9000);
            // Checked again after a fixed nine seconds, past the device search; the popup must
            // still be open and the grid empty.
            Assert.True(popups.isVisible(PopupManager.POPUP_DORTEREL_CERTIFICATION));
            Assert.Empty(Listed(expired));
        }
    }
}
