/*
 * Runs the main window of a local-network file-sharing client. It lays out the top, host,
 * category, list and bottom panels, and starts HTTP and TCP servers plus a UDP host finder on the
 * chosen network's address. It lists files of the selected category either by scanning the local
 * share folder page by page or by requesting pages of a remote host's content list. Drag-drop,
 * double-click, Enter and Delete become launches, copies, sends, remote orders, streams or
 * deletions. Worker threads and network clients report back through threadUIDelegate,
 * tcpServerEventHandler and callbackTransferInfo, which marshal UI work with Invoke.
 * categoryIndex, hostContentList, mHeader and the list-thread fields are shared across these
 * paths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;

using ZallaRia.bean;
using ZallaRia.cache;
using ZallaRia.common;
using ZallaRia.controls;
using ZallaRia.hostfinder;
using ZallaRia.layout;
using ZallaRia.net;
using ZallaRia.popup;
using Manina.Windows.Forms;

namespace ZallaRia {
    public class Form1 : Form {
        /// <summary>
        /// Host discovery object. startServer builds it only while this field is null, and
        /// stopServer stops it and resets it to null. NetworkStateChangedCallback only stops it, so
        /// after a network change startServer leaves it alone and searchFinishForm restarts it with
        /// the new header.
        /// </summary>
        private HostFinder mHostFinder = null;
        /// <summary>
        /// Transfer registry keyed by direction: "S" for outgoing and "R" for incoming.
        /// callbackTransferInfo registers entries, and the completion, error, cancel and
        /// host-removal paths mark them completed, cancel them or remove them.
        /// hostFinderEventHandler checks it to learn whether a vanished host was a send or a
        /// receive partner.
        /// </summary>
        private TransferManager mTransferMgr = new TransferManager();
        private PopupManager mPopupMgr = PopupManager.getInstance();
        private NetworkManager mNetworkManager = NetworkManager.getInstance();
        private LocalFileList mLocalFileList = new LocalFileList();
        /// <summary>
        /// Beans of the remote host currently shown, in list order, so item i of imageListView
        /// pairs with hostContentList[i]. The click, thumbnail, preview and remote-delete code
        /// index it by item index. Pages are appended as they arrive, and its Count is the offset
        /// of the next page request. Host and category changes clear it.
        /// </summary>
        private List<ContentBean> hostContentList = new List<ContentBean>();
        private ImageListViewController listViewController = null;        
        private DateCertification mDateCertification = null;
        /// <summary>
        /// Timer slots addressed by id. formloadCallback, killProcess and searchFinishForm dispose
        /// their own slot when they run. searchFinishForm re-arms TIMER_SEARCH_NETWORK with the
        /// next SearchDialogEvent, so the network search advances one step per firing.
        /// </summary>
        private TimerManager mTimeMgr = new TimerManager();
               
        private ServerManager mServerMgr = new ServerManager();
        /// <summary>
        /// Identity this client announces to other hosts. readPrefStat assembles it from
        /// mMyInfoBean and the serialized mDataBean. Every later change of IP, nickname, password
        /// or certificate rewrites it with setIp or setData, then hands it to
        /// hostPanel.updateMyInfo and, when present, to mHostFinder.setHeader.
        /// </summary>
        private Header mHeader = new Header();
        /// <summary>
        /// Profile record holding nickname, notify id, password, device id and certificate. mHeader
        /// carries its getBytes output, so a changed field reaches peers only after
        /// mHeader.setData(mDataBean.getBytes()) is called again.
        /// </summary>
        private DataBean mDataBean = new DataBean();
        /// <summary>
        /// Local identity (name, IP, uid, notify id, certificate) given to the TCP servers and used
        /// as the sender of outgoing transfers. Handlers compare the active host's uid with this
        /// uid, or with mHeader's, to tell whether the list shows this machine or a remote host.
        /// </summary>
        private MyInfoBean mMyInfoBean = new MyInfoBean();
        /// <summary>
        /// True once Form1_Load has loaded preferences, and false once closing starts.
        /// NetworkStateChangedCallback uses it to choose between restarting servers for a changed
        /// network and searching for any network. imageLoaderCallback ignores updates while it is
        /// false.
        /// </summary>
        private bool bRunning = false;
        
        TopPanel topPanel;        
        HostPanel hostPanel;
        CategoryPanel categoryPanel;
        Panel thumbPanel;
        ImageListView imageListView;        
        BottomPanel bottomPanel;
        /// <summary>
        /// Category of the list: image, music, video, document or archive. It decides the search
        /// patterns, the loader calls, the stream-mode button and the category sent with transfers.
        /// updateContentList changes it before starting any thread that reads it.
        /// </summary>
        int categoryIndex = Const.CATEGORY_IMAGE;
        ImageLoader mImageLoader = null;
        LocalImageLoader mLocalImageLoader = null;
        List<string> recvList = new List<string>();
        /// <summary>
        /// Thread running a ContentListClient page request for the active remote host.
        /// scrollListClient starts the next page only when this thread is Stopped, so the field
        /// also guards against overlapping page requests.
        /// </summary>
        private Thread mCotentListThread = null;
        /// <summary>
        /// Thread running DoWork over the local share folder for one page. It is replaced whenever
        /// a new local scan starts, and aborted on host, category or folder changes.
        /// </summary>
        private Thread mLocalContentListUiThread = null;
        /// <summary>
        /// Thread running RemoteDoWork, which turns one received page into list items. stopThread
        /// and the page handlers abort it before starting the next one.
        /// </summary>
        private Thread mRemoteContentListUiThread = null;
        private Thread mThumbDeleteThread = null;
        /// <summary>
        /// Each bean RemoteDoWork has put into the list, in arrival order, guarded by locking the
        /// list itself. checkLoadThumbanil reads it by index, and host and category changes clear
        /// it.
        /// </summary>
        private List<ContentBean> requestThumbList = new List<ContentBean>();
        /// <summary>
        /// Rows of outgoing transfers shown by SendingPopup. After each send event, its running
        /// count is what bottomPanel.setSendingDevices displays.
        /// </summary>
        private SendingData sendingData = new SendingData();
        /// <summary>
        /// Local page index for which imageListLastIndexChanged last started a scan.
        /// categoryEventHandler resets it to 0, so the first page change seen in a new category is
        /// compared against a fresh value.
        /// </summary>
        private int mLastPageCnt = 0;
        /// <summary>
        /// Set when searchFiles catches an abort or an interrupt. It ends the directory loop and
        /// suppresses the final display of the remaining tail.
        /// </summary>
        private bool bSearchFileInterrupt = false;
        private delegate void RemoteDelegate(int message, object obj);
        public delegate void btnHandler(object sender, CommCtrlArgs args);
        private RemoteMediaPopup  remotePopup = null;        
        /// <summary>
        /// Set when a remote popup is closed because the remote side reported it cannot be
        /// controlled. RemoteHandlerUI reads and clears it once the modal popup returns, then shows
        /// the can-not-remote message.
        /// </summary>
        private static bool bNotRemote;
        /// <summary>
        /// hostContentList.Count at which the last end-of-list page request was made. Further
        /// last-index events at the same count do not request the same page again.
        /// </summary>
        private static int RequestRemoteLastPage;
        private static int RequestLocalLastPage;
        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// Only applies the designer properties. Exceptions from InitializeComponent are written to
        /// the console and the form continues; the panels, loaders and servers are created later in
        /// Form1_Load.
        /// </summary>
        public Form1() {
            try {
                InitializeComponent();
                           
            } catch(Exception ex) {
                Console.WriteLine("Form1 : "+ex.ToString()+"\n"+ex.Message);
            }
        }

        /// <summary>
        /// Startup on the UI thread. It creates the share and download folders and builds the
        /// controls; on a failed .NET check it closes through finishForm from a timer. readPrefStat
        /// must come before the certification check because it creates mDateCertification. A
        /// non-success date result skips the network search and hands control to formloadCallback
        /// with the first-run flag. Otherwise the network is searched, servers start on the found
        /// address, and formloadCallback is scheduled with false.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e) {
            try {
                ZallaRia.net.ContentListClient.uideligate += this.threadUIDelegate;
                
                Console.WriteLine("app name = "+Application.ProductName);

                // 공유폴더
                if(!Directory.Exists(Const.Path.ROOT)) {
                    System.IO.Directory.CreateDirectory(Const.Path.ROOT);
                }
                // 다운로드폴더
                if(!Directory.Exists(Const.Path.DOWNLOAD)) {
                    System.IO.Directory.CreateDirectory(Const.Path.DOWNLOAD);
                }
                
                // initLayout must run before readPrefStat, which passes imageListView,
                // categoryPanel and hostPanel to the controller and to both image loaders.
                initLayout();

                Utils.checkFirstRun();

                Preference pref = new Preference();
                Boolean bResult = Utils.dotNetVersionCheck("v3.5");
                if(!bResult) {
                    
                    // The close goes through a timer, so Load returns first. finishForm shows the
                    // version message and then marshals Close to the UI thread. Returning here
                    // leaves the servers, certification and file scan untouched.
                    mTimeMgr.StartTimer(TimerManager.TIMER_DISTROY, new TimerCallback(finishForm), null, 500, -1);
                    return;
                }
                
                readPrefStat();

                bRunning = true;

                // 인증서 날짜 확인
                int retCode = mDateCertification.checkValidDate();
                // An expired date sets CHECK_CERTIFICATION, which makes formloadCallback show the
                // certification popup instead of scanning files. A new install sets the first-run
                // flag, so the firewall dialog is shown before that.
                if(retCode!=Const.DateCheckResult.RESULT_SUCCESS) {
                    Boolean bFirstRun = false;
                    if(retCode == Const.DateCheckResult.RESULT_DATE_EXPIRED) {
                        Const.CHECK_CERTIFICATION = true;
                    }
                    if(retCode == Const.DateCheckResult.RESULT_NEW_INSTALLED) {
                        bFirstRun = true;
                    }
                    mTimeMgr.StartTimer(TimerManager.TIMER_FORM_LOAD, new TimerCallback(formloadCallback), bFirstRun, 1000, -1);
                    return;
                }

                // 가동되는 인터페이스 이더넷 Ip주소를 세팅
                Boolean bNetwork = mNetworkManager.searchNetwork();
                // The address is copied, in order, into mMyInfoBean, mHeader and hostPanel.
                // startServer then parses getMyIp, so without a found network no server or
                // discovery starts here.
                if(bNetwork) {
                    mMyInfoBean.setIp(mNetworkManager.getMyIp());                
                    mHeader.setIp(mMyInfoBean.getIp());
                    hostPanel.updateMyInfo(mHeader, mDataBean);
                    startServer();
                }            
                
                try {
                    this.Invoke((MethodInvoker)delegate {
                        topPanel.CURRENT_NETWORK = mNetworkManager.SelectName;
                    });
                }catch(Exception) {
                }

                // Deferring formloadCallback lets Load finish and the window appear. The callback
                // runs on a timer thread, which is why it shows its dialogs through Invoke.
                mTimeMgr.StartTimer(TimerManager.TIMER_FORM_LOAD, new TimerCallback(formloadCallback), false, 2000, -1);
            } catch(Exception) {
            }
        }

        /// <summary>
        /// Teardown. The kill timer is armed first and bRunning is cleared. Then copies are
        /// cancelled, servers and discovery stop, and event subscriptions are removed. Loaders are
        /// told to stop, list threads are aborted, and the thumb-delete thread is interrupted and
        /// joined. Exceptions are only logged, and killProcess runs afterwards in every case
        /// because it sits outside the try.
        /// </summary>
        private void Form1_FormClosed(object sender, FormClosedEventArgs e) {
            try {
                // Armed before any other step, so a second killProcess call is still queued if a
                // later step, such as the Join below, blocks.
                mTimeMgr.StartTimer(TimerManager.TIMER_DISTROY, new TimerCallback(killProcess), null, 2000, -1);
                bRunning = false;

                FileCopier.CancelCopy(true);
                
                stopServer();
                NetworkChange.NetworkAddressChanged -= new NetworkAddressChangedEventHandler(NetworkStateChangedCallback);

                FileCopier.uideligate -= this.threadUIDelegate;
                PopupManager.uideligate -= this.threadUIDelegate;
                mTimeMgr.Dispose(TimerManager.TIMER_SEARCH_NETWORK);

                if(mImageLoader != null) {
                    mImageLoader.stopThread(categoryIndex);
                    mImageLoader = null;
                }

                if(mLocalImageLoader != null) {
                    // The local loader is stopped by setting its bFinish flag rather than through
                    // a thread call, and then the reference is dropped.
                    mLocalImageLoader.bFinish = true;
                    mLocalImageLoader = null;
                }

                if((mCotentListThread != null) && mCotentListThread.IsAlive) {
                    mCotentListThread.Abort();
                }

                if(mLocalContentListUiThread != null) {
                    if(mLocalContentListUiThread.IsAlive) {
                        mLocalContentListUiThread.Abort();
                    }
                    mLocalContentListUiThread = null;
                }

                if(mRemoteContentListUiThread != null) {
                    if(mRemoteContentListUiThread.IsAlive) {
                        mRemoteContentListUiThread.Abort();
                    }
                    mRemoteContentListUiThread = null;
                }

                // Interrupt only affects DoThumbDelete if it blocks in a wait, sleep or join. Join
                // then waits for it to return, so closing waits for any deletion pass still
                // running.
                if(mThumbDeleteThread != null) {
                    mThumbDeleteThread.Interrupt();
                    mThumbDeleteThread.Join();
                    mThumbDeleteThread = null;
                }

                if(hostPanel != null) {
                    hostPanel.destroy();
                }
            }catch(Exception ex) {
                Console.WriteLine("eee : "+ex.ToString());
            }
            // Kills each process carrying this product name, which ends this process too when the
            // names match; see killProcess.
            killProcess(null);
        }

        /// <summary>
        /// PopupManager is told the new location here and the new size below, so its overlay popups
        /// can follow the window.
        /// </summary>
        private void Form1_Move(object sender, EventArgs e) {
            mPopupMgr.setMove(this.Location);
        }
        
        private void Form1_SizeChanged(object sender, EventArgs e) {
            mPopupMgr.sizeChanged(this.Size);
        }

        private void Form1_MouseDown(object sender, MouseEventArgs e) {
        }
        
        /// <summary>
        /// Starts the HTTP server, both TCP servers and, when no finder exists, host discovery, all
        /// on the address from getMyIp. IPAddress.Parse throws on an empty or malformed address;
        /// then nothing after it starts and the exception is only logged. The FinderClient sends
        /// mHeader to the subnet broadcast address on its own thread, and mHostFinder.start
        /// receives the same header.
        /// </summary>
        private void startServer() {
            Preference pref = new Preference();

            try {
                IPAddress MyIp = IPAddress.Parse(mNetworkManager.getMyIp());                
                
                mServerMgr.startHttpServer(pref, MyIp);
                mServerMgr.startTcpServer(mMyInfoBean, new deleTransferInfo(callbackTransferInfo), new TcpServer.tcpEventHandler(tcpServerEventHandler));
                mServerMgr.startTcpSimpleServer(mMyInfoBean, new deleTransferInfo(callbackTransferInfo), new TcpSimple.tcpEventHandler(tcpServerEventHandler));

                // Skipped after a network change, because NetworkStateChangedCallback stops the
                // finder without clearing this field. searchFinishForm's DG_SEARCH step restarts
                // it instead.
                if(mHostFinder == null) {
                    mHostFinder = new HostFinder(mTransferMgr);
                    // SendExternEvent is static, so stopServer must remove this handler. Removal
                    // works with a fresh delegate because delegates compare equal when their
                    // target and method match.
                    HostFinder.SendExternEvent += new ExternHandler(hostFinderEventHandler);

                    // getBroadcastIP derives the broadcast address from this client's IP; the UDP
                    // finder port comes from Const.Port.
                    String broadcast = Conversion.getBroadcastIP(mHeader.getIp());
                    FinderClient client = new FinderClient(broadcast, Const.Port.UDP, mHeader);
                    Thread thread = new Thread(client.start);
                    thread.Start();

                    mHostFinder.start(mHeader);
                }
            } catch(Exception e){
                System.Console.WriteLine("[Form1.startServer() ] Exception " + e.ToString());
            }
        }

        /// <summary>
        /// Removes the static UI delegates before stopping anything, so callbacks from loaders and
        /// content-list clients that arrive during shutdown no longer reach this form. It then
        /// stops discovery and the four servers.
        /// </summary>
        private void stopServer() {            
            ZallaRia.net.ContentListClient.uideligate -= this.threadUIDelegate;
            ImageLoader.uideligate -= this.threadUIDelegate;
            LocalImageLoader.uideligate -= this.threadUIDelegate;

            if(mHostFinder != null) {
                HostFinder.SendExternEvent -= new ExternHandler(hostFinderEventHandler);
                mHostFinder.stop();
                mHostFinder = null;
            }

            // The secondary HTTP server is stopped along with the others. TopPanelEventHandler
            // starts it when the download folder lies on another drive.
            mServerMgr.stop(ServerManager.SERVER_HTTP_SUB);
            mServerMgr.stop(ServerManager.SERVER_HTTP);
            mServerMgr.stop(ServerManager.SERVER_TCP);
            mServerMgr.stop(ServerManager.SERVER_TCP_SIMPLE);
        }
        
        /// <summary>
        /// Loads saved preferences into the identity objects and wires the loaders and
        /// subscriptions; Form1_Load calls it once, after initLayout. A custom thumbnail path that
        /// no longer exists is reset to the default in the stored preference, and the default
        /// notify id is used. mHeader is filled last, so its data bytes already contain the
        /// nickname, notify id, password, device id and certificate set just before. hostPanel then
        /// receives that header.
        /// </summary>
        private void readPrefStat() {
            listViewController = new Form1.ImageListViewController((ImageListView)this.imageListView, categoryPanel);

            mDateCertification = DateCertification.getInstance();
            
            Preference pref = new Preference();
            mMyInfoBean.setName(pref.Name);
            String strThumbPath = pref.Thumbpath;
                        
            if(strThumbPath.Equals(Const.Default.THUMBNAIL)) {
                mMyInfoBean.setNotifyId(Const.DEFAULT_THUMBNAIL_NOTIFY);
            } else {
                FileInfo fi = new FileInfo(strThumbPath);
                if(fi.Exists) {
                    mMyInfoBean.setNotifyId(fi.GetHashCode().ToString());
                } else {
                    pref.update(Const.SettingIndex.THUMBNAIL, Const.Default.THUMBNAIL);                    
                    mMyInfoBean.setNotifyId(Const.DEFAULT_THUMBNAIL_NOTIFY);
                }
            }
            mMyInfoBean.setIp(mNetworkManager.getMyIp());
            mMyInfoBean.setUid(Utils.getMyUid());
            // Certification is cleared here and the certificate set to "1". Right afterwards,
            // Form1_Load may set CHECK_CERTIFICATION again based on mDateCertification's date
            // check.
            Const.CHECK_CERTIFICATION = false;
            mMyInfoBean.setCertificate("1");
            
            mDataBean.setNickname(mMyInfoBean.getName());
            mDataBean.setNotifyid(mMyInfoBean.getNotifyId());
            mDataBean.setPassword(pref.Password);
            mDataBean.setDeviceid(Const.DeviceId.PC);
            mDataBean.setCertificate(mMyInfoBean.getCertificate());
            
            mHeader.setWrite(true);
            mHeader.setPrefix(Const.AppInfo.PREFIX);
            mHeader.setVersion(Const.AppInfo.VERSION);
            mHeader.setUid(mMyInfoBean.getUid());
            mHeader.setIp(mMyInfoBean.getIp());
            // setData must follow the mDataBean setters above; otherwise peers would receive the
            // profile bytes from before these fields were set.
            mHeader.setData(mDataBean.getBytes());
            mHeader.setConnectTime(Utils.CurrentTimeMillis());
            hostPanel.setMyInfo(mHeader, mDataBean);

            // The remote loader shows thumbnails of other hosts' items. The local loader reports
            // finished items through imageLoaderCallback.
            mImageLoader = new ImageLoader(imageListView, mHeader);
            mLocalImageLoader = new LocalImageLoader(imageListView, mHeader);
            mLocalImageLoader.registerCallback(new LocalImageLoaderCallback(imageLoaderCallback));
            ImageLoader.uideligate += this.threadUIDelegate;
            
            AddressClient.uideligate += this.threadUIDelegate;            
            
            // The thumb-delete pass runs once at startup on its own thread; Form1_FormClosed
            // interrupts and joins it.
            mThumbDeleteThread = new Thread(new ThreadStart(this.DoThumbDelete));
            mThumbDeleteThread.Start();

            // Address changes raised by the system arrive on a thread other than the UI thread,
            // which is why NetworkStateChangedCallback reaches controls only through Invoke.
            NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(NetworkStateChangedCallback);
            FileCopier.uideligate += this.threadUIDelegate;            
        }

        /// <summary>
        /// Runs on a timer thread after Form1_Load, with the first-run flag as state. The firewall
        /// dialog is shown modally through Invoke, so the rest waits until it closes. Without
        /// pending certification, it starts the page-0 local scan and runs threadUIDelegate's
        /// UI_UPDATE_THUMB_DEVICE_ID branch. That branch refreshes the profile, searches the
        /// network again, starts servers and schedules DG_NOT_FOUND; it does not read the two
        /// string arguments. With pending certification, it only opens the certification popup,
        /// whose callback feeds network choices back in.
        /// </summary>
        public void formloadCallback(object b) {
            Boolean bFirstRun = (Boolean)b;

            mTimeMgr.Dispose(TimerManager.TIMER_FORM_LOAD);

            if(bFirstRun) {
                this.Invoke((MethodInvoker)delegate {
                    MaskedDialog.ShowDialog(this, new FireWallPopup(this), Const.DialogyType.FIREWALL_INFO);
                });
            }

            if(!Const.CHECK_CERTIFICATION) {
                mLocalContentListUiThread = new Thread(new ParameterizedThreadStart(DoWork));
                if(mLocalContentListUiThread != null) {                    
                    mLocalContentListUiThread.Start(0);
                }
                threadUIDelegate(Const.UiUpdateMsg.UI_UPDATE_THUMB_DEVICE_ID, "thumbPath", "deviceId", null);
                
            } else {                
                this.Invoke((MethodInvoker)delegate {
                    mPopupMgr.setFirstFlag(bFirstRun);
                    mPopupMgr.show(PopupManager.POPUP_DORTEREL_CERTIFICATION, new PopupCallback(loadingDialogCallback));
                });
            }
        }

        /// <summary>
        /// Disposes its timer slot, then kills each process listed under Application.ProductName.
        /// When that name matches this executable, the running instance is among them, so the
        /// application ends without further cleanup. Form1_FormClosed does its cleanup before
        /// calling it.
        /// </summary>
        public void killProcess(object b) {
            mTimeMgr.Dispose(TimerManager.TIMER_DISTROY);
            
            Process[] Procs = Process.GetProcessesByName(Application.ProductName);            
            foreach(Process p in Procs) {
                Console.WriteLine("p.ProcessName =  "+p.ProcessName);
                p.Kill(); 
            }
        }
        
        /// <summary>
        /// Returns the requested bean at index only while it still needs a thumbnail. A negative or
        /// too-large index gives null, and so does a bean whose LoadThumbnail is already set. With
        /// three beans, index 3 gives null, and index 1 gives its bean only if that bean's flag is
        /// false.
        /// </summary>
        public ContentBean checkLoadThumbanil(int index) {
            ContentBean content = null;
            if(index >= 0 && index < requestThumbList.Count) {
                content = requestThumbList[index];
                if(content.LoadThumbnail) {
                    content = null;
                }
            }
            return content;
        }

        /// <summary>
        /// Passes each remote bean, with its position, to ImageLoader.DisplayImage. The position
        /// matches the list-view index because hostContentList and the list share one order.
        /// </summary>
        public void scrollTimerCallback(object b) {
            int index = 0;
            if(hostContentList.Count > 0) {
                foreach(ContentBean contents in hostContentList) {
                    mImageLoader.DisplayImage(contents, index++, hostPanel.ActiveHost.HEADER, categoryIndex);
                }
            }
        }
       
        /// <summary>
        /// Handles both system address changes and explicit choices; sender carries a network name
        /// when the network popup or the certification popup chooses one. With a name, nothing
        /// changed only if the name equals SelectName and the stored IP still equals getMyIp;
        /// without one, NetworkManager decides. A change stops discovery, moves the IP into the
        /// identity objects, restarts servers and schedules DG_SEARCH. No change only refreshes the
        /// popup's network list. While not running, it searches for any network and schedules
        /// DG_NOT_FOUND.
        /// </summary>
        private void NetworkStateChangedCallback(object sender, EventArgs e) {
            String strIp = (String)sender;
            CustomEvent args = new CustomEvent();
            try {
                args = (CustomEvent)e;
            } catch(Exception) {
            }
            if(bRunning) {
                Boolean bChange = true;
                if(strIp != null) {
                    // For example, picking the adapter already in SelectName while its address is
                    // unchanged leaves bChange false, so no server restarts and only the network
                    // list is refreshed.
                    if(strIp.Equals(mNetworkManager.SelectName) && mNetworkManager.MyIp.Equals(mNetworkManager.getMyIp())) {
                        bChange = false;
                    }
                    if(bChange) {
                        mNetworkManager.SelectName = strIp;
                        mNetworkManager.MyIp = mNetworkManager.getMyIp();
                    }                    
                } else {
                    bChange = mNetworkManager.isNetworkStateChanged();
                }

                // 네트워크 정보가 변경되었음
                if(bChange) {
                    try {
                        this.Invoke((MethodInvoker)delegate {
                            topPanel.CURRENT_NETWORK = mNetworkManager.SelectName;
                        });
                    } catch(Exception) {
                    }

                    // 기존 서버 중지
                    if(mHostFinder!=null) { mHostFinder.stop(); }
                    
                    // The new address goes into mMyInfoBean, mHeader and hostPanel before
                    // startServer, which binds to getMyIp.
                    mMyInfoBean.setIp(mNetworkManager.MyIp);
                    mHeader.setIp(mMyInfoBean.getIp());
                    hostPanel.updateMyInfo(mHeader, mDataBean);

                    // While certification is pending, the certification popup is shown again, or
                    // opened with loadingDialogCallback if it is hidden, so search progress
                    // appears in it.
                    if(Const.CHECK_CERTIFICATION) {
                        try {
                            this.Invoke((MethodInvoker)delegate {
                                if(mPopupMgr.isVisible(PopupManager.POPUP_DORTEREL_CERTIFICATION)) {
                                    mPopupMgr.show(PopupManager.POPUP_DORTEREL_CERTIFICATION);
                                } else {
                                    mPopupMgr.show(PopupManager.POPUP_DORTEREL_CERTIFICATION, new PopupCallback(loadingDialogCallback));
                                }
                            });
                        } catch(Exception) {
                        }
                    }

                    // Servers are restarted on the new address. The TCP server is then given the
                    // updated mMyInfoBean, and the host panel is resumed with Continue.
                    if(!bRunning) {
                        bRunning = true;
                        startServer();
                    } else {
                        startServer();
                        mServerMgr.setMyInfoBean(ServerManager.SERVER_TCP, mMyInfoBean);
                        hostPanel.Continue();
                    }

                    // When this timer fires, the DG_SEARCH step of searchFinishForm restarts
                    // discovery with the updated header.
                    mTimeMgr.StartTimer(TimerManager.TIMER_SEARCH_NETWORK, new TimerCallback(searchFinishForm), Const.SearchDialogEvent.DG_SEARCH, 3000, -1);
                } else {
                    try {
                        this.Invoke((MethodInvoker)delegate {
                            mPopupMgr.displayNetworkMode(mNetworkManager.getNetworks(), mNetworkManager.SelectName);
                        });
                    } catch(Exception) {
                    }
                }
            } else {
                // Not running yet, so a fresh search looks for any usable network. If one is
                // found, the identity objects take its address and the servers start.
                Boolean bNetwork = mNetworkManager.searchNetwork();
                if(bNetwork) {
                    mMyInfoBean.setIp(mNetworkManager.getMyIp());
                    mHeader.setIp(mMyInfoBean.getIp());
                    hostPanel.updateMyInfo(mHeader, mDataBean);

                    if(!bRunning) {
                        bRunning = true;
                        startServer();
                    }

                    try {
                        this.Invoke((MethodInvoker)delegate {
                            mPopupMgr.show(PopupManager.POPUP_DORTEREL_CERTIFICATION);
                            topPanel.CURRENT_NETWORK = mNetworkManager.SelectName;
                        });
                    } catch(Exception) {
                    }
                }
                // DG_NOT_FOUND is scheduled in this branch whether or not a network was found;
                // searchFinishForm uses it to update the popup text and the network list.
                mTimeMgr.StartTimer(TimerManager.TIMER_SEARCH_NETWORK, new TimerCallback(searchFinishForm), Const.SearchDialogEvent.DG_NOT_FOUND, 7000, -1);
            }
        }
        
        // 5초 후 Thread 동작 완료시 팝업에 대않 제어 
        private void searchFinishForm(object b) {
            // Steps the network search by SearchDialogEvent value. With the certification popup
            // visible: NOT_FOUND updates its text and network list; FOUND saves Certification "C",
            // hides the trial view and schedules FORM_CLOSE; NETWORK_SEARCH waits for NOT_FOUND;
            // SEARCH restarts discovery and either goes straight to FOUND or waits for NOT_FOUND.
            // Any other event closes the popup, sets the certificate to "1" and starts the page-0
            // local scan. Without the popup, FOUND saves the upgrade only when a dongle exists,
            // and SEARCH clears the host list and restarts discovery.
            int dgEvent = (int)b;
            // Events below DG_SET_THREADCOUNT free the search slot first, so a StartTimer call
            // below puts the next timer into a freed slot.
            if(dgEvent < Const.SearchDialogEvent.DG_SET_THREADCOUNT) {
                mTimeMgr.Dispose(TimerManager.TIMER_SEARCH_NETWORK);
            }
            if(mPopupMgr.isVisible(PopupManager.POPUP_DORTEREL_CERTIFICATION)) {
                try {
                    this.Invoke((MethodInvoker)delegate {
                        mPopupMgr.displayText(PopupManager.POPUP_DORTEREL_CERTIFICATION, dgEvent);
                        if(dgEvent == Const.SearchDialogEvent.DG_NOT_FOUND) {
                            topPanel.CURRENT_NETWORK = mNetworkManager.SelectName;
                            mPopupMgr.displayNetworkMode(mNetworkManager.getNetworks(), mNetworkManager.SelectName);
                        }
                    });
                } catch(Exception) {
                }

                if(dgEvent == Const.SearchDialogEvent.DG_NOT_FOUND) {
                    return;
                }else if(dgEvent == Const.SearchDialogEvent.DG_FOUND) {
                    // The flag is cleared before saving, so later NetworkStateChangedCallback runs
                    // stop reopening the popup and the DG_SEARCH steps go straight to FOUND.
                    Const.CHECK_CERTIFICATION = false;
                    Preference tempConf = new Preference();
                    tempConf.Certification = "C";
                    tempConf.update();

                    mDateCertification.updateUnlimitedCertification("C");
                    
                    try {
                        this.Invoke((MethodInvoker)delegate {
                            topPanel.disableTrialView();
                        });
                    } catch(Exception ex) {
                        Console.WriteLine("Const.SearchDialogEvent.DG_FOUND : Exception = "+ex.ToString());
                    }
                    // FORM_CLOSE matches none of the named events, so it reaches the closing
                    // branch at the end of this chain.
                    mTimeMgr.StartTimer(TimerManager.TIMER_SEARCH_NETWORK, new TimerCallback(searchFinishForm), Const.SearchDialogEvent.DG_FORM_CLOSE, 2000, -1);
                    
                } else if(dgEvent == Const.SearchDialogEvent.DG_NETWORK_SEARCH){
                    mTimeMgr.StartTimer(TimerManager.TIMER_SEARCH_NETWORK, new TimerCallback(searchFinishForm), Const.SearchDialogEvent.DG_NOT_FOUND, 7000, -1);
                    
                } else if(dgEvent == Const.SearchDialogEvent.DG_SEARCH){                    
                    // Discovery restarts with the current header. If certification is already
                    // cleared, FOUND runs at once within this call; otherwise NOT_FOUND is
                    // awaited.
                    mHostFinder.start(mHeader);
                    if(!Const.CHECK_CERTIFICATION) {                        
                        searchFinishForm(Const.SearchDialogEvent.DG_FOUND);
                    } else {
                        mTimeMgr.StartTimer(TimerManager.TIMER_SEARCH_NETWORK, new TimerCallback(searchFinishForm), Const.SearchDialogEvent.DG_NOT_FOUND, 7000, -1);
                    }
                } else {
                    // Closing step: the popup is closed on the UI thread and the active host's
                    // selection is restored before the identity data is rebuilt.
                    try {
                        this.Invoke((MethodInvoker)delegate {
                            mPopupMgr.close(PopupManager.POPUP_DORTEREL_CERTIFICATION);
                            hostPanel.restoreSelect(hostPanel.ActiveHost.HEADER);
                        });
                    } catch(Exception ex) {
                        Console.WriteLine("thumbUpdate : Exception = "+ex.ToString());
                    }
                    // 검색확인창 제어
                    mMyInfoBean.setCertificate("1");
                    // The certificate value is written to both beans and re-serialized into
                    // mHeader, then pushed to hostPanel and the finder so peers see it.
                    mDataBean.setCertificate("1");
                    mHeader.setData(mDataBean.getBytes());
                    hostPanel.updateMyInfo(mHeader, mDataBean);
                    if(mHostFinder != null) {
                        mHostFinder.setHeader(mHeader);
                    }

                    // The local list is then loaded from page 0, as formloadCallback does when no
                    // certification was pending.
                    mLocalContentListUiThread = new Thread(new ParameterizedThreadStart(DoWork));
                    if(mLocalContentListUiThread != null) {                        
                        mLocalContentListUiThread.Start(0);
                    }                    
                }                
            } else {
                // 네트워크를 못찾은경우 또는 인터넷 설정이 잘못된경우
                if(dgEvent == Const.SearchDialogEvent.DG_FOUND) {
                    // Without the popup, FOUND clears the certification flag in memory, and saves
                    // Certification "C" only when hostPanel reports a dongle.
                    Const.CHECK_CERTIFICATION = false;

                    if(hostPanel.DongleExist) {
                        Preference tempConf = new Preference();
                        tempConf.Certification = "C";
                        tempConf.update();

                        mDateCertification.updateUnlimitedCertification("C");
                        
                        try {
                            this.Invoke((MethodInvoker)delegate {
                                topPanel.disableTrialView();
                            });
                        } catch(Exception ex) {
                            Console.WriteLine("Const.SearchDialogEvent.DG_FOUND : Exception = "+ex.ToString());
                        }
                    }                    
                }

                // SEARCH without the popup clears the host panel, moves focus back to this
                // client's own entry if another host was active, and restarts discovery when a
                // finder exists.
                if(dgEvent == Const.SearchDialogEvent.DG_SEARCH) {
                    try {
                        this.Invoke((MethodInvoker)delegate {
                            topPanel.CURRENT_NETWORK = mNetworkManager.SelectName;
                            hostPanel.clear();

                            if(!hostPanel.ActiveHost.HEADER.getUid().Equals(mHeader.getUid())) { hostPanel.setFocus(mHeader); }
                        });
                    } catch(Exception) {
                    }                                        
                    if (mHostFinder != null) {
                        mHostFinder.start(mHeader);
                        if(!Const.CHECK_CERTIFICATION) {
                            searchFinishForm(Const.SearchDialogEvent.DG_FOUND);
                        } else {
                            mTimeMgr.StartTimer(TimerManager.TIMER_SEARCH_NETWORK, new TimerCallback(searchFinishForm), Const.SearchDialogEvent.DG_NOT_FOUND, 7000, -1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a timer thread. showMessageBox marshals the version message to the UI thread
        /// with Invoke, and Close is marshalled the same way afterwards.
        /// </summary>
        private void finishForm(object b) {
			showMessageBox(Properties.Resources.label_minor_version);
			this.Invoke((MethodInvoker)delegate {
				Close();
			});
		}

        /// <summary>
        /// Walks the share tree for the current category and feeds one page of paths to the local
        /// loader. Paths accumulate in the category's list in mLocalFileList across calls. When
        /// that list reaches the end of page pageCnt, the page's slice is displayed and false is
        /// returned. When the walk ends first, everything from the page start onward is displayed
        /// and true is returned. With a range count of 30 and pageCnt 1, reaching 60 paths displays
        /// indexes 30 to 59.
        /// </summary>
        private bool searchFiles(String nextDir, int pageCnt) {
            Stack<string> dirs = new Stack<string>(20);
            bSearchFileInterrupt = false;
            List<string> targetList = null;
            
            if(!System.IO.Directory.Exists(nextDir)) {
                // A missing root throws ArgumentException; DoWork's general catch logs it and
                // clears the preview.
                throw new ArgumentException();
            }
            dirs.Push(nextDir);
            // Normally the loop ends when the stack empties. It stops early when an abort or
            // interrupt sets bSearchFileInterrupt.
            while(dirs.Count > 0 && !bSearchFileInterrupt) {
                string[] subdirs = new string[0];
                try {
                    string currentDir = dirs.Pop();
                    subdirs = Directory.GetDirectories(currentDir);
                    DirectoryInfo Dir = new DirectoryInfo(currentDir);
                    FileInfo[] files = null;
                    List<String> wantedFiles = new List<String>();

                    // This is the shared per-category list, so paths found for earlier pages are
                    // still in it and the Contains check below skips them.
                    targetList = mLocalFileList.getFileList(categoryIndex);
                    if(categoryIndex == Const.CATEGORY_IMAGE) {
                        String[] patterns = new String[] { "*.jpg", "*.jpeg", "*.gif", "*.bmp", "*.png", "*.tif" };
                        // Each popped directory is searched with AllDirectories, and its
                        // subdirectories are pushed too, so a file can be met several times. On
                        // Windows, three-letter patterns such as *.tif, *.doc or *.htm also match
                        // longer extensions, so one file can match two patterns. The
                        // targetList.Contains check on the full path keeps one copy.
                        files = patterns.SelectMany(i => Dir.GetFiles(i, SearchOption.AllDirectories)).ToArray();
                    } else if(categoryIndex == Const.CATEGORY_MUSIC) {
                        String[] patterns = new String[] { "*.mp3", "*.wma", "*.wav", "*.flac", "*.m4a", "*.alac", "*.ale" };
                        files = patterns.SelectMany(i => Dir.GetFiles(i, SearchOption.AllDirectories)).Distinct().OrderBy(p => p.CreationTime).ToArray();
                    } else if(categoryIndex == Const.CATEGORY_VIDEO) {
                        String[] patterns = new String[] { "*.avi", "*.mpg", "*.mpeg", "*.mpe", "*.wmv", "*.asf", "*.asx", "*.flv", "*.mov", "*.mkv", "*.dat", "*.divx", "*.ogm", "*.k3g", "*.mp4", "*.3gp", "*.ts", "*.3gpp" };
                        files = patterns.SelectMany(i => Dir.GetFiles(i, SearchOption.AllDirectories)).Distinct().OrderBy(p => p.CreationTime).ToArray();
                    } else if(categoryIndex == Const.CATEGORY_DOCUMENT) {
                        String[] patterns = new String[] { "*.hwp", "*.doc", "*.docx", "*.ppt", "*.pptx", "*.xls", "*.xlsx", "*.htm", "*.html", "*.pdf", "*.txt", "*.smi", "*.srt" };
                        files = patterns.SelectMany(i => Dir.GetFiles(i, SearchOption.AllDirectories)).Distinct().OrderBy(p => p.CreationTime).ToArray();
                    } else if(categoryIndex == Const.CATEGORY_ARCHIEVE) {
                        String[] patterns = new String[] { "*.zip", "*.rar", "*.alz", "*.tar", "*.apk" };
                        files = patterns.SelectMany(i => Dir.GetFiles(i, SearchOption.AllDirectories)).Distinct().OrderBy(p => p.CreationTime).ToArray();
                    }

                    DateCompareFileInfo compare = new DateCompareFileInfo();
                    // The DateCompareFileInfo sort decides the final order for every category.
                    // That order is the order in which paths enter targetList and reach the
                    // loader.
                    Array.Sort(files, compare);
                    List<FileInfo> fileList = files.ToList();
                    
                    if(files.Length > 0) {
                        List<FileInfo> removeList = new List<FileInfo>();
                        for(int i=0; i < fileList.Count; i++) {
                            Boolean bDelete = false;
                            FileInfo fileInfo = fileList[i];
                            String strDetectPath = fileInfo.FullName;

                            int nPosition = strDetectPath.LastIndexOf(".") + 1;
                            String strExt = strDetectPath.Substring(nPosition, strDetectPath.Length - nPosition);

                            if(!bDelete) {
                                removeList.Add(fileList[i]);
                            }
                        }
                        fileList.Clear();
                        fileList = removeList;
                    }
                    
                    Directory.GetFiles(currentDir);
                    for(int i = 0; i < fileList.Count; i++) {
                        FileInfo fileInfo = fileList[i];
                        String strFile = fileInfo.FullName;
                        if(!targetList.Contains(strFile)) {
                            // Hidden files are never added, so they do not count toward the page
                            // threshold.
                            if((fileInfo.Attributes & FileAttributes.Hidden) == 0) {
                                targetList.Add(strFile);
                                // Threshold for the current page: with a range count of 30 and
                                // pageCnt 0, the slice is displayed as soon as the list holds 30
                                // paths.
                                if(targetList.Count >= Const.LOCAL_CONTENTLIST_RANGE_COUNT * (pageCnt + 1)) {
                                    // Each path is passed to the local loader with its index in
                                    // targetList as the item index.
                                    for(int j=Const.LOCAL_CONTENTLIST_RANGE_COUNT * pageCnt; j < Const.LOCAL_CONTENTLIST_RANGE_COUNT * (pageCnt + 1); j++) {
                                        Console.WriteLine("mLocalImageLoader.DisplayImage : "+targetList[j]);
                                        try {
                                            mLocalImageLoader.DisplayImage(targetList[j], j, hostPanel.ActiveHost.HEADER, categoryIndex);
                                        } catch(Exception e) {
                                            Console.WriteLine("mLocalImageLoader.DisplayImage out Exception : "+e.ToString());
                                        }
                                    }
                                    return false;
                                }
                            }
                        }
                    }

                } catch(System.UnauthorizedAccessException e) {
                    System.Console.WriteLine("[Form1.searchFiles() ] UnauthorizedAccessException" + e.Message);

                } catch(System.IO.DirectoryNotFoundException e) {
                    System.Console.WriteLine("[Form1.searchFiles() ] DirectoryNotFoundException" + e.Message);

                } catch(System.Threading.ThreadAbortException) {
                    bSearchFileInterrupt = true;
                    System.Console.WriteLine("[Form1.searchFiles() ] ThreadAbortException" + bSearchFileInterrupt);

                } catch(System.Threading.ThreadInterruptedException e) {
                    bSearchFileInterrupt = true;
                    System.Console.WriteLine("[Form1.searchFiles() ] ThreadInterruptedException" + e.Message);
                } catch(System.Exception e) {
                    System.Console.WriteLine("[Form1.searchFiles() ] Exception" + e.Message);
                }

                // Push the subdirectories onto the stack for traversal.
                foreach(string str in subdirs)
                    dirs.Push(str);
            } // while

            // Reached when the walk finishes. An empty list hides the loading overlay and shows
            // the no-file popup; otherwise every path from the page start to the end is displayed.
            // With a range count of 30, pageCnt 1 and 45 paths, indexes 30 to 44 are shown.
            if(targetList != null && !bSearchFileInterrupt) {
                if(targetList.Count == 0) {
                    showLoadingProgress(false);
                }

                try {
                    this.Invoke((MethodInvoker)delegate {
                        if(targetList.Count == 0) {
                            mPopupMgr.show(PopupManager.POPUP_NOFILE);
                        } else {
                            mPopupMgr.setVisible(PopupManager.POPUP_NOFILE, false);
                        }
                    });
                } catch(Exception) {
                }
                for(int j = Const.LOCAL_CONTENTLIST_RANGE_COUNT * pageCnt; j < targetList.Count; j++) {
                    try {
                        mLocalImageLoader.DisplayImage(targetList[j], j, hostPanel.ActiveHost.HEADER, categoryIndex);
                    } catch(Exception e) {
                        Console.WriteLine("mLocalImageLoader.DisplayImage out Exception : "+e.ToString());
                    }
                }
            }
            return true;
        }
        
        /// <summary>
        /// Thread entry for the local scan; obj is the boxed page number. The overlay is shown
        /// first and hidden at the end, and the scan root comes from the saved Rootpath. After an
        /// abort, the runtime re-raises the exception at the end of the catch, so the final hide is
        /// not reached on that path.
        /// </summary>
        private void DoWork(Object obj) {
            int pageCnt = (int)obj;
            showLoadingProgress(true);
            Preference pref = new Preference();
            try {
                searchFiles(pref.Rootpath, pageCnt);
            } catch(System.Threading.ThreadInterruptedException e) {
                Console.WriteLine("DoWork : ThreadInterruptedException = "+e.ToString());
            } catch(Exception e) {
                System.Console.WriteLine("DoWork searchFiles outer exception = " + e.ToString());
                try {
                    this.Invoke((MethodInvoker)delegate {
                        categoryPanel.clearPreview();
                    });
                } catch(Exception) {
                }
            }           
            showLoadingProgress(false);
        }

        /// <summary>
        /// Same as DoWork, but it scans the saved download path, and a failure is only logged
        /// without clearing the preview.
        /// </summary>
        private void DoTempWork(Object obj) {
            int pageCnt = (int)obj;
            showLoadingProgress(true);
            Preference pref = new Preference();
            try {
                searchFiles(pref.Downpath, pageCnt);
            } catch(System.Threading.ThreadInterruptedException e) {
                Console.WriteLine("DoTempWork : ThreadInterruptedException = "+e.ToString());
            } catch(Exception e) {
                System.Console.WriteLine("DoTempWork searchFiles outer exception = " + e.ToString());
            }
            showLoadingProgress(false);
        }

        /// <summary>
        /// Deletes each *.wc file anywhere under the download path, once; nothing happens if that
        /// folder does not exist.
        /// </summary>
        private void DoThumbDelete() {
            Preference pref = new Preference();
            DirectoryInfo Dir = new DirectoryInfo(pref.Downpath);
            if(Directory.Exists(pref.Downpath)) {                
                FileInfo[] files = null;

                String[] thumpFiles = new String[] { "*.wc" };
                files = thumpFiles.SelectMany(i => Dir.GetFiles(i, SearchOption.AllDirectories)).ToArray();
                for(int i = 0; i < files.Length; i++) {
                    if(files[i].Exists) {
                        files[i].Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Turns one received page into list items on a worker thread, and appends each bean to
        /// requestThumbList under its lock. Items are added only if the active host's uid equals
        /// the uid of the page's first bean, so a page arriving after the user picked another host
        /// clears the list instead. Before appending, items whose type maps to another category are
        /// removed. If the view was empty, the first item is selected and imageListItemClick fills
        /// the preview.
        /// </summary>
        public void RemoteDoWork(Object obj) {
    
            try {
                int index = 0;
                List<ContentBean> contentList = (List<ContentBean>)obj;

                ImageListViewItem[] list = new ImageListViewItem[contentList.Count];
                String[] strFileList = new String[contentList.Count];

                foreach(ContentBean contents in contentList) {
                    // FileName and Tag hold the remote path, which the double-click and drag code
                    // send back to the remote host; Text shows the title.
                    ImageListViewItem item = new ImageListViewItem(contents.getFilename());
                    item.Tag = contents.getFilename();
                    
                    String name = Utils.getFileName(contents.getFilename());                    
                    name = name.Substring(0, name.Length - (name.Length - name.LastIndexOf(".")));
                    item.Text = contents.getTitle();

                    list[index] = item;
                    Int64 nFilesize = contents.getFilesize();
                    strFileList[index] = contents.getFilename();
                    index++;
                    lock(requestThumbList) {
                        requestThumbList.Add(contents);
                    }
                }

                if(list.Length > 0) {
                    if(hostPanel.ActiveHost != null && hostPanel.ActiveHost.HEADER.getUid().Equals(contentList[0].getUid())) {
                        
                        // 차후 그림파일이 섞여 있을때 다른 이미지늘 제거하는 작업

                        List<ImageListViewItem> dellist = new List<ImageListViewItem>();
                        for(int i=0; i < imageListView.Items.Count; i++) {

                            // Unmatched types fall back to the image category, so an unknown type
                            // stays in the image list and is removed from any other category.
                            int imageListIdx = Const.CATEGORY_IMAGE;
                            String strFilename = (String)imageListView.Items[i].Tag;
                            String strExt = String.Empty;

                            String strMimeType = Utils.getMimeType(Utils.getExt(strFilename));

                            if(strMimeType.Contains("image")) {
                                imageListIdx = Const.CATEGORY_IMAGE;
                            } else if(strMimeType.Contains("music") || strMimeType.Contains("audio")) {
                                imageListIdx = Const.CATEGORY_MUSIC;
                            } else if(strMimeType.Contains("video")) {
                                imageListIdx = Const.CATEGORY_VIDEO;
                            } else if(strMimeType.Equals("application/x-hwp") || strMimeType.Equals("application/msword") || strMimeType.Equals("application/vnd.ms-powerpoin") || strMimeType.Equals("application/vnd.ms-excel") || strMimeType.Equals("text/html") || strMimeType.Equals("application/pdf") || strMimeType.Equals("application/txt")) {
                                imageListIdx = Const.CATEGORY_DOCUMENT;
                            } else if(strMimeType.Equals("application/zip") || strMimeType.Equals("application/apk")) {
                                imageListIdx = Const.CATEGORY_ARCHIEVE;
                            }

                            if(imageListIdx != categoryIndex) {
                                dellist.Add(imageListView.Items[i]);
                            }
                        }

                        // Removal, appending and selection happen together on the UI thread, and
                        // Invoke keeps this worker waiting until they are done.
                        this.Invoke((MethodInvoker)delegate {
                            if(dellist.Count > 0) {
                                imageListView.SuspendLayout();
                                for(int i=0; i < dellist.Count; i++) {
                                    Console.WriteLine("delete filename = "+dellist[i].FileName);
                                    imageListView.Items.Remove(dellist[i]);
                                }
                                imageListView.ResumeLayout();
                            }

                            bool bSelect = false;
                            if(imageListView.Items.Count == 0) {
                                bSelect = true;
                            }

                            imageListView.Items.AddRange(list);

                            if(bSelect) {
                                foreach(ImageListViewItem item in imageListView.Items) {
                                    imageListView.Focus();
                                    item.Selected = true;
                                    imageListView.Items.FocusedItem = item;
                                    ItemClickEventArgs argument = new ItemClickEventArgs(item, new Point(0, 0), MouseButtons.Left);
                                    imageListItemClick(null, argument);
                                    break;
                                }
                            }
                            imageListView.Refresh();
                        });
                    } else {
                        this.Invoke((MethodInvoker)delegate {
                            imageListView.Items.Clear();
                        });
                    }
                }
            } catch(System.Threading.ThreadInterruptedException e) {
                Console.WriteLine("[RemoteWork : ThreadInterruptedException] = " + e.ToString());
            } catch(Exception e) {
                Console.WriteLine("[RemoteWork : Exception] = " + e.ToString());
            }
        }
        
        /// <summary>
        /// ADD_HOST hands the finder's object to hostPanel together with this client's header.
        /// REMOVE_HOST carries the vanished host's notify id. An outgoing transfer to it is
        /// cancelled in sendingData; an incoming one is turned into ERROR_RECEIVE_FILE so the usual
        /// receive cleanup runs. Its registration is then removed.
        /// </summary>
        private void hostFinderEventHandler(Object obj, int message, int arg1) {            
            switch(message) {
                case ExternMessageID.ADD_HOST:
                    // argument 를 바로 이벤트 처리에 사용
                    hostPanel.updateHost(obj, mHeader);
                break;
                case ExternMessageID.REMOVE_HOST:
                    // argument 를 바로 이벤트 처리에 사용
                    
                    String notifyid = (String)obj;                                  
                    if(mTransferMgr.containList("S", notifyid)) {
                        sendingData.Cancel(notifyid);
                        bottomPanel.setSendingDevices(sendingData.getRuningCount());                                
                    } else if(mTransferMgr.containList("R", notifyid)) {
                        // The constructed error event makes tcpServerEventHandler reset the TCP
                        // state, delete the partial temp file and return the view to this client's
                        // own list.
                        TcpArgBean bean = new TcpArgBean();                                
                        bean.Msg = Const.TcpMsgEvent.ERROR_RECEIVE_FILE;
                        bean.Obj1 = mTransferMgr.getCurrentTransferInfo("R", notifyid);
                        tcpServerEventHandler(bean);
                    }
                    mTransferMgr.remove(notifyid);
                break;                
            }
        }
        
        /// <summary>
        /// Handles top-bar buttons. Settings reloads profile data after an OK dialog and restarts
        /// the servers whose folders changed. Network re-runs network selection. Remote asks the
        /// active remote host for its current media. Stream switches between streaming and file
        /// mode for the current category.
        /// </summary>
        private void TopPanelEventHandler(CommCtrl.Id controlID, bool selected) {
            // The old root, download path and password are read before the dialog, so changes can
            // be detected after it closes with OK.
            if(controlID.Equals(CommCtrl.Id.ID_SETTING)) {
                Preference preConf = new Preference();
                string strTemp = preConf.Rootpath;
                string strTemp1 = preConf.Downpath;
                string passTemp = preConf.Password;
                topPanel.setSelected(CommCtrl.Id.ID_SETTING, false);
                DialogResult res = mPopupMgr.show(PopupManager.POPUP_SETTING);
                if(res == DialogResult.OK) {
                    Preference pref = new Preference();
                    mDataBean.setNickname(pref.Name);
                    mDataBean.setPassword(pref.Password);

                    String strThumbPath = pref.Thumbpath;
                    FileInfo fi = new FileInfo(strThumbPath);
                    mDataBean.setNotifyid(fi.GetHashCode().ToString());
                    // Nickname, password and notify id are re-serialized into mHeader, which the
                    // lines below announce to hostPanel and the finder.
                    mHeader.setData(mDataBean.getBytes());
                    
                    // hostPanel.ChangePassword runs only when the saved password differs from the
                    // one read before the dialog.
                    if(!passTemp.Equals(pref.Password)) {
                        hostPanel.ChangePassword();
                    }

                    // 내 정보 수정시 나를 제외한 모든 호스트 들에게 정보 갱신
                    hostPanel.updateMyInfo(mHeader, mDataBean);
                    // 리스트에 정보 갱신
                    if(mHostFinder != null) {
                        mHostFinder.setHeader(mHeader);
                    }
                    topPanelSendBtnUpdate();

                    // 폴더 변경 시 동작
                    if(!strTemp.Equals(pref.Rootpath)) {
                        // A new root folder restarts the main HTTP server on it. If the view shows
                        // this client's own files, the running scan is aborted, the list and
                        // cached paths are cleared, and page 0 is scanned again.
                        mServerMgr.stop(ServerManager.SERVER_HTTP);
                        mServerMgr.startHttpServer(ServerManager.SERVER_HTTP, pref, IPAddress.Parse(mNetworkManager.getMyIp()));
                        if(hostPanel.ActiveHost.HEADER.getUid().Equals(mHeader.getUid())) {
                            if(mLocalContentListUiThread != null && mLocalContentListUiThread.IsAlive) {
                                mLocalContentListUiThread.Abort();
                            }
                            mLocalImageLoader.interruptThread(categoryIndex);
                            imageListView.Items.Clear();
                            categoryPanel.clearPreview();
                            clearLocalFilelist();

                            mLocalContentListUiThread = new Thread(new ParameterizedThreadStart(DoWork));
                            mLocalContentListUiThread.Start(0);
                        }
                    }
                    
                    if(!strTemp1.Equals(pref.Downpath)) {
                        // The secondary HTTP server restarts only when the download path changed
                        // and Utils.getShareDrive gives different results for the root and the
                        // download path.
                        if(!Utils.getShareDrive(pref.Rootpath).Equals(Utils.getShareDrive(pref.Downpath))) {
                            mServerMgr.stop(ServerManager.SERVER_HTTP_SUB);
                            mServerMgr.startHttpServer(ServerManager.SERVER_HTTP_SUB, pref, IPAddress.Parse(mNetworkManager.getMyIp()));                            
                        }
                    }
                }
                imageListView.Select();
            } else if(controlID.Equals(CommCtrl.Id.ID_NETWORK)) {
                // The button is deselected first. An OK from the network list passes the chosen
                // name as sender to NetworkStateChangedCallback.
                topPanel.setSelected(CommCtrl.Id.ID_NETWORK, false);
                DialogResult res = mPopupMgr.show(PopupManager.POPUP_NETWORK);

                if(res == DialogResult.OK) {
                    NetworkStateChangedCallback(NetworkListPopup.NetworkName, null);
                }
                imageListView.Select();

            } else if(controlID.Equals(CommCtrl.Id.ID_REMOTE)) {

                Header header = hostPanel.ActiveHost.HEADER;
                // Remote control is refused when the active host has this client's IP. Otherwise
                // RequestCurrentMediaInfo runs on its own thread and reports to RemoteHandler.
                if(!mHeader.getIp().Equals(header.getIp())) {
                    RequestCurrentMediaInfo cConnection = new RequestCurrentMediaInfo(header.getIp(), header.getUid(), false);
                    cConnection.handler += new RequestCurrentMediaInfo.hostThumbEventHandler(RemoteHandler);
                    Thread thread = new Thread(new ThreadStart(cConnection.run));
                    thread.Start();
                } else {
                    showMessageBox(Properties.Resources.label_can_not_remote);
                }

            } else if(controlID.Equals(CommCtrl.Id.ID_STREAM)) {
                Preference preConf = new Preference();
                // Documents and archives cannot stream, so the button is forced back to file mode
                // with a message.
                if(categoryIndex == Const.CATEGORY_DOCUMENT || categoryIndex == Const.CATEGORY_ARCHIEVE) {
                    showMessageBox(Properties.Resources.label_filesend);
                    topPanel.setSelected(CommCtrl.Id.ID_STREAM, Const.Default.FILE);
                } else {
                    String strCategory = String.Empty;
                    if(selected) {
                        strCategory = Convert.ToString(Const.Default.STREAMING);
                    } else {
                        strCategory = Convert.ToString(Const.Default.FILE);
                    }

                    // Streaming handles one file, so turning it on with several selected items is
                    // refused and the button is reset.
                    if(selected && imageListView.SelectedItems.Count > 1) {
                        showMessageBox(Properties.Resources.label_filesend);
                        imageListView.Select();
                        topPanel.setSelected(CommCtrl.Id.ID_STREAM, Const.Default.FILE);
                        return;
                    }

                    // The chosen mode is saved in a separate preference entry for each of image,
                    // music and video.
                    if(categoryIndex == Const.CATEGORY_IMAGE) {
                        preConf.update(5, strCategory);
                    } else if(categoryIndex == Const.CATEGORY_MUSIC) {
                        preConf.update(6, strCategory);
                    } else if(categoryIndex == Const.CATEGORY_VIDEO) {
                        preConf.update(7, strCategory);                        
                    }
                }
            }
        }

        /// <summary>
        /// Handles host-panel events on the caller's thread, re-creating the share and download
        /// folders before each one.
        /// </summary>
        private void hostPanelEventHandler(Object obj, int message) {
            if(!System.IO.Directory.Exists(Const.Path.ROOT)) {
                System.IO.Directory.CreateDirectory(Const.Path.ROOT);
            }
            if(!System.IO.Directory.Exists(Const.Path.DOWNLOAD)) {
                System.IO.Directory.CreateDirectory(Const.Path.DOWNLOAD);
            }

            switch(message) {
                // A dongle found while the certification popup is open counts as FOUND. The
                // pending search timer is disposed first, so a stale NOT_FOUND does not follow.
                case Const.HostPanelMsg.SEARCH_DONGLE:
                    if(this.mPopupMgr.isVisible(PopupManager.POPUP_DORTEREL_CERTIFICATION)) {
                        this.mTimeMgr.Dispose(TimerManager.TIMER_SEARCH_NETWORK);
                        searchFinishForm(Const.SearchDialogEvent.DG_FOUND);
                    }
                    break;                
                // Any newly added host also counts as FOUND. When Utils.checkAppVersion returns
                // true for its header, the low-version warning is shown unless a warning is
                // already open.
                case Const.HostPanelMsg.ADD_HOST:
                    searchFinishForm(Const.SearchDialogEvent.DG_FOUND);
                    Header header = ((Header)obj);
                    Boolean b = Utils.checkAppVersion(header);
                    if(b) {
                        if(!mPopupMgr.isVisible(PopupManager.POPUP_WARNING)) {
                            this.Invoke((MethodInvoker)delegate {
                                mPopupMgr.show(PopupManager.POPUP_WARNING, Properties.Resources.label_low_version_warning);  
                            });
                        }
                    }
                    break;
                // Switching hosts: the remote loader, local scan, local loader and remote page
                // thread are stopped. The preview, thumb requests and cached local paths are
                // cleared, and the selection count is reset. This client's own entry starts a
                // page-0 local scan; another host clears the list and starts a ContentListClient
                // from an empty start name with count 0.
                case Const.HostPanelMsg.SELECTED_HOST:
                    Header selectedHeader = (Header)obj;

                    DataBean fromDataBean = new DataBean();
                    fromDataBean.setBytes(selectedHeader.getData());
                    
                    string strUid = selectedHeader.getUid();
                    string strName = fromDataBean.getNickname();
                    System.Console.WriteLine(" host uid = "+selectedHeader.getUid());

                    // 기존 쓰레드 종료
                    mImageLoader.stopThread(categoryIndex);
                    if(mLocalContentListUiThread != null && mLocalContentListUiThread.IsAlive) {
                        mLocalContentListUiThread.Abort();
                    }
                    mLocalImageLoader.interruptThread(categoryIndex);
                    stopThread();
                    categoryPanel.disableNewContent();
                    categoryPanel.clearPreview();
                    requestThumbList.Clear();
                    clearLocalFilelist();
                    // 하단 뷰 선택 명수 초기화
                    bottomPanel.SelFilename = "0"+Properties.Resources.label_selected;
                    if(mRemoteContentListUiThread != null && mRemoteContentListUiThread.IsAlive) {
                        mRemoteContentListUiThread.Abort();
                    }

                    // 나의 리스트 요청
                    if(selectedHeader.getUid().Equals(mMyInfoBean.getUid())) {
                        // Own host: the list is cleared and DoWork scans the share from page 0.
                        imageListView.Items.Clear();
                        mLocalContentListUiThread = new Thread(new ParameterizedThreadStart(DoWork));
                        mLocalContentListUiThread.Start(0);

                    // 다른 사람의 리스트 요청                        
                    } else {
                        String strStartFilename = "";
                        int categoryRecvCnt = 0;

                        hostContentList.Clear();
                        imageListView.Items.Clear();

                        if(mCotentListThread != null) {
                            if(mCotentListThread.IsAlive) {
                                mCotentListThread.Abort();
                                mCotentListThread = null;
                            }
                        }

                        // The client gets this client's header, the selected header, the current
                        // category, an empty start file name and count 0, so the first page is
                        // requested. ContentListClient.uideligate, subscribed in Form1_Load,
                        // delivers its results to threadUIDelegate.
                        mCotentListThread = new Thread(new ThreadStart(new ContentListClient(mHeader, selectedHeader, categoryIndex, strStartFilename, categoryRecvCnt).run));
                        showLoadingProgress(true);
                        mCotentListThread.Start();

                    }
                    imageListView.Refresh();
                    break;
                // Message 108 carries a page of beans. Copies made from their bytes are appended
                // to hostContentList, while RemoteDoWork gets the received objects themselves. An
                // empty page clears the view.
                case 108:
                    if(hostContentList.Count == 0) {
                        imageListView.Items.Clear();
                    }
                    stopThread();
                    List<ContentBean> receivedList = (List<ContentBean>)obj;
                    foreach(ContentBean contents in receivedList) {
                        ContentBean content = new ContentBean();
                        content.setBytes(contents.getBytes());
                        hostContentList.Add(content);
                    }
                    categoryPanel.clearPreview();
                    if(receivedList.Count > 0) {
                        if(mRemoteContentListUiThread != null && mRemoteContentListUiThread.IsAlive) {
                            mRemoteContentListUiThread.Abort();
                        }
                        mRemoteContentListUiThread = new Thread(new ParameterizedThreadStart(RemoteDoWork));
                        mRemoteContentListUiThread.Start(receivedList);
                        break;
                    }
                    imageListView.Items.Clear();
                    Console.WriteLine("=======================> 0");
                    break;
                // Drop of list files onto a host entry; Data is the target header and Arg the
                // paths. With this client's list active, a drop on itself opens one file, and a
                // drop on another host sends from the share folder by stream or file transfer.
                // With a remote list active, backslash paths are refused and a drop back on the
                // same host plays the file there. A drop on any other host, including this client,
                // orders the remote owner to send or stream the files to it.
                case Const.HostPanelMsg.HOST_DRAGDROP:
                    CommCtrlArgs dropArgs = (CommCtrlArgs)obj;
                    Header dropHeader = (Header)dropArgs.Data;
                    String[] dropFiles = (String[])dropArgs.Arg;

                    if(hostPanel.ActiveHost.HEADER.getUid().Equals(mHeader.getUid())) {
                        // 내 파일을 내게 놓은 경우 파일 실행
                        if(mHeader.getUid().Equals(dropHeader.getUid())) {
                            // Only one file can be opened this way. A single file that exists and
                            // is not being copied opens with its shell association, or with the
                            // choose-program dialog when none is registered.
                            if(dropFiles.Length > 1) {
                                showMessageBox(Properties.Resources.label_cannot_send);
                            } else if(Utils.existFile(dropFiles[0])) {
                                if(FileCopier.isCopyingFile(dropFiles[0])) {
                                    showMessageBox(Properties.Resources.warning_copy_error);
                                } else {
                                    try {
                                        System.Diagnostics.Process.Start(dropFiles[0]);
                                    } catch(System.ComponentModel.Win32Exception) {
                                        Utils.chooseProgram(dropFiles[0]);
                                    }
                                }
                            } else {
                                showMessageBox(Properties.Resources.label_file_not_found);
                                listViewController.deleteItem(dropFiles[0]);
                            }
                            hostPanel.restoreSelect(dropHeader);
                            break;
                        }

                        Preference sharePref = new Preference();
                        // Sending is limited to paths that contain the saved share root as a
                        // substring.
                        if(!dropFiles[0].Contains(sharePref.Rootpath)) {
                            showMessageBox(Properties.Resources.warning_share_error);
                            break;
                        }

                        MyInfoBean receiver = new MyInfoBean();
                        receiver.setIp(dropHeader.getIp());
                        receiver.setUid(dropHeader.getUid());

                        // 스트리밍 전송
                        if(topPanel.getSelected(CommCtrl.Id.ID_STREAM)) {
                            // Streaming sends one file. It must exist, must not be in a copy, and
                            // must be at most Int32.MaxValue (2,147,483,647) bytes. The receiver
                            // is then told the file's URL on this client's HTTP server.
                            if(dropFiles.Length > 1) {
                                showMessageBox(Properties.Resources.label_filesend);
                                break;
                            }
                            if(!Utils.existFile(dropFiles[0])) {
                                showMessageBox(Properties.Resources.label_file_not_found);
                                listViewController.deleteItem(dropFiles[0]);
                                break;
                            }
                            if(FileCopier.isCopyingFile(dropFiles[0])) {
                                showMessageBox(Properties.Resources.warning_copy_error);
                                break;
                            }
                            FileInfo streamFile = new FileInfo(dropFiles[0]);
                            if(streamFile.Length > Int32.MaxValue) {
                                showMessageBox(Properties.Resources.warning_straming_max_size);
                                break;
                            }
                            String streamUrl = Utils.getUrlFromFile(mHeader.getIp(), Const.Port.HTTP_SERVER, dropFiles[0]);
                            AddressClient streamClient = new AddressClient(streamUrl, null, receiver, dropHeader.getIp(), dropHeader.getUid(), categoryIndex.ToString());
                            Thread streamThread = new Thread(new ThreadStart(streamClient.run));
                            streamThread.Start();
                            break;
                        }

                        // 파일 전송
                        if(dropFiles.Length == 1) {
                            // In file mode, a single file goes through FileSendClient on the
                            // thread pool, with transfer registration through callbackTransferInfo
                            // and events through tcpServerEventHandler.
                            if(!Utils.existFile(dropFiles[0])) {
                                showMessageBox(Properties.Resources.label_file_not_found);
                                listViewController.deleteItem(dropFiles[0]);
                                break;
                            }
                            if(FileCopier.isCopyingFile(dropFiles[0])) {
                                showMessageBox(Properties.Resources.warning_copy_error);
                                break;
                            }
                            FileSendClient sendClient = new FileSendClient(receiver, new FileInfo(dropFiles[0]), mMyInfoBean.getUid(), mMyInfoBean.getIp(), categoryIndex.ToString());
                            sendClient.eventHandler = new TcpServer.tcpEventHandler(tcpServerEventHandler);
                            sendClient.setTransferHandler(new deleTransferInfo(callbackTransferInfo));
                            ThreadPool.QueueUserWorkItem(new WaitCallback(sendClient.run));
                            break;
                        }

                        // Several files: if none exist, all are removed from the view. If some are
                        // missing, the user is asked, and the missing ones are removed from the
                        // view whatever the answer; only OK sends the existing ones.
                        String[] existFiles = Utils.getExistFileList(dropFiles);
                        if(existFiles.Length == 0) {
                            showMessageBox(Properties.Resources.label_file_not_found);
                            listViewController.deleteItem(dropFiles);
                            break;
                        }

                        String[] sendFiles = dropFiles;
                        if(existFiles.Length < dropFiles.Length) {
                            BtnPopup missingPopup = new BtnPopup(this, Properties.Resources.title_file_delete_dialog, Properties.Resources.label_file_not_found_question);
                            DialogResult popupResult = MaskedDialog.ShowWarningDialog(this, missingPopup, Const.DialogyType.DELETE);
                            listViewController.deleteItem(existFiles, dropFiles);
                            if(popupResult != DialogResult.OK) {
                                break;
                            }
                            sendFiles = existFiles;
                        }

                        // If any file in the set is still being copied, a warning is shown and the
                        // set is rebuilt from existFiles minus those Utils.isCopying reports.
                        bool bCopying = false;
                        foreach(String sendFile in sendFiles) {
                            if(FileCopier.isCopyingFile(sendFile)) {
                                bCopying = true;
                            }
                        }
                        if(bCopying) {
                            showMessageBox(Properties.Resources.warning_copy_error);
                            List<String> readyList = new List<String>();
                            foreach(String existFile in existFiles) {
                                if(!Utils.isCopying(existFile)) {
                                    readyList.Add(existFile);
                                }
                            }
                            sendFiles = readyList.ToArray();
                        }

                        // The list is sent starting at index 0 by FileListSendClient on the thread
                        // pool.
                        FileListSendClient listClient = new FileListSendClient(receiver, sendFiles, 0, mMyInfoBean.getUid(), mMyInfoBean.getIp(), categoryIndex.ToString());
                        listClient.eventHandler = new TcpServer.tcpEventHandler(tcpServerEventHandler);
                        listClient.setTransferHandler(new deleTransferInfo(callbackTransferInfo));
                        ThreadPool.QueueUserWorkItem(new WaitCallback(listClient.run));

                    } else if(dropFiles[0].Contains("\\")) {
                        // With a remote list active, paths containing a backslash are refused with
                        // the share warning. The remote host's selection is restored if it was the
                        // drop target.
                        showMessageBox(Properties.Resources.warning_share_error);
                        if(hostPanel.ActiveHost.HEADER.getUid().Equals(dropHeader.getUid())) {
                            hostPanel.restoreSelect(dropHeader);
                        }

                    } else if(hostPanel.ActiveHost.HEADER.getUid().Equals(dropHeader.getUid())) {
                        // 다른 기기의 파일을 그 기기에 놓은 경우 재생
                        if(dropFiles.Length > 1 || categoryIndex == Const.CATEGORY_DOCUMENT || categoryIndex == Const.CATEGORY_ARCHIEVE) {
                            // Dropping back onto the active remote host plays one streamable file
                            // there; several files, documents and archives are refused.
                            showMessageBox(Properties.Resources.label_filesend);
                        } else {
                            DataBean dropDataBean = new DataBean();
                            dropDataBean.setBytes(dropHeader.getData());

                            String remotePath = String.Empty;
                            foreach(ContentBean content in hostContentList) {
                                String dropName = String.Empty;
                                String contentName = Utils.getFileName(content.getFilename());
                                // Names are matched without extension: Substring(0, Length -
                                // (Length - LastIndexOf("."))) keeps the text before the last dot,
                                // so "clip.final.mp4" becomes "clip.final". The first bean whose
                                // name matches gives the remote path.
                                contentName = contentName.Substring(0, contentName.Length - (contentName.Length - contentName.LastIndexOf(".")));
                                if(dropFiles[0].Contains("\\")) {
                                    int nIdx = dropFiles[0].LastIndexOf("\\") + 1;
                                    dropName = dropFiles[0].Substring(dropFiles[0].LastIndexOf("\\") + 1, dropFiles[0].Length - nIdx);
                                    dropName = dropName.Substring(0, dropName.Length - (dropName.Length - dropName.LastIndexOf(".")));
                                } else {
                                    dropName = Utils.getFileName(dropFiles[0]);
                                    dropName = dropName.Substring(0, dropName.Length - (dropName.Length - dropName.LastIndexOf(".")));
                                }
                                if(dropName.Equals(contentName)) {
                                    remotePath = content.getFilename();
                                    break;
                                }
                            }

                            Header activeHeader = hostPanel.ActiveHost.HEADER;
                            MyInfoBean ownerBean = new MyInfoBean();
                            ownerBean.setIp(activeHeader.getIp());
                            ownerBean.setUid(activeHeader.getUid());
                            int port = Const.Port.HTTP_SERVER;
                            String url = "http://" + activeHeader.getIp() + ":" + port + remotePath;
                            // A path whose second character is a colon has its drive dropped and
                            // its separators turned into slashes: "C:\Music\a.mp3" becomes
                            // "//Music//a.mp3" after the cut, then "/Music/a.mp3", addressed on
                            // the owner's HTTP server port.
                            if(remotePath.IndexOf(":") == 1) {
                                String strPath = remotePath.Replace("\\", "//");
                                strPath = strPath.Substring(2, strPath.Length - 2);
                                strPath = strPath.Replace("//", "/");
                                url = "http://" + activeHeader.getIp() + ":" + port + strPath;
                            }
                            // EscapeUriString escapes characters such as spaces but leaves slashes
                            // and colons, so "/Music/a b.mp3" is sent as "/Music/a%20b.mp3".
                            url = System.Uri.EscapeUriString(url);
                            // Here the owner is both the file source and the playback target.
                            AddressClient addressClient = new AddressClient(url, null, ownerBean, activeHeader.getIp(), activeHeader.getUid(), categoryIndex.ToString());
                            Thread addressThread = new Thread(new ThreadStart(addressClient.run));
                            addressThread.Start();
                        }
                        hostPanel.restoreSelect(dropHeader);

                    } else if(dropFiles.Length > 1) {
                        // 다른 기기의 파일 여러개를 다른 기기로 보내기
                        if(topPanel.getSelected(CommCtrl.Id.ID_STREAM)) {
                            // Sending several remote files to another host requires file mode and
                            // a local server that does not report busy. Each dropped name is
                            // matched to a bean as above, and the owner gets one
                            // OrderFileListSendClient request naming the target.
                            showMessageBox(Properties.Resources.label_filesend);
                            break;
                        }
                        if(mServerMgr.isBusy()) {
                            showMessageBox(Properties.Resources.label_receiver_to_receive_fail);
                            break;
                        }
                        // remotePaths keeps drop order; a name with no matching bean leaves null
                        // at its position.
                        int k = 0;
                        String[] remotePaths = new String[dropFiles.Length];
                        foreach(String dropFile in dropFiles) {
                            foreach(ContentBean content in hostContentList) {
                                String dropName = null;
                                String contentName = Utils.getFileName(content.getFilename());
                                contentName = contentName.Substring(0, contentName.Length - (contentName.Length - contentName.LastIndexOf(".")));
                                if(dropFile.Contains("\\")) {
                                    int nIdx = dropFile.LastIndexOf("\\") + 1;
                                    dropName = dropFile.Substring(dropFile.LastIndexOf("\\") + 1, dropFile.Length - nIdx);
                                    dropName = dropName.Substring(0, dropName.Length - (dropName.Length - dropName.LastIndexOf(".")));
                                } else {
                                    dropName = Utils.getFileName(dropFile);
                                    dropName = dropName.Substring(0, dropName.Length - (dropName.Length - dropName.LastIndexOf(".")));
                                }
                                if(dropName.Equals(contentName)) {
                                    remotePaths[k] = content.getFilename();
                                    break;
                                }
                            }
                            k++;
                        }
                        MyInfoBean ownerBean = new MyInfoBean();
                        ownerBean.setIp(hostPanel.ActiveHost.HEADER.getIp());
                        ownerBean.setUid(hostPanel.ActiveHost.HEADER.getUid());
                        OrderFileListSendClient orderListClient = new OrderFileListSendClient(ownerBean, remotePaths, dropHeader.getIp(), dropHeader.getUid(), categoryIndex.ToString());
                        ThreadPool.QueueUserWorkItem(new WaitCallback(orderListClient.run));

                    } else {
                        // 다른 기기의 파일 하나를 다른 기기로 보내기
                        String remoteFile = String.Empty;
                        // One remote file is matched by name as above. It is then streamed by URL
                        // or, in file mode and when the server is not busy, ordered from the owner
                        // by OrderFileSendClient.
                        foreach(ContentBean content in hostContentList) {
                            String dropName = null;
                            String contentName = Utils.getFileName(content.getFilename());
                            contentName = contentName.Substring(0, contentName.Length - (contentName.Length - contentName.LastIndexOf(".")));
                            if(dropFiles[0].Contains("\\")) {
                                int nIdx = dropFiles[0].LastIndexOf("\\") + 1;
                                dropName = dropFiles[0].Substring(dropFiles[0].LastIndexOf("\\") + 1, dropFiles[0].Length - nIdx);
                                dropName = dropName.Substring(0, dropName.Length - (dropName.Length - dropName.LastIndexOf(".")));
                            } else {
                                dropName = Utils.getFileName(dropFiles[0]);
                                dropName = dropName.Substring(0, dropName.Length - (dropName.Length - dropName.LastIndexOf(".")));
                            }
                            if(dropName.Equals(contentName)) {
                                remoteFile = content.getFilename();
                                break;
                            }
                        }
                        MyInfoBean ownerBean = new MyInfoBean();
                        ownerBean.setIp(hostPanel.ActiveHost.HEADER.getIp());
                        ownerBean.setUid(hostPanel.ActiveHost.HEADER.getUid());

                        if(topPanel.getSelected(CommCtrl.Id.ID_STREAM)) {
                            String host = hostPanel.ActiveHost.HEADER.getIp();
                            int port = Const.Port.HTTP_SERVER;
                            String url = "http://" + host + ":" + port + remoteFile;
                            // Slash paths are escaped with slashes doubled, then restored, so
                            // "/sdcard/my song.mp3" becomes "//sdcard//my%20song.mp3" and then
                            // "/sdcard/my%20song.mp3".
                            if(remoteFile.Contains("/")) {
                                String strbuf = remoteFile.Replace("/", "//");
                                strbuf = System.Uri.EscapeUriString(strbuf);
                                strbuf = strbuf.Replace("//", "/");
                                url = "http://" + host + ":" + port + strbuf;
                            }
                            // A drive path replaces that URL with the drive-less, unescaped form,
                            // as in the drop-back case.
                            if(remoteFile.IndexOf(":") == 1) {
                                String strPath = remoteFile.Replace("\\", "//");
                                strPath = strPath.Substring(2, strPath.Length - 2);
                                strPath = strPath.Replace("//", "/");
                                url = "http://" + host + ":" + port + strPath;
                            }
                            AddressClient addressClient = new AddressClient(url, remoteFile, ownerBean, dropHeader.getIp(), dropHeader.getUid(), categoryIndex.ToString());
                            Thread addressThread = new Thread(new ThreadStart(addressClient.run));
                            addressThread.Start();
                        } else if(mServerMgr.isBusy()) {
                            showMessageBox(Properties.Resources.label_receiver_to_receive_fail);
                        } else {
                            OrderFileSendClient orderClient = new OrderFileSendClient(ownerBean, remoteFile, dropHeader.getIp(), dropHeader.getUid(), categoryIndex.ToString());
                            ThreadPool.QueueUserWorkItem(new WaitCallback(orderClient.run));
                        }
                    }
                    break;
            }
        }

        // 신규컨텐츠 대겣으로 리스트 요청
        public void categoryEventHandler(int updateIndex) {
            // categoryPanel's handler. The folders are re-created, and only a different category
            // resets the local page counter and reloads; picking the current one again does
            // nothing.
            if(!System.IO.Directory.Exists(Const.Path.ROOT)) {
                System.IO.Directory.CreateDirectory(Const.Path.ROOT);
            }
            if(!System.IO.Directory.Exists(Const.Path.DOWNLOAD)) {
                System.IO.Directory.CreateDirectory(Const.Path.DOWNLOAD);
            }

            if(categoryIndex != updateIndex) {
                mLastPageCnt = 0;
                updateContentList(updateIndex);
            }
        }

        /// <summary>
        /// Reloads the list for updateIndex on the active host. With a remote host shown, the
        /// remote loader, remote beans, thumb requests and both remote threads are stopped first.
        /// The placeholder image follows the category. categoryIndex is set before any scan or page
        /// request starts, because DoWork, searchFiles and ContentListClient read it. Finally the
        /// stream button is synced to the new category's saved mode.
        /// </summary>
        public void updateContentList(int updateIndex) {
            imageListView.Items.Clear();
            categoryPanel.clearPreview();
            // 하단 뷰 선택 명수 초기화
            bottomPanel.SelFilename = "0"+Properties.Resources.label_selected;            
            if(!hostPanel.ActiveHost.HEADER.getUid().Equals(mMyInfoBean.getUid())) {
                mImageLoader.stopThread(categoryIndex);
                hostContentList.Clear();
                requestThumbList.Clear();
                if(mCotentListThread != null && mCotentListThread.IsAlive) {
                    mCotentListThread.Abort();
                    mCotentListThread = null;
                }
                if(mRemoteContentListUiThread != null && mRemoteContentListUiThread.IsAlive) {
                    mRemoteContentListUiThread.Abort();
                    mRemoteContentListUiThread = null;
                }
            }

            if(updateIndex == Const.CATEGORY_IMAGE) {                
                imageListView.DefaultImage = Properties.Resources.image_01;
            } else if(updateIndex == Const.CATEGORY_MUSIC) {
                imageListView.DefaultImage = Properties.Resources.music_01;
            } else if(updateIndex == Const.CATEGORY_VIDEO) {
                imageListView.DefaultImage = Properties.Resources.video_01;
            } else if(updateIndex == Const.CATEGORY_DOCUMENT) {
                imageListView.DefaultImage = Properties.Resources.doc_01;
            } else if(updateIndex == Const.CATEGORY_ARCHIEVE) {
                imageListView.DefaultImage = Properties.Resources.archive_01;
            }

            // A null active host is treated as this client: the scan thread is aborted, the local
            // loader interrupted, cached paths cleared, and page 0 scanned.
            if(hostPanel.ActiveHost == null || hostPanel.ActiveHost.HEADER.getUid().Equals(mMyInfoBean.getUid())) {
                categoryIndex = updateIndex;                
                if(mLocalContentListUiThread != null && mLocalContentListUiThread.IsAlive) {
                    mLocalContentListUiThread.Abort();
                }
                mLocalImageLoader.interruptThread(categoryIndex);
                clearLocalFilelist();
                mLocalFileList.getFileList(categoryIndex);
                imageListView.Items.Clear();
                mLocalContentListUiThread = new Thread(new ParameterizedThreadStart(DoWork));
                mLocalContentListUiThread.Start(0);
            } else {
                categoryIndex = updateIndex;                
                imageListView.Items.Clear();
                imageListView.Refresh();

                String strStartFilename = "";
                int nCount = 0;

                // Remote host: a fresh ContentListClient requests the new category from offset 0,
                // with the overlay shown.
                mCotentListThread = new Thread(new ThreadStart(new ContentListClient(mHeader, hostPanel.ActiveHost.HEADER, categoryIndex, strStartFilename, nCount).run));
                showLoadingProgress(true);
                mCotentListThread.Start();

            }

            topPanelSendBtnUpdate();
        }

        /// <summary>
        /// Called from RequestCurrentMediaInfo threads. BeginInvoke posts RemoteHandlerUI to the UI
        /// thread without waiting, so the network thread is not held while a modal popup is open.
        /// </summary>
        public void RemoteHandler(int message, object obj) {            
            try {
                RemoteDelegate remoteDelegate = new RemoteDelegate(RemoteHandlerUI);
                object[] parameters = new object[] { message, obj};
                BeginInvoke(remoteDelegate, parameters);
            } catch(Exception e){
                Console.WriteLine("[Form1.RemoteHandler() ] Exception =" + e, this.ToString());

            }
        }

        /// <summary>
        /// Handles remote-control states on the UI thread. The first PLAY_START opens
        /// RemoteMediaPopup modally; ShowDialog runs its own message loop, so later posted
        /// PLAY_START messages update the open popup. SHOW_NOT_REMOTE and a true
        /// SHOW_NOT_REMOTE_CURRENT_INFO close an open popup and set bNotRemote, so the message
        /// appears once the dialog call returns. Without a popup, SHOW_NOT_REMOTE shows the message
        /// at once.
        /// </summary>
        private void RemoteHandlerUI(int message, object obj) {            
            switch(message) {
                case Const.MediaRemoteMsg.PLAY_START:
                    Header header = hostPanel.ActiveHost.HEADER;
                    if(remotePopup == null) {
                        remotePopup = new RemoteMediaPopup(obj, header);
                        remotePopup.eventHandler = new TcpServer.tcpEventHandler(tcpServerEventHandler);
                        remotePopup.remotehandler = new RemoteMediaPopup.hostThumbEventHandler(RemoteHandler);
                        MaskedDialog.ShowDialog(this, remotePopup, Const.DialogyType.REMOTE);
                        // After the modal call returns, the popup is disposed and the field
                        // cleared, so the next PLAY_START opens a new one.
                        remotePopup.Dispose();
                        remotePopup = null;

                        if (Form1.bNotRemote) {
                            this.Select();
                            Form1.bNotRemote = false;

                            showMessageBox(Properties.Resources.label_can_not_remote);
                        }
                    } else {
                        remotePopup.updateInfo(obj, header);
                        MaskedDialog.updateSize(this, remotePopup);
                    }
                    break;
                case Const.MediaRemoteMsg.SHOW_NOT_REMOTE:
                    if(remotePopup != null) {
                        remotePopup.closeDialog(null, null);
                        Form1.bNotRemote = true;
                    } else {
                        showMessageBox(Properties.Resources.label_can_not_remote);
                    }

                    break;
                case Const.MediaRemoteMsg.SHOW_NOT_REMOTE_CURRENT_INFO:
                    bool bFlag = (bool)obj;
                    if(!bFlag) {
                        showMessageBox(Properties.Resources.label_can_not_remote);
                    } else {
                        if(remotePopup != null) {
                            remotePopup.closeDialog(null, null);
                            Form1.bNotRemote = true;
                        }
                    }
                    break;
                // Message 4 only shows the can-not-remote message.
                case 4:
                    showMessageBox(Properties.Resources.label_can_not_remote);
                    break;
            }
        }

        /// <summary>
        /// Loads thumbnails for a visible remote range. StartIndex is incremented per bean, so
        /// consecutive beans get consecutive list indexes: with Location.X 10 and three beans,
        /// indexes 10, 11 and 12.
        /// </summary>
        private void RemoteThumbWork(Object b) {
            RemoteThumbParam param = (RemoteThumbParam) b;
            for(int i=0; i < param.List.Count; i++) {
                mImageLoader.DisplayImage(param.List[i], param.StartIndex++, param.Header, param.CategoryIndex);
            }
        }

        #region 그리드 리스트 컨텍스트 메뉴 처리..........................

        /// <summary>
        /// Image, music and video restore their saved transfer mode; documents and archives are
        /// fixed to file mode.
        /// </summary>
        private void topPanelSendBtnUpdate() {
            Preference preConf = new Preference();
            // 전송모드 버튼 업데이트
            if(categoryIndex == Const.CATEGORY_IMAGE) {
                topPanel.setSelected(CommCtrl.Id.ID_STREAM, preConf.ModeImage);
            } else if(categoryIndex == Const.CATEGORY_MUSIC) {
                topPanel.setSelected(CommCtrl.Id.ID_STREAM, preConf.ModeMusic);
            } else if(categoryIndex == Const.CATEGORY_VIDEO) {
                topPanel.setSelected(CommCtrl.Id.ID_STREAM, preConf.ModeVideo);
            } else if(categoryIndex == Const.CATEGORY_DOCUMENT) {
                topPanel.setSelected(CommCtrl.Id.ID_STREAM, Const.Default.FILE);
            } else if(categoryIndex == Const.CATEGORY_ARCHIEVE) {
                topPanel.setSelected(CommCtrl.Id.ID_STREAM, Const.Default.FILE);
            }
            
        }

        private void clearLocalFilelist() {
            mLocalFileList.clear();
        }
        #endregion

        /// <summary>
        /// Message 100 from the certification popup passes its object as the network name to
        /// NetworkStateChangedCallback, with a CustomEvent whose id is 1.
        /// </summary>
        private void loadingDialogCallback(int msg, object obj1) {
            switch(msg) {
            case 100:
                CustomEvent event1 = new CustomEvent();
                event1.EventId = 1;
                NetworkStateChangedCallback(obj1, event1);
                break;
            }
        }

        /// <summary>
        /// Handles LOCAL_LIST_VIEW_UPDATE from LocalImageLoader and from updateImageListView, only
        /// while bRunning. obj1 holds paths and obj2 an index: -1 means one new file to insert at
        /// the top, and any other index appends the paths. Inserting builds the display name,
        /// selects the new first item and, unless the server is busy, previews it. If the view was
        /// empty beforehand, the first item is also focused and imageListItemClick runs. The
        /// overlay is hidden afterwards.
        /// </summary>
        private void imageLoaderCallback(int message, object obj1, object obj2, object obj3) {
            if(bRunning) {
                if(message == Const.ImageListViewMsg.LOCAL_LIST_VIEW_UPDATE) {
                    Console.WriteLine("================================================================================");
                    Console.WriteLine("imageLoaderCallback callback!!!");
                    Console.WriteLine("================================================================================");

                    String[] list = (String[])obj1;
                    int index = (int)obj2;
                    int totalCount = (int)obj3;
                    int fileCategory = Const.CATEGORY_IMAGE;
                    try {
                        if(imageListView.Items.Count > 0) {

                            List<ImageListViewItem> collList = new List<ImageListViewItem>();
                            for(int i = 0; i < imageListView.Items.Count; i++) {
                                String strFilename = imageListView.Items[i].FileName;
                                String strExt = String.Empty;

                                String strMimeType = Utils.getMimeType(Utils.getExt(strFilename));

                                int nPosition = strFilename.LastIndexOf(".") + 1;
                                strExt = strFilename.Substring(nPosition, strFilename.Length - nPosition);

                                if(strMimeType.Contains("image")) {
                                    fileCategory = Const.CATEGORY_IMAGE;

                                } else if(strMimeType.Contains("music") || strMimeType.Contains("audio")) {
                                    fileCategory = Const.CATEGORY_MUSIC;

                                } else if(strMimeType.Contains("video")) {
                                    fileCategory = Const.CATEGORY_VIDEO;

                                } else if(strMimeType.Equals("application/x-hwp") || strMimeType.Equals("application/msword") || strMimeType.Equals("application/vnd.ms-powerpoin") || strMimeType.Equals("application/vnd.ms-excel") || strMimeType.Equals("text/html") || strMimeType.Equals("application/pdf") || strMimeType.Equals("application/txt")) {
                                    fileCategory = Const.CATEGORY_DOCUMENT;

                                } else if(strMimeType.Equals("application/zip") || strMimeType.Equals("application/apk")) {
                                    fileCategory = Const.CATEGORY_ARCHIEVE;
                                }

                                if(fileCategory != categoryIndex) {
                                    collList.Add(imageListView.Items[i]);
                                }

                                if(collList.Count > 0) {
                                    this.Invoke((MethodInvoker)delegate {
                                        imageListView.Items.Clear();
                                    });
                                }
                            }
                        }
                    } catch(Exception e) {
                        Console.WriteLine("exception : "+e.ToString());
                    }
                    try {
                        this.Invoke((MethodInvoker)delegate {
                            bool select = false;
                            if(imageListView.Items.Count == 0) {
                                select = true;
                            }
                            //index == -1 add item
                            if(index == -1) {
                                // A single new item is named by its file name without folder or
                                // extension; for example "D:\Share\pic.01.jpg" gives "pic.01".
                                imageListView.SuspendLayout();
                                String name = String.Empty;
                                ImageListViewItem item = new ImageListViewItem();
                                String strFilename = list[0];
                                item.FileName = strFilename;
                                if(strFilename.Contains("\\")) {
                                    int nIdx = strFilename.LastIndexOf("\\")+1;
                                    name = strFilename.Substring(strFilename.LastIndexOf("\\")+1, strFilename.Length - nIdx);
                                    name = name.Substring(0, name.Length - (name.Length - name.LastIndexOf(".")));
                                } else {
                                    name = Utils.getFileName(strFilename);
                                    name = name.Substring(0, name.Length - (name.Length - name.LastIndexOf(".")));
                                }

                                if(fileCategory == Const.CATEGORY_MUSIC) {
                                    try {
                                        // The music title comes from the file's tag, or from the
                                        // file name without extension when the tag has none. A
                                        // read error falls back to the plain file name.
                                        TagLib.File file = TagLib.File.Create(strFilename);
                                        String title = file.Tag.Title;
                                        if(title==null) {
                                            title = System.IO.Path.GetFileName(strFilename);
                                            title = title.Substring(0, title.Length - (title.Length - title.LastIndexOf(".")));
                                        }
                                        
                                        //음악 트가 임의로 입력된것을 에러처리
                                        bool bLangCheck = false;
                                        // A title with no OtherLetter characters, such as Hangul
                                        // or CJK, is re-read: each char becomes an ISO-8859-9
                                        // byte, and the bytes are decoded as EUC-KR into UTF-8
                                        // text. A pure ASCII title such as "Song 1" is unchanged
                                        // because both encodings share that range. A title with
                                        // OtherLetter characters is kept as read.
                                        char[] charArray = title.ToCharArray();
                                        foreach(char ch in charArray) {
                                            if(Char.GetUnicodeCategory(ch) == UnicodeCategory.OtherLetter) {
                                                bLangCheck = true;
                                            }
                                        }
                                        if(!bLangCheck) {
                                            System.Text.Encoding MSGulim = System.Text.Encoding.GetEncoding("euc-kr");
                                            System.Text.Encoding ASCII = System.Text.Encoding.GetEncoding("iso-8859-9");
                                            System.Text.Encoding UTF8 = System.Text.Encoding.UTF8;
                                            byte[] EncodedBytes1 = ASCII.GetBytes(title);
                                            byte[] ConvertFromANSI = System.Text.Encoding.Convert(MSGulim, UTF8, EncodedBytes1);
                                            item.Text = UTF8.GetString(ConvertFromANSI);
                                        } else {
                                            item.Text = title;
                                        }
                                        
                                    } catch(Exception) {
                                        item.Text = Path.GetFileName(strFilename);
                                    }
                                } else {
                                    item.Text = name;
                                }

                                Console.WriteLine("================================================================================");
                                Console.WriteLine("insert item : "+item.Text);
                                Console.WriteLine("================================================================================");
                                // The new item is inserted at index 0 and made the only selected
                                // and focused item, so a copied or received file is highlighted
                                // first.
                                lock(imageListView) {
                                    imageListView.Items.Insert(0, item);
                                    // 복사시 항상 첫번재 파일을 선택하도록 추가함
                                    imageListView.ClearSelection();
                                    imageListView.Items[0].Selected = true;
                                    imageListView.Items[0].Focused = true;
                                }
                                
                                // The preview uses the file's own thumbnail for this client's list
                                // and the resized list thumbnail otherwise. It is skipped while
                                // mServerMgr reports busy.
                                if(!mServerMgr.isBusy()) {
                                    if(hostPanel.ActiveHost == null || hostPanel.ActiveHost.HEADER.getUid().Equals(mMyInfoBean.getUid())) {
                                        Image fairThumbnail = Utils.getThumbnail(item.FileName);
                                        categoryPanel.setPreview(categoryIndex, fairThumbnail, item.FileName, item.FileSize);
                                    } else {
                                        Image image = imageListView.Items[0].ThumbnailImage;                                    
                                        Image resizeThumbnail = Utils.resizeImage(image, new Size(Const.THUMB_SIZE , Const.THUMB_SIZE), Const.COLOR_THUMB_BACKGROUND);
                                        categoryPanel.setPreview(categoryIndex, resizeThumbnail, item.FileName, item.FileSize);
                                    }
                                }
                                imageListView.ResumeLayout();
                                imageListView.Refresh();
                            } else {
                                imageListView.Items.AddRange(list);
                            }
                            // Auto-selection after a load is also skipped while the server is
                            // busy.
                            if(!mServerMgr.isBusy()) {
                                if(select) {
                                    foreach(ImageListViewItem item in imageListView.Items) {
                                        imageListView.Focus();
                                        item.Focused = item.Selected = true;
                                        imageListView.Items.FocusedItem = item;
                                        ItemClickEventArgs argument = new ItemClickEventArgs(item, new Point(0, 0), MouseButtons.Left);
                                        imageListItemClick(null, argument);
                                        break;
                                    }
                                }
                                imageListView.Refresh();
                            }
                        });
                    } catch(Exception e) {                        
                        System.Console.WriteLine("[Form1.imageLoaderCallback() ] Exception "+e.ToString());
                    }
                    showLoadingProgress(false);
                } 
            }            
        }

        /// <summary>
        /// Shared callback for worker threads and static delegates: the content-list client, the
        /// loaders, the popup manager, the copier and the address client. It first hides the
        /// loading overlay whatever the message, then branches by message id. Branches that touch
        /// controls marshal through Invoke, which keeps the calling thread waiting until the UI
        /// work is done.
        /// </summary>
        public void threadUIDelegate(int message, object obj1, object obj2, object obj3) {
            showLoadingProgress(false);
            
            // A remote thumbnail is ready; obj1 is the ThumbBean and obj2 the item index. Beans
            // with an empty path are ignored, and indexes past the end of the view are skipped.
            // For a focused item, the preview is also refreshed with size and name from
            // hostContentList at that index; an ArgumentException while resizing leaves the
            // preview as it was.
            if(message == Const.ImageListViewMsg.HOST_LIST_VIEW_UPDATE) {
                ThumbBean ThumbBean = (ThumbBean)obj1;
                string strPath = ThumbBean.ThumbPath;
                Image image = ThumbBean.ThumbImage;
                int index = (int)obj2;
                
                if(strPath != String.Empty) {
                    this.Invoke((MethodInvoker)delegate {
                        if(imageListView.Items.Count > 0 && imageListView.Items.Count > index) {
                            ImageListViewItem item = imageListView.Items[index];
                            item.Tag = (String)item.FileName;
                            item.ThumbnailImage = image;

                            Console.WriteLine(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
                            Console.WriteLine("Filename = "+item.FileName+", index = "+index);
                            Console.WriteLine(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");

                            imageListView.Refresh();
                            
                            if(item.Focused) {
                                try {
                                    Image resizeThumbnail = Utils.resizeImage(item.ThumbnailImage, new Size(Const.THUMB_SIZE, Const.THUMB_SIZE), Const.COLOR_THUMB_BACKGROUND);
                                    categoryPanel.setPreview(categoryIndex, resizeThumbnail, hostContentList[index].getFilename(), hostContentList[index].getFilesize());
                                } catch(System.ArgumentException) {
                                    
                                }                                
                            }
                        }
                    });
                }
            } else if(message == Const.ImageListViewMsg.LOCAL_LIST_VIEW_UPDATE) {
                // Local paths from a loader follow the same insert-or-append rule as
                // imageLoaderCallback, without music titles or preview. The first item is still
                // selected automatically when the view was empty.
                String[] list = (String[])obj1;
                int index = (int)obj2;
                int totalCount = (int)obj3;

                if(imageListView.Items.Count > 0) {
                    List<ImageListViewItem> otherList = new List<ImageListViewItem>();
                    for(int i = 0; i < imageListView.Items.Count; i++) {
                        int fileCategory = Const.CATEGORY_IMAGE;
                        String strItemName = imageListView.Items[i].FileName;
                        String strMimeType = Utils.getMimeType(Utils.getExt(strItemName));

                        if(strMimeType.Contains("image")) {
                            fileCategory = Const.CATEGORY_IMAGE;
                        } else if(strMimeType.Contains("music") || strMimeType.Contains("audio")) {
                            fileCategory = Const.CATEGORY_MUSIC;
                        } else if(strMimeType.Contains("video")) {
                            fileCategory = Const.CATEGORY_VIDEO;
                        } else if(strMimeType.Equals("application/x-hwp") || strMimeType.Equals("application/msword") || strMimeType.Equals("application/vnd.ms-powerpoin") || strMimeType.Equals("application/vnd.ms-excel") || strMimeType.Equals("text/html") || strMimeType.Equals("application/pdf") || strMimeType.Equals("application/txt")) {
                            fileCategory = Const.CATEGORY_DOCUMENT;
                        } else if(strMimeType.Equals("application/zip") || strMimeType.Equals("application/apk")) {
                            fileCategory = Const.CATEGORY_ARCHIEVE;
                        }

                        if(fileCategory != categoryIndex) {
                            otherList.Add(imageListView.Items[i]);
                        }

                        for(int j = 0; j < otherList.Count; j++) {
                            Console.WriteLine("filename = " + otherList[j].FileName);
                        }
                    }
                }

                this.Invoke((MethodInvoker)delegate {

                    bool select = false;
                    if(imageListView.Items.Count == 0) {
                        select = true;
                    }

                    //index == -1 add item
                    if(index == -1) {
                        // Index -1 inserts one item at the top, named by its file name without
                        // extension; other indexes append every path.
                        String name = String.Empty;
                        ImageListViewItem item = new ImageListViewItem();
                        String strFilename = list[0];
                        item.FileName = strFilename;
                        if(strFilename.Contains("\\")) {
                            int nIdx = strFilename.LastIndexOf("\\")+1;
                            name = strFilename.Substring(strFilename.LastIndexOf("\\")+1, strFilename.Length - nIdx);
                            name = name.Substring(0, name.Length - (name.Length - name.LastIndexOf(".")));
                        } else {
                            name = Utils.getFileName(strFilename);
                            name = name.Substring(0, name.Length - (name.Length - name.LastIndexOf(".")));
                        }
                        item.Text = name;

                        imageListView.Items.Insert(0, item);
                    } else {
                        imageListView.Items.AddRange(list);
                    }

                    if(select) {
                        foreach(ImageListViewItem item in imageListView.Items) {
                            imageListView.Focus();
                            item.Focused = item.Selected = true;
                            imageListView.Items.FocusedItem = item;
                            ItemClickEventArgs argument = new ItemClickEventArgs(item, new Point(0, 0), MouseButtons.Left);
                            imageListItemClick(null, argument);
                            break;
                        }
                    }
                    imageListView.Refresh();
                    
                });
            } else if(message == Const.HostPanelMsg.RECEIVE_CONTENT_LIST) {
                // A page of remote beans. Copies are appended to hostContentList, and the no-file
                // popup follows the total count. Any running RemoteDoWork is aborted and joined
                // before a new one processes this page.
                try {
                    showLoadingProgress(false);
                    this.Invoke((MethodInvoker)delegate {
                        if(hostContentList.Count == 0) {
                            imageListView.Items.Clear();
                        }
                        stopThread();                        
                        List<ContentBean> contentList = (List<ContentBean>)obj2;
                        foreach(ContentBean contents in contentList) {
                            ContentBean content = new ContentBean();
                            content.setBytes(contents.getBytes());
                            hostContentList.Add(content);
                        }
                        if(hostContentList.Count == 0) {
                            mPopupMgr.show(PopupManager.POPUP_NOFILE);
                        } else {
                            mPopupMgr.setVisible(PopupManager.POPUP_NOFILE, false);
                        }

                        if(mRemoteContentListUiThread != null && mRemoteContentListUiThread.IsAlive) {
                            mRemoteContentListUiThread.Abort();
                            mRemoteContentListUiThread.Join();
                        }

                        mRemoteContentListUiThread = new Thread(new ParameterizedThreadStart(RemoteDoWork));
                        mRemoteContentListUiThread.Start(obj2);
                    });
                } catch(Exception e) {
                    Console.WriteLine("RECEIVE_CONTENT_LIST Exception = "+e.ToString());
                }
            } else if(message == Const.AddressClientMsg.MSG_CONTENT_HIDDEN_CANCELED) {                
                // obj1 is the uid of the host whose content was hidden or cancelled. An unknown
                // uid, or a host with device id CP, gives the file-not-found message; other hosts
                // get the cancelled message. The active host is then reselected, which reloads its
                // list.
                Header header = null;
                try {
                    header = mHostFinder.getHeaderFromUid((String)obj1);
                } catch(Exception) {
                }
                if(header == null) {
                    showMessageBoxFileNotFound(Properties.Resources.label_file_not_found);
                } else {
                    String deviceId = Utils.getDeviceId(header);
                    if(deviceId.Equals(Const.DeviceId.CP)) {
                        showMessageBoxFileNotFound(Properties.Resources.label_file_not_found);
                    } else {
                        showMessageBoxFileNotFound(Properties.Resources.label_cancelled);
                    }
                }
                this.Invoke((MethodInvoker)delegate {
                    hostPanelEventHandler(hostPanel.ActiveHost.HEADER, Const.HostPanelMsg.SELECTED_HOST);
                });
            } else if(message == Const.ThreadEvent.SEARCH_FILE_DONE) {
                this.Invoke((MethodInvoker)delegate {
                });
            } else if(message == 210) {
                // Copy result: a CopyBean from FileCopier plus the list of categories of the
                // copied files. A null file array means the copy failed. With this client's list
                // shown, each file is registered through updateImageListView without a view
                // update. The list then reloads if the current category received files; otherwise
                // the other categories get the new-content symbol. An empty array reloads the
                // current category.
                CopyBean bean = (CopyBean)obj1;
                this.Invoke((MethodInvoker)delegate {
                    String[] files = bean.Files;
                    List<int> categoryList = (List<int>)obj2;
                    if(files == null) {
                        mPopupMgr.show(PopupManager.POPUP_WARNING, Properties.Resources.warning_copy_error);
                    } else if(files.Length > 0) {
                        if(hostPanel.ActiveHost.HEADER.getUid().Equals(mHeader.getUid())) {
                            for(int i = 0; i < files.Length; i++) {
                                updateImageListView(files[i], -1, false);
                            }
                            if(categoryList.Contains(categoryIndex)) {
                                updateContentList(categoryIndex);
                            } else {
                                updateNewSymbol(categoryList);
                            }
                        } else {
                            updateNewSymbol(categoryList);
                        }
                    } else {
                        updateContentList(categoryIndex);
                    }
                });
            } else if(message == Const.UiUpdateMsg.UI_UPDATE_THUMB_DEVICE_ID) {

                // Profile refresh: nickname and notify id are read from preferences, and the
                // header is re-serialized and announced. Then the network is searched again,
                // servers are started and DG_NOT_FOUND is scheduled.
                Preference pref = new Preference();
                mDataBean.setNickname(pref.Name);

                String strThumbPath = pref.Thumbpath;
                FileInfo fi = new FileInfo(strThumbPath);
                mDataBean.setNotifyid(fi.GetHashCode().ToString());
                mHeader.setData(mDataBean.getBytes());

                // 내 정보 수정시 나를 제외한 모든 호스트 들에게 정보 갱신
                hostPanel.updateMyInfo(mHeader, mDataBean);

                Boolean bNetwork = mNetworkManager.searchNetwork();
                if(bNetwork) {
                    mMyInfoBean.setIp(mNetworkManager.getMyIp());
                    mHeader.setIp(mMyInfoBean.getIp());
                    hostPanel.updateMyInfo(mHeader, mDataBean);
                    
                    bRunning = true;
                    startServer();

                    try {
                        this.Invoke((MethodInvoker)delegate {
                            topPanel.CURRENT_NETWORK = mNetworkManager.SelectName;
                        });
                    } catch(Exception) {
                    }
                }
                
                // Scheduled even when no network was found, so searchFinishForm can update the
                // certification popup if it is showing.
                mTimeMgr.StartTimer(TimerManager.TIMER_SEARCH_NETWORK, new TimerCallback(searchFinishForm), Const.SearchDialogEvent.DG_NOT_FOUND, 7000, -1);
            } else if(message == 402) {
                // Message 402 forwards a drop received elsewhere to fileDragDrop, as if it had hit
                // the list.
                DropFileEventArgs dropArgs = (DropFileEventArgs)obj1;
                fileDragDrop(new object(), dropArgs);
            }
        }

        /// <summary>
        /// Marks each category in the list as having new content.
        /// </summary>
        private void updateNewSymbol(List<int> categoryList) {
            for(int i=0; i < categoryList.Count; i++) {
                categoryPanel.displayNewSymbol(categoryList[i]);
            }
        }

        /// <summary>
        /// Context-menu Delete. Each selected existing file is deleted and removed from the list,
        /// unless bottomPanel.ReceiveFilename contains its name, which marks a file currently being
        /// received. The selection count is then refreshed.
        /// </summary>
        private void MenuClick(object obj, EventArgs ea) {
            MenuItem menuItem = (MenuItem)obj;
            string text = menuItem.Text;
            if(text == "Delete") {
                imageListView.SuspendLayout();
                foreach(ImageListViewItem item in imageListView.SelectedItems.ToArray()) {
                    FileInfo fi = new FileInfo(item.FileName);
                    if(fi.Exists) {
                        String strFilename = String.Empty;
                        // The name after the last backslash is what gets compared; for example
                        // "D:\Share\a.jpg" gives "a.jpg".
                        int nIdx = fi.FullName.LastIndexOf("\\") + 1;
                        strFilename = fi.FullName.Substring(fi.FullName.LastIndexOf("\\") + 1, fi.FullName.Length - nIdx);
                        //현재 파일을 방금 전송받아오는 상태이면 파일을 삭제하지 않음
                        if(bottomPanel.ReceiveFilename == null || !bottomPanel.ReceiveFilename.Contains(strFilename)) {
                            fi.Delete();
                            imageListView.Items.Remove(item);
                            categoryPanel.clearPreview();
                        }
                    }
                }
                imageListView.ResumeLayout(true);

                bottomPanel.SelFilename = imageListView.SelectedItems.Count + Properties.Resources.label_selected;
            }
        }

        #region DragDrop 처리..........................

        /// <summary>
        /// Dragging over the guide panel always shows the copy cursor.
        /// </summary>
        private void guideDragEnterHandler(object sender, DragEventArgs e) {
            e.Effect = DragDropEffects.Copy;
        }
        #endregion

        #region 하단 버튼 처리..........................

        /// <summary>
        /// Opens the sending list modally; cancelling rows calls SendCancel.
        /// </summary>
        private void uploadviewBtnClick(Object sender, CommCtrlArgs args) {
            SendingPopup sendView = new SendingPopup(this, sendingData, new SendingPopup.SendListEventHandler(SendCancel));
            MaskedDialog.ShowDialog(this, sendView, Const.DialogyType.SENDING);
            
            // 전송 매니저에서 창을 닫을때 포커스 오류 수정
            imageListView.Select();
        }

        /// <summary>
        /// After confirmation, every incoming transfer is cancelled and the TCP server state is set
        /// back to NORMAL, as END_RECEIVE_FILE does.
        /// </summary>
        private void cancelBtnClick(Object sender, CommCtrlArgs args) {
            BtnPopup popup = new BtnPopup(this, Properties.Resources.label_receive_cancel_title, Properties.Resources.label_receive_cancel_msg);
            DialogResult res = MaskedDialog.ShowWarningDialog(this, popup, Const.DialogyType.RECEIVE_CANCEL);
            if(res == DialogResult.OK) {
                mTransferMgr.cancel("R");
                //  하단에서 전송취소 버튼 클릭할시 
                mServerMgr.setState(Const.TCPState.NORMAL);
            }
        }
        
        #endregion

        /// <summary>
        /// Cancels sends. "ALL" cancels every outgoing transfer locally and sends a
        /// TransferCancelClient request with uid "ALL" to each row's IP. Any other uid cancels that
        /// uid and its one row. Each request runs on its own thread.
        /// </summary>
        private void SendCancel(int message, Object obj, Object obj1) {
            String strUid = (String)obj;
            if("ALL".Equals(strUid)) {
                mTransferMgr.cancel("S");
                SendingData sendAll = (SendingData)obj1;
                for(int i=0; i < sendAll.getCount(); i++) {
                    SendingData.Data s = sendAll.get(i);
                    TransferCancelClient cancelClient = new TransferCancelClient(s.ip, strUid, "S", s.sfIndex);
                    Thread thread = new Thread(new ThreadStart(cancelClient.run));
                    thread.Start();
                }
            } else {
                mTransferMgr.cancel("S", strUid);
                SendingData.Data s = (SendingData.Data)obj1;
                TransferCancelClient cancelClient = new TransferCancelClient(s.ip, strUid, "S", s.sfIndex);
                Thread thread = new Thread(new ThreadStart(cancelClient.run));
                thread.Start();
            }
        }

        /// <summary>
        /// Registers a copied or received file in the category list chosen by its type, so paging
        /// and later scans know it. Types come from the registry MIME first and from the extension
        /// table second. A file matching no category goes into a new empty list that is not kept.
        /// An index other than -1 becomes the file's position in that list. Only with this client's
        /// list shown does the local loader receive the file: -1 puts it at the top and, with
        /// update, inserts it through imageLoaderCallback; other indexes display it at its
        /// position.
        /// </summary>
        private void updateImageListView(String file, int index, bool update) {
            FileInfo info = new FileInfo(file);
            Console.WriteLine("{0}: {1}, {2}", info.Name, info.Length, info.CreationTime);

            List<String> wantedFiles = new List<String>();
            String strMimeType = Utils.GetRegMimeType(file).ToLower();
            String strExt = Utils.getMimeType(Utils.getExt(file));
            
            if(strMimeType.Contains("image")) {
                wantedFiles = mLocalFileList.getFileList(Const.CATEGORY_IMAGE);
            } else if(strMimeType.Contains("audio") || strExt.Contains("music")) {
                wantedFiles = mLocalFileList.getFileList(Const.CATEGORY_MUSIC);
            } else if(strMimeType.Contains("video") || strExt.Contains("video")) {
                wantedFiles = mLocalFileList.getFileList(Const.CATEGORY_VIDEO);
            } else if(strExt.Equals("application/x-hwp") || strExt.Equals("application/msword") || strExt.Equals("application/vnd.ms-powerpoin") || strExt.Equals("application/vnd.ms-excel") || strExt.Equals("text/html") || strExt.Equals("application/pdf") || strExt.Equals("application/txt")) {
                wantedFiles = mLocalFileList.getFileList(Const.CATEGORY_DOCUMENT);
            } else if(strExt.Equals("application/zip") || strExt.Equals("application/apk")) {
                wantedFiles = mLocalFileList.getFileList(Const.CATEGORY_ARCHIEVE);
            }
            
            wantedFiles.Add(file);
            mLocalFileList.getFileList(categoryIndex);

            // For example, a received file that becomes the 12th entry of its category list gets
            // index 11.
            if(index != -1) {
                index = wantedFiles.Count-1;
            }

            // UI쓰레드에서 복사작업 완료 처리 시 실행될때 유지되는 variables의 보호를 위해 로컬 리스트로 재정의
            string[] filenames = new string[1];
            filenames[0] = file;
            if(hostPanel.ActiveHost.HEADER.getUid().Equals(mHeader.getUid())) {
                if(index == -1) {
                    mLocalImageLoader.putImage(file, index, hostPanel.ActiveHost.HEADER, categoryIndex);
                    if(update) {
                        imageLoaderCallback(Const.ImageListViewMsg.LOCAL_LIST_VIEW_UPDATE, filenames, index, categoryIndex);
                    }
                } else {
                    mLocalImageLoader.DisplayImage(file, index, hostPanel.ActiveHost.HEADER, categoryIndex);
                }
            }
        }        

        /// <summary>
        /// Handles events from TCP servers, send clients, the remote popup, the delete client and
        /// hostFinderEventHandler, mostly on their threads; UI changes go through Invoke. Message
        /// ids are Const.TcpMsg and Const.TcpMsgEvent values plus a few plain numbers. Each case
        /// reads Str, Arg1, Arg2, Obj1 and Obj2 in its own way.
        /// </summary>
        public void tcpServerEventHandler(TcpArgBean bean) {
            switch(bean.Msg) {
                case Const.TcpMsg.RECEIVE_SHORT_MSG:
                    String strReqType = (String)bean.Str;
                    int strHeaderType = (int)bean.Arg1;

                    // 새로운 파일 다운로드 후 갱신 요청 
                    if(strHeaderType == Const.TcpShortMsg.MSG_UPDATE_CONTENT_LIST) {
                        // Str holds the sender's uid. A content-list update request reloads the
                        // current category only when that sender is the active host.
                        if(hostPanel.ActiveHost.HEADER.getUid().Equals(strReqType)) {
                            this.Invoke((MethodInvoker)delegate {
                                updateContentList(categoryIndex);
                            });
                        }
                    } else if(strHeaderType == Const.TcpShortMsg.MSG_FILE_NOT_FOUND) {
                        // A file-not-found reply shows the message and reselects the active host,
                        // which reloads its list.
                        showMessageBox(Properties.Resources.label_file_not_found);
                        this.Invoke((MethodInvoker)delegate {
                            hostPanelEventHandler(hostPanel.ActiveHost.HEADER, Const.HostPanelMsg.SELECTED_HOST);
                        });
                    }
                    break;

                // Message 83 carries the remote IP and uid. While the remote popup is open, a new
                // RequestCurrentMediaInfo with setDelayTime(1000) asks again for the current media
                // and reports to RemoteHandler.
                case 83:
                    String remoteIp = (String)bean.Obj1;
                    String remoteUid = (String)bean.Obj2;
                    if(remotePopup != null) {
                        RequestCurrentMediaInfo mediaInfo = new RequestCurrentMediaInfo(remoteIp, remoteUid, true);
                        mediaInfo.setDelayTime(1000);
                        mediaInfo.handler += new RequestCurrentMediaInfo.hostThumbEventHandler(RemoteHandler);
                        Thread mediaThread = new Thread(new ThreadStart(mediaInfo.run));
                        mediaThread.Start();
                    }
                    break;

                case Const.TcpMsg.RECEIVE_FILE_NOT_FOUND:
                    showMessageBox(Properties.Resources.label_file_not_found);
                    break;

                // Message 203 adds a sending row. Obj1 is the transfer, Obj2 the notify id, Arg1
                // the file index, and Str a host uid whose header data supplies the row's
                // nickname.
                case 203:
                    TransferInfoBean tib_start = (TransferInfoBean)bean.Obj1;
                    String notifyid = (String)bean.Obj2;
                    String strSendUid = bean.Str;
                    int nIndex = bean.Arg1;
                    FileInfoBean fib_start = tib_start.getFibList()[nIndex];

                    DataBean dd = new DataBean();
                    dd.setBytes(mHostFinder.getHeaderFromUid(strSendUid).getData());
                    String strHostName = dd.getNickname();
                    sendingData.add(notifyid, strSendUid, strHostName, fib_start.getFilename(), nIndex, tib_start.getTotalCnt());
                    bottomPanel.setSendingDevices(sendingData.getRuningCount());
                    break;

                // Start of one incoming file; Arg1 is the 1-based file number and Arg2 the total.
                // While the transfer is in progress, the bottom panel switches to receive view. It
                // shows the file name without folder, "(2/5)" for file 2 of 5, and progress reset
                // to 0.
                case Const.TcpMsgEvent.START_RECEIVE_FILE:
                    recvList.Clear();
                    TransferInfoBean tib = (TransferInfoBean)bean.Obj1;
                    int recvIndex = bean.Arg1;
                    int totalCnt = bean.Arg2;

                    if(tib.getState() == Const.TransferState.INPROGRESS) {
                        try {
                            this.Invoke((MethodInvoker)delegate {
                                bottomPanel.VisibleReceive();
                                // recvIndex is 1-based, so file 2 is entry 1 of the file list.
                                String filename = tib.getFibList()[recvIndex - 1].getFilename();
                                if(filename.Contains("\\")) {
                                    int nIdx = filename.LastIndexOf("\\")+1;
                                    filename = filename.Substring(filename.LastIndexOf("\\")+1, filename.Length - nIdx);
                                } else {
                                    filename = Utils.getFileName(filename);
                                }
                                bottomPanel.ReceiveFilename = Properties.Resources.label_download_file + filename;
                                bottomPanel.ReceiveCount = "("+recvIndex + "/" + totalCnt + ")";
                                bottomPanel.Value = 0;
                                bottomPanel.Percent = "0%";
                            });
                        } catch(Exception ex) {
                            Console.WriteLine("Const.TcpMsgEvent.START_RECEIVE_FILE : "+ex.ToString());
                        }
                    }
                    break;

                // For incoming files, Arg1 is shown as the bar value and as a percent text, and
                // the UI is touched only when the value changed. For outgoing files, the sender
                // row named by Str is updated against Const.Progress_MAX.
                case Const.TcpMsgEvent.UPDATE_PROGRESS:
                    FileInfoBean fileInfo = (FileInfoBean)bean.Obj1;

                    if(fileInfo.getDirection().Equals("R")) {
                        float per = (float)bean.Arg1 / (float)bottomPanel.Maximum;
                        if(bottomPanel.Value != bean.Arg1) {
                            this.Invoke((MethodInvoker)delegate {

                                bottomPanel.Value = Math.Abs(bean.Arg1);
                                bottomPanel.Percent = Math.Abs(bean.Arg1) + "%";
                            });
                        }
                    } else {
                        //자신이 보내는 쪽
                        String sName = bean.Str;
                        sendingData.update(sName, bean.Arg1, Const.Progress_MAX);
                    }
                    break;

                // Arg2 holds a category. Outside streaming mode, the message shows "cancelled" and
                // the list reloads in that category.
                case Const.TcpMsgEvent.START_RECEIVE_IMAGE:
                    int mimeNum = bean.Arg2;
                    this.Invoke((MethodInvoker)delegate {
                        if(!topPanel.getSelected(CommCtrl.Id.ID_STREAM)) {
                            showMessageBox(Properties.Resources.label_cancelled);
                            updateContentList(mimeNum);
                        }
                    });
                    break;
                
                // Arg1 is 1-based, hence the minus one; this event is only logged.
                case Const.TcpMsgEvent.END_SEND_FILE_ITEM:
                    TransferInfoBean tib_recvComplete = (TransferInfoBean)bean.Obj1;
                    int fileIdx = bean.Arg1-1;

                    Console.WriteLine("File Send Complete : filename = "+tib_recvComplete.getFibList()[fileIdx].getFilename());
                    
                    break;

                // End of a send: the open warning dialog is closed and the row named by Str is
                // completed. Then the running count is refreshed and the transfer is marked
                // completed by uid.
                case Const.TcpMsgEvent.END_SEND_FILE:
                    this.Invoke((MethodInvoker)delegate {
                        MaskedDialog.CloseWarningDialog(DialogResult.Cancel);
                    });
                    TransferInfoBean tib_sendComplete = (TransferInfoBean)bean.Obj1;

                    int nIndex_sendComplete = bean.Arg1 - 1;
                    Console.WriteLine("File Send Complete : filename = "+tib_sendComplete.getFibList()[nIndex_sendComplete].getFilename());
                    
                    String n = bean.Str;
                    sendingData.Complete(n);
                    bottomPanel.setSendingDevices(sendingData.getRuningCount());
                    mTransferMgr.completed("S", tib_sendComplete.getUid());
                    break;

                // One incoming file finished; Arg1 is its 1-based number and Str the category of
                // the transfer. The file arrives under Utils.getTempFilename's name and is moved
                // to its final name here, then the bar is set to full.
                case Const.TcpMsgEvent.END_RECEIVE_FILE_ITEM:
                    TransferInfoBean tib_recvStart = (TransferInfoBean)bean.Obj1;
                    int nIndex_transmissionComplete = bean.Arg1 - 1;
                    List<FileInfoBean> fibList_transmission = tib_recvStart.getFibList();
                    int selectIndex_transmission = Convert.ToInt16(bean.Str);

                    String fileName = fibList_transmission[nIndex_transmissionComplete].getFilename();                    
                    String newFileName = Utils.getTempFilename(fileName);
                    FileInfo newFile = new FileInfo(newFileName);
                    if(newFile.Exists) {
                        newFile.MoveTo(fileName);
                    }

                    this.Invoke((MethodInvoker)delegate {          
                        bottomPanel.Value = bottomPanel.Maximum;
                        bottomPanel.Percent = "100%";
                    });

                    // Same category: with this client's list shown, the file is inserted at the
                    // top. With a remote list shown, it is only registered, at an index equal to
                    // the current item count, because updateImageListView displays nothing while
                    // another host is active. Another category gets the new-content symbol.
                    if(categoryIndex == selectIndex_transmission) {
                        if(hostPanel.ActiveHost.HEADER.getUid().Equals(mHeader.getUid())) {
                            updateImageListView(fibList_transmission[nIndex_transmissionComplete].getFilename(), -1, true);
                        } else {
                            updateImageListView(fibList_transmission[nIndex_transmissionComplete].getFilename(), imageListView.Items.Count, true);
                        }
                    } else {
                        this.Invoke((MethodInvoker)delegate {
                            List<int> newList = new List<int>();
                            newList.Add(selectIndex_transmission);
                            updateNewSymbol(newList);
                        });
                    }
                    break;

                // End of the whole receive: the TCP state is reset, the transfer is marked
                // complete, and the last file is moved from its temp name. With the category
                // shown, the bar reads full, the count reads "(3/3)" for three files of three, and
                // this client's list gets the file. The view then returns to this client's host
                // and to the received category, or reloads it when already there. Finally the
                // bottom panel returns to normal.
                case Const.TcpMsgEvent.END_RECEIVE_FILE:
                    TransferInfoBean tib_recvDone = (TransferInfoBean)bean.Obj1;
                    mServerMgr.setState(Const.TCPState.NORMAL);
                    mTransferMgr.completed("R", tib_recvDone.getUid());
                    List<FileInfoBean> fibList = tib_recvDone.getFibList();
                    // The last file of the list is the one finished by this event.
                    int index = fibList.Count - 1;
                    int selectIndex = Convert.ToInt16(bean.Str);

                    String fileName_recvDone = fibList[index].getFilename();
                    String newFileName_recvDone = Utils.getTempFilename(fileName_recvDone);
                    FileInfo newFile_recvDone = new FileInfo(newFileName_recvDone);
                    if(newFile_recvDone.Exists) {
                        newFile_recvDone.MoveTo(fileName_recvDone);
                    }

                    if(categoryIndex == selectIndex) {
                        this.Invoke((MethodInvoker)delegate {
                            bottomPanel.Value = bottomPanel.Maximum;
                            bottomPanel.Percent = "100%";
                            bottomPanel.ReceiveCount = "(" + fibList.Count + "/" + tib_recvDone.getTotalCnt() + ")";

                            String strFileName = fibList[index].getFilename();
                            if(hostPanel.ActiveHost.HEADER.getUid().Equals(mHeader.getUid())) {
                                updateImageListView(strFileName, -1, true);
                            }
                        });
                    }
                    
                    categoryPanel.setLoading(false);

                    if(!hostPanel.ActiveHost.HEADER.getUid().Equals(mHeader.getUid())) {
                        hostPanel.setFocus(mHeader);
                        if(categoryIndex != selectIndex) {
                            this.Invoke((MethodInvoker)delegate {
                                categoryPanel.selectCatetory(selectIndex);
                            });
                        }
                    } else {
                        this.Invoke((MethodInvoker)delegate {
                            if(categoryIndex != selectIndex) {
                                categoryPanel.selectCatetory(selectIndex);
                            } else {
                                updateContentList(selectIndex);
                            }
                        });
                    }

                    this.Invoke((MethodInvoker)delegate {
                        MaskedDialog.CloseWarningDialog(DialogResult.Cancel);
                        bottomPanel.ReceiveFilename = null;
                        bottomPanel.VisibleNormal();
                    });
                    break;

                // Message 240 reports a busy peer. Unless Arg1 is 1, the "R" registration for the
                // transfer's uid is removed and the row named by Str is marked busy. In both cases
                // the busy message is shown and the active host's selection is restored.
                case 240:
                    if(bean.Arg1 != 1) {
                        TransferInfoBean tib_busy = (TransferInfoBean)bean.Obj1;
                        mTransferMgr.remove("R", tib_busy.getUid());
                        String name_busy = bean.Str;
                        sendingData.isBusy(name_busy);
                        bottomPanel.setSendingDevices(sendingData.getRuningCount());
                    }
                    showMessageBox(Properties.Resources.label_busy_try_later);
                    hostPanel.restoreSelect(hostPanel.ActiveHost.HEADER);
                    break;

                // Failed send: the outgoing registration is removed and the row named by Str is
                // cancelled.
                case Const.TcpMsgEvent.ERROR_SEND_FILE:
                    TransferInfoBean tib_sendCancel = (TransferInfoBean)bean.Obj1;
                    mTransferMgr.remove("S", tib_sendCancel.getUid());
                    
                    String name_sendCancel = bean.Str;
                    sendingData.Cancel(name_sendCancel);
                    bottomPanel.setSendingDevices(sendingData.getRuningCount());
                    break;

                // Message 253 shows the streaming size warning.
                case 253:
                    showMessageBox(Properties.Resources.warning_straming_max_size);
                    break;

                // Failed receive: the TCP state is reset, remote thumbnail loading is stopped, and
                // the temp file of the last listed file is deleted if present. The category to
                // show comes from the last file's name, or from Str when Str is not empty. The
                // registration is then removed by transfer and Arg1, and the view returns to this
                // client's host in that category.
                case Const.TcpMsgEvent.ERROR_RECEIVE_FILE:
                    int cancelIndex = Const.CATEGORY_IMAGE;
                    mServerMgr.setState(Const.TCPState.NORMAL);
                    mImageLoader.stopThread(categoryIndex);
                    TransferInfoBean tib_recvCancel = (TransferInfoBean)bean.Obj1;

                    try {
                        if(tib_recvCancel != null && tib_recvCancel.getFibList() != null) {
                            String strTempName = Utils.getTempFilename(tib_recvCancel.getFibList()[tib_recvCancel.getFibList().Count - 1].getFilename());
                            FileInfo tempFile = new FileInfo(strTempName);
                            if(tempFile.Exists) {
                                try {
                                    tempFile.Delete();
                                } catch(IOException) {
                                }
                            }
                        }
                    } catch(PathTooLongException) {
                    } catch(Exception ex) {
                        Console.WriteLine("=============" + ex.ToString());
                    }

                    if(tib_recvCancel != null && tib_recvCancel.getFibList() != null) {
                        cancelIndex = Utils.getCategoryIndex(tib_recvCancel.getFibList()[tib_recvCancel.getFibList().Count - 1].getFilename());
                    }
                    if(!bean.Str.Equals(String.Empty)) {
                        cancelIndex = Convert.ToInt16(bean.Str);
                    }
                    mTransferMgr.remove("R", tib_recvCancel, bean.Arg1);

                    this.Invoke((MethodInvoker)delegate {
                        hostPanel.setFocus(mHeader);
                        if(categoryIndex != cancelIndex) {
                            this.Invoke((MethodInvoker)delegate {
                                categoryPanel.selectCatetory(cancelIndex);
                            });
                        }
                        bottomPanel.VisibleNormal();
                    });
                    showLoadingProgress(false);
                    break;

                // A cancel from the peer. Type "S" means the sending side cancelled, so incoming
                // transfers are cancelled and the TCP state is reset; otherwise the outgoing
                // transfer to the Str uid is cancelled.
                case Const.TcpMsgEvent.TRANSFERING_CANCEL:
                    // 발신자가 보낸 요청에 대해서 수신자는 NAK를 보내게 되며, 파일 삭제 수행
                    String strUid = (String)bean.Str;
                    String type = (String)bean.Obj1;

                    if(type.Equals("S")) {
                        mTransferMgr.cancel("R");
                        mServerMgr.setState(Const.TCPState.NORMAL);
                    } else {
                        mTransferMgr.cancel("S", strUid);
                    }
                    break;

                // A stream URL to open. A URL on this client's own IP is mapped back to a file in
                // the share and opened only if it lies inside the share root. Other URLs open in
                // ShowImageViewer when the extension's MIME text is exactly "image"; otherwise
                // they open in the player registered for the extension, or in Windows Media
                // Player. When no program is associated, the choose-program dialog opens for the
                // file or URL.
                case Const.TcpMsgEvent.RECEIVE_STREMING:
                    String localPath = null;
                    String url = bean.Str;
                    try {
                        if(new Uri(url).Host.Equals(mHeader.getIp())) {
                            //PC
                            url = System.Uri.UnescapeDataString(url);
                            int port = Const.Port.HTTP_SERVER;
                            int pos = url.IndexOf(port.ToString());
                            Preference preConf1 = new Preference();
                            String c = Utils.getShareDrive(preConf1.Rootpath);
                            String temp = url.Substring(pos + 5, url.Length - pos - 5);
                            localPath = Path.Combine(c, temp.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));

                            // isInsideFolder uses the share root as the limit, so a path resolving
                            // outside it is only logged.
                            if(isInsideFolder(localPath, preConf1.Rootpath)) {
                                Process.Start(localPath);
                            } else {
                                Console.WriteLine("[Form1.tcpServerEventHandler() ] RECEIVE_STREMING path outside share folder : " + localPath);
                            }
                        } else {
                            Boolean btInfo = false;
                            string extention = String.Empty;

                            // The extension includes its dot and is taken from the last dot in the
                            // whole URL.
                            int pos = url.LastIndexOf(".");
                            extention = url.Substring(pos, url.Length - pos);

                            if(!extention.Equals(String.Empty)) {
                                String mimeType = Utils.getMimeType(extention);
                                if(mimeType.Equals("image")) {
                                    btInfo = true;
                                }
                            }

                            if(btInfo) {
                                Thread viewerThread = new Thread(new ParameterizedThreadStart(ShowImageViewer));
                                viewerThread.Start(url);
                            } else {
                                String strPlayer = Utils.getCurrentUserSid(extention);
                                if(strPlayer != null && !strPlayer.Equals(String.Empty)) {
                                    Utils.startProcess(strPlayer, url, true);
                                } else {
                                    WMPLib.WindowsMediaPlayer Player = new WMPLib.WindowsMediaPlayerClass();
                                    Player.openPlayer(url);
                                }
                            }
                        }                        
                    } catch(System.ComponentModel.Win32Exception) {
                        // Process.Start raises Win32Exception when no program is associated; the
                        // choose-program dialog then gets the local path or the URL.
                        try {
                            if(new Uri(url).Host.Equals(mHeader.getIp())) {
                                Utils.chooseProgram(localPath);
                            } else {
                                Utils.chooseProgram(url);
                            }
                        } catch(Exception) {
                        }
                    } catch(Exception e) {
                        Console.WriteLine("[Form1.tcpServerEventHandler() ] Const.TcpMsgEvent.RECEIVE_STREMING Exception "+e.ToString());
                    }
                    break;                    
            } 
        }

        /// <summary>
        /// True when path resolves inside baseFolder. Both paths go through Path.GetFullPath, so
        /// ".." segments are resolved, and the base gets a trailing separator so a sibling with the
        /// same prefix fails. With base "D:\Share", "D:\Share\a.mp3" passes, while
        /// "D:\Share2\a.mp3" and "D:\Share\..\x.mp3" do not. The comparison ignores case, and an
        /// empty base means the current directory.
        /// </summary>
        private static bool isInsideFolder(String path, String baseFolder) {
            String basePath = Path.GetFullPath(String.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            if(!basePath.EndsWith(Path.DirectorySeparatorChar.ToString())) {
                basePath += Path.DirectorySeparatorChar;
            }
            String fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Transfer callback given to servers and send clients. Registration events add the
        /// transfer under "S" or "R", and message 205 looks one up by the Str direction and returns
        /// it. NOTICE_RECEIVING_DUPLICATE shows the receiver-fail message. ERROR_RECEIVE_FILE
        /// cleans up like tcpServerEventHandler, but only when mImageLoader exists. Other messages
        /// return null.
        /// </summary>
        private ZallaRia.bean.TransferInfoBean callbackTransferInfo(ZallaRia.bean.TcpArgBean bean) {
            TransferInfoBean tib = null;
            switch(bean.Msg) {
                case Const.TcpMsgEvent.REGISTER_SEND_FILE:                
                case Const.TcpMsgEvent.REGISTER_SEND_FILELIST:
                    mTransferMgr.put("S", (TransferInfoBean)bean.Obj1);
                    break;

                case Const.TcpMsgEvent.REGISTER_RECEIVE_FILELIST:
                case Const.TcpMsgEvent.REGISTER_RECEIVE_FILE:
                    mTransferMgr.put("R", (TransferInfoBean)bean.Obj1);
                    break;

                case 205:
                    tib = mTransferMgr.get(bean.Str, (TransferInfoBean)bean.Obj1);
                    break;

                case Const.TcpMsgEvent.NOTICE_RECEIVING_DUPLICATE:
                    showMessageBox(Properties.Resources.label_receiver_to_receive_fail);
                    break;

                case Const.TcpMsgEvent.ERROR_RECEIVE_FILE:
                    mServerMgr.setState(Const.TCPState.NORMAL);

                    if(mImageLoader != null) {
                        mImageLoader.stopThread(categoryIndex);
                        tib = (TransferInfoBean)bean.Obj1;
                        int index = bean.Arg1;

                        try {
                            if(tib != null && tib.getFibList() != null) {
                                String strFileName = Utils.getTempFilename(tib.getFibList()[tib.getFibList().Count - 1].getFilename());
                                FileInfo fileinfo = new FileInfo(strFileName);
                                if(fileinfo.Exists) {
                                    fileinfo.Delete();
                                }
                            }
                        } catch(System.IO.PathTooLongException) {
                        } catch(System.ArgumentException) {
                        }

                        // The category comes from the last file's name when Str is empty;
                        // otherwise Str is parsed as a number.
                        int selectIndex = Const.CATEGORY_IMAGE;
                        if(bean.Str.Equals(String.Empty)) {
                            selectIndex = Utils.getCategoryIndex(tib.getFibList()[tib.getFibList().Count - 1].getFilename());
                        } else {
                            selectIndex = Convert.ToInt16(bean.Str);
                        }
                        mTransferMgr.remove("R", tib.getUid());                        
                        
                        this.Invoke((MethodInvoker)delegate {
                            hostPanel.setFocus(mHeader);
                            if(categoryIndex != selectIndex) {
                                this.Invoke((MethodInvoker)delegate {
                                    categoryPanel.selectCatetory(selectIndex);
                                });
                            }
                            bottomPanel.VisibleNormal();
                        });
                    }

                    break;
            }
            return tib;
        }        

        /// <summary>
        /// Builds the panels in fixed pixels for a 1046 by 675 client area: top bar at 0, host
        /// strip from 50 to 120, a 232-wide category column from 120, list area from x 233, and
        /// bottom bar from 619. Controls added earlier sit in front of later ones. guidePanel,
        /// added after thumbPanel, therefore lies behind it and shows only in the strips above and
        /// below the list, where it accepts drags.
        /// </summary>
        private void initLayout() {
            topPanel = new TopPanel();
            topPanel.Location = new System.Drawing.Point(0, 0);
            topPanel.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            topPanel.Handler += new TopPanel.topPanelEventHandler(this.TopPanelEventHandler);
            Controls.Add(topPanel);

            hostPanel = new HostPanel();
            hostPanel.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right); ;
            hostPanel.Location = new System.Drawing.Point(0, 50);
            hostPanel.Size = new System.Drawing.Size(1046, 70);
            hostPanel.Handler += new HostPanel.hostPanelEventHandler(this.hostPanelEventHandler);
            Controls.Add(hostPanel);
            
            categoryPanel = new CategoryPanel();
            categoryPanel.Location = new System.Drawing.Point(0, 120);            
            categoryPanel.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left);
            categoryPanel.Size = new System.Drawing.Size(232, 499);
            categoryPanel.Handler += new CategoryPanel.categoryPanelEventHandler(this.categoryEventHandler);
            Controls.Add(categoryPanel);            
            
            thumbPanel = new Panel();
            thumbPanel.Location = new System.Drawing.Point(233, 136);
            thumbPanel.Size = new System.Drawing.Size(812, 458);
            thumbPanel.BackColor = Color.White;
            thumbPanel.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            thumbPanel.AllowDrop = true;
            Controls.Add(thumbPanel);

            // The list fills thumbPanel. Its events drive selection, preview, opening, deleting,
            // drops and page loading.
            imageListView = new ImageListView();
            imageListView.Location = new System.Drawing.Point(233, 136);
            imageListView.Enabled = true;
            imageListView.CausesValidation = true;
            imageListView.Size = new System.Drawing.Size(812, 462);
            imageListView.BorderStyle = BorderStyle.None;
            imageListView.Dock = DockStyle.Fill;
            // The font size is scaled by Const.DPI_WEIGHT.
            imageListView.Font = new Font("맑은 고딕", (float)(12 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            imageListView.AllowPaneResize = true;
            imageListView.ItemClick += new ItemClickEventHandler(this.imageListItemClick);
            imageListView.ItemDoubleClick += new ItemDoubleClickEventHandler(this.imageListDoubleClick);
            imageListView.MouseDown += new MouseEventHandler(this.imageListMouseEventHander);
            imageListView.MouseUp += new MouseEventHandler(this.imageListMouseUpEventHander);
            imageListView.KeyDown += new KeyEventHandler(this.imageListKeyEventHandler);
            imageListView.DropFiles += new DropFilesEventHandler(this.imageListDropFileHandler);
            imageListView.Resize += new EventHandler(this.imageListResizeHandler);
            imageListView.MouseWheel += new MouseEventHandler(this.imageListMouseWheelEventHander);
            imageListView.LostFocus += new EventHandler(this.imageListLostFocusHandler);
            imageListView.GotFocus += new EventHandler(this.imageListGottFocusHandler);
            imageListView.SelectionChanged += new EventHandler(this.imageListSelectionChangeHandler);
            imageListView.AllowDrag = true;
            imageListView.AllowDrop = true;
            imageListView.SizeChanged += new EventHandler(this.imageListSizeChangedHandler);
            imageListView.LastIndexChanged += new ItemClickEventHandler(this.imageListLastIndexChanged);
            imageListView.LostFocus += new EventHandler(this.imageListLostFocusHandler);
			
            imageListView.UseEmbeddedThumbnails = Manina.Windows.Forms.UseEmbeddedThumbnails.Auto;

            imageListView.SortOrder = System.Windows.Forms.SortOrder.Descending;
            thumbPanel.Controls.Add(imageListView);
            Panel guidePanel = new Panel();
            guidePanel.AllowDrop = true;

            guidePanel.Location = new System.Drawing.Point(233, 120);
            guidePanel.Size = new System.Drawing.Size(812, 498);
            guidePanel.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);

            guidePanel.BackColor = Color.White;
            guidePanel.DragEnter += new DragEventHandler(this.guideDragEnterHandler);
            Controls.Add(guidePanel);

            bottomPanel = new BottomPanel(new CommonButton.BtnEventHandler(this.cancelBtnClick), new CommonButton.BtnEventHandler(this.uploadviewBtnClick));
            bottomPanel.Location = new System.Drawing.Point(0, 619);
            bottomPanel.Size = new System.Drawing.Size(1046, 56);
            bottomPanel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            bottomPanel.BackColor = Color.Black;
            Controls.Add(bottomPanel);
            Utils.setFontSize();

            // PopupManager's static UI delegate reports to threadUIDelegate. The loading and
            // no-file forms become owned by this window, so they stay above it.
            PopupManager.uideligate += this.threadUIDelegate;
            mPopupMgr.setParent(this, imageListView);
            this.AddOwnedForm(mPopupMgr.getLoadingForm());
            this.AddOwnedForm(mPopupMgr.getNoFileForm());
        }

        /// <summary>
        /// Aborts the RemoteDoWork thread if it is running and always clears the field, so the next
        /// page starts a new thread.
        /// </summary>
        public void stopThread() {
            if(mRemoteContentListUiThread != null && mRemoteContentListUiThread.IsAlive) {
                mRemoteContentListUiThread.Abort();
            }
            mRemoteContentListUiThread = null;
        }

        /// <summary>
        /// Callable from any thread, because the check and the change both run on the UI thread
        /// through Invoke. categoryPanel's loading state follows the overlay, and a failed Invoke,
        /// such as one after the window handle is gone, is ignored.
        /// </summary>
        private void showLoadingProgress(Boolean bShow) {
            try {
                this.Invoke((MethodInvoker)delegate {
                    // Checked on the UI thread, which shows and hides the overlay, so that a hide
                    // from a worker thread cannot pass a show still waiting for the UI thread.
                    if(bShow == mPopupMgr.isVisible(PopupManager.POPUP_LOADING)) {
                        return;
                    }
                    categoryPanel.setLoading(bShow);
                    if(bShow) {
                        mPopupMgr.show(PopupManager.POPUP_LOADING);
                    } else {
                        mPopupMgr.setVisible(PopupManager.POPUP_LOADING, false);
                    }
                });
            } catch(Exception) {
            }
        }

        /// <summary>
        /// Shows msg unless a warning is already open. An OK answer sends SEARCH_FILE_DONE through
        /// threadUIDelegate, whose main effect is hiding the loading overlay.
        /// </summary>
        private void showMessageBoxFileNotFound(String msg) {
            DialogResult dr = DialogResult.Cancel;
            this.Invoke((MethodInvoker)delegate {
                if(!mPopupMgr.isVisible(PopupManager.POPUP_WARNING)) {
                    dr = mPopupMgr.show(PopupManager.POPUP_WARNING, msg);
                    if(dr == DialogResult.OK) {
                        threadUIDelegate(Const.ThreadEvent.SEARCH_FILE_DONE, null, null, null);
                    }
                }
            });
        }

        /// <summary>
        /// Shows msg in the warning popup on the UI thread unless one is already visible, in which
        /// case the message is dropped. The caller waits in Invoke.
        /// </summary>
        private void showMessageBox(String msg) {
            this.Invoke((MethodInvoker)delegate {
                if(!mPopupMgr.isVisible(PopupManager.POPUP_WARNING)) {
                    mPopupMgr.show(PopupManager.POPUP_WARNING, msg);
                }
            });
        }

        /// <summary>
        /// Shows a modal warning box with its own title instead of the popup.
        /// </summary>
        private void showMessageBox(String title, String msg) {
            this.Invoke((MethodInvoker)delegate {
                MessageBoxEx.Show(this, msg, title, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            });
        }

        #region 그리드 리스트 Event Listener 처리..........................

        /// <summary>
        /// Item click. The selected-count label updates first, and a right click on this client's
        /// list returns. A left click on this client's list checks a single selected file: if it is
        /// missing, it is removed with a message, and the no-file popup appears when the list
        /// empties; if present, the preview uses the file's own thumbnail. On a remote list, the
        /// item gets its size from hostContentList at its index, and the preview shows the resized
        /// list thumbnail under the remote path in Tag. Exceptions are only logged.
        /// </summary>
        public void imageListItemClick(Object sender, ItemClickEventArgs args) {
            String strFilename = args.Item.FileName;
            bottomPanel.SelFilename = imageListView.SelectedItems.Count + Properties.Resources.label_selected;

            if(args.Buttons == MouseButtons.Right) {
                Header header = hostPanel.ActiveHost.HEADER;

                if(header.getUid().Equals(mHeader.getUid())) {
                    return;
                }
            } else {
                try {
                    if(hostPanel.ActiveHost == null || hostPanel.ActiveHost.HEADER.getUid().Equals(mHeader.getUid())) {
                        if((imageListView.SelectedItems.Count == 1) && !Utils.existFile(strFilename)){
                            showMessageBox(Properties.Resources.label_file_not_found);
                            listViewController.deleteItem(imageListView.SelectedItems[0].FileName);
                            if(listViewController.isEmpty()) {
                                mPopupMgr.show(PopupManager.POPUP_NOFILE);
                            }
                        } else {
                            if(hostPanel.ActiveHost == null || hostPanel.ActiveHost.HEADER.getUid().Equals(mMyInfoBean.getUid())){
                                Image fairThumbnail = Utils.getThumbnail(strFilename);
                                categoryPanel.setPreview(categoryIndex, fairThumbnail, args.Item.FileName, args.Item.FileSize);
                            }else{
                                Image image = args.Item.ThumbnailImage;
                                Image resizeThumbnail = Utils.resizeImage(image, new Size(Const.THUMB_SIZE , Const.THUMB_SIZE), Const.COLOR_THUMB_BACKGROUND);
                                categoryPanel.setPreview(categoryIndex, resizeThumbnail, args.Item.FileName, args.Item.FileSize);
                            }
                        }
                    } else if(!hostPanel.ActiveHost.HEADER.getUid().Equals(mMyInfoBean.getUid())) {
                        args.Item.setFilesize(hostContentList[args.Item.Index].getFilesize());

                        Image image = args.Item.ThumbnailImage;

                        String filename = String.Empty;
                        long filesize = 0;                            
                        if(filename.Equals(String.Empty)) {
                            filesize = args.Item.FileSize;
                            filename = args.Item.FileName;
                        }

                        Image resizeThumbnail = null;
                        resizeThumbnail = Utils.resizeImage(image, new Size(Const.THUMB_SIZE, Const.THUMB_SIZE), Const.COLOR_THUMB_BACKGROUND);

                        categoryPanel.setPreview(categoryIndex, resizeThumbnail, (String)args.Item.Tag, filesize);
                    }
                } catch(Exception) {
                    Console.WriteLine("imageListItemClick Exception");
                }
            }
        }
        
        /// <summary>
        /// Opens the item on a left double click; Enter also reaches it. Files being copied are
        /// refused. On this client's list, a present file, or an item with a Tag, opens by the
        /// list's category: images in ShowImageViewer on a new thread, music and video in the
        /// registered player or Windows Media Player, and others by shell association. A missing
        /// file is removed with a message. On a remote list, the Tag path is requested from the
        /// owner, either by stream URL or, when not busy, as a file sent to this client.
        /// </summary>
        public void imageListDoubleClick(Object sender, ItemClickEventArgs args) {
            if(args.Buttons == MouseButtons.Left) {
                String strFilename = args.Item.FileName;
                

                if(FileCopier.isCopyingFile(strFilename)) {
                    showMessageBox(Properties.Resources.warning_copy_error);
                    return;
                }


                Header header = hostPanel.ActiveHost.HEADER;
                if(header.getUid().Equals(mHeader.getUid())) {
                    FileInfo fi = new FileInfo(strFilename);
                    if(fi.Exists || args.Item.Tag!=null) {
                        // mimeType에 따른 파일 실행
                        try {
                            int catIdx = Const.CATEGORY_IMAGE;
                            String strMimeType = Utils.getMimeType(Utils.getExt(strFilename));

                            if(strMimeType.Contains("image")) {
                                catIdx = Const.CATEGORY_IMAGE;
                            } else if(strMimeType.Contains("music") || strMimeType.Contains("audio")) {
                                catIdx = Const.CATEGORY_MUSIC;
                            } else if(strMimeType.Contains("video")) {
                                catIdx = Const.CATEGORY_VIDEO;
                            } else if(strMimeType.Equals("application/x-hwp") || strMimeType.Equals("application/msword") || strMimeType.Equals("application/vnd.ms-powerpoin") || strMimeType.Equals("application/vnd.ms-excel") || strMimeType.Equals("text/html") || strMimeType.Equals("application/pdf") || strMimeType.Equals("application/txt")) {
                                catIdx = Const.CATEGORY_DOCUMENT;
                            } else if(strMimeType.Equals("application/zip") || strMimeType.Equals("application/apk")) {
                                catIdx = Const.CATEGORY_ARCHIEVE;
                            }
                            
                            String strExt = string.Empty;
                            int nPosition = strFilename.LastIndexOf(".");
                            strExt = strFilename.Substring(nPosition, strFilename.Length - nPosition);


                            // The list's category decides how the file opens, whatever its MIME
                            // type maps to.
                            if(categoryIndex!=catIdx) {
                                catIdx = categoryIndex;
                            }

                            if(catIdx == Const.CATEGORY_IMAGE) {

                                Thread thread = new Thread(new ParameterizedThreadStart(ShowImageViewer));
                                thread.Start(strFilename);
                                
                            } else if(catIdx == Const.CATEGORY_MUSIC || catIdx == Const.CATEGORY_VIDEO) {

                                // Utils.getCurrentUserSid returns a player path for the extension,
                                // which includes the dot. An empty or null result falls back to
                                // Windows Media Player.
                                String strPath = Utils.getCurrentUserSid(strExt);

                                if(strPath != null && !strPath.Equals(String.Empty)) {
                                    Utils.startProcess(strPath, strFilename, false);
                                } else {
                                    WMPLib.WindowsMediaPlayer Player = new WMPLib.WindowsMediaPlayerClass();
                                    Player.openPlayer(strFilename);
                                }
                            } else {
                                System.Diagnostics.Process.Start(strFilename);
                            }
                        } catch(System.ComponentModel.Win32Exception) {
                            // OpenFileDialog에서 선택 처리
                            Utils.chooseProgram(strFilename);
                        }
                    } else {
                        showMessageBox(Properties.Resources.label_file_not_found);
                        listViewController.deleteItem(strFilename);
                        return;
                    }                    

                } else {
                    MyInfoBean byWhoBean = new MyInfoBean();
                    byWhoBean.setIp(header.getIp());
                    byWhoBean.setUid(header.getUid());

                    strFilename = (String)args.Item.Tag;

                    // Stream mode asks the owner, through AddressClient, to stream the file to
                    // this client's IP and uid.
                    if(topPanel.getSelected(CommCtrl.Id.ID_STREAM)) {
                        String host = header.getIp();
                        int port = Const.Port.HTTP_SERVER;

                        String url = "http://" + host + ":" + port + strFilename;
                        if(strFilename.Contains("/"))
                        {
                            String strbuf = strFilename.Replace("/", "//");
                            strbuf = System.Uri.EscapeUriString(strbuf);
                            strbuf = strbuf.Replace("//", "/");
                            
                            url = "http://" + host + ":" + port + strbuf;                                                    
                        }

                        // 드라이브 경로가 있는지 검색
                        if(strFilename.IndexOf(":") == 1) {
                            // Drive paths drop the drive and use slashes: "C:\Video\v.mp4" becomes
                            // "/Video/v.mp4".
                            String strPath = strFilename.Replace("\\", "//");
                            strPath = strPath.Substring(2, strPath.Length - 2);
                            strPath = strPath.Replace("//", "/");
                            url = "http://" + host + ":" + port + strPath;
                        }


                        AddressClient addressClient = new AddressClient(url, strFilename, byWhoBean, mHeader.getIp(), mHeader.getUid(), categoryIndex.ToString());
                        
                        Thread r = new Thread(new ThreadStart(addressClient.run));
                        r.Start();
                    } else {
                        if(mServerMgr.isBusy()) {
                            showMessageBox(Properties.Resources.label_receiver_to_receive_fail);
                            return;
                        }

                        // File mode orders the owner to send the file to this client; the order
                        // runs on the thread pool.
                        OrderFileSendClient os = new OrderFileSendClient(byWhoBean, strFilename, mHeader.getIp(), mHeader.getUid(), categoryIndex.ToString());
                    
                        ThreadPool.QueueUserWorkItem(new WaitCallback(os.run));
                    }
                }
            }
        }
        
        /// <summary>
        /// Keyboard handling for the list: Delete removes files, Enter opens or sends, Ctrl+A
        /// selects all, and the arrow keys refresh the preview.
        /// </summary>
        public void imageListKeyEventHandler(Object sender, KeyEventArgs args) {
            // Delete on this client's list asks first. It then deletes each selected existing file
            // unless that file is being received or copied; items whose file is gone are just
            // removed from the view. Afterwards, unless the scan thread is in the Running state,
            // the cached paths are cleared and page 0 is scanned again. The no-file popup appears
            // for an empty list.
            if(args.KeyCode == Keys.Delete) {
                Header header = hostPanel.ActiveHost.HEADER;
                if(header.getUid().Equals(mHeader.getUid())) {
                    BtnPopup popup = new BtnPopup(this, Properties.Resources.title_file_delete_dialog, Properties.Resources.msg_file_delete_dialog);
                    
                    DialogResult res = MaskedDialog.ShowWarningDialog(this, popup, Const.DialogyType.DELETE);
                    if(res == DialogResult.OK) {
                        foreach(ImageListViewItem item in imageListView.SelectedItems.ToArray()) {
                            FileInfo fi = new FileInfo(item.FileName);
                            if(fi.Exists) {
                                String strFilename = String.Empty;
                                strFilename = Path.GetFileName(fi.FullName);
                                if(bottomPanel.ReceiveFilename == null || !bottomPanel.ReceiveFilename.Contains(strFilename)) {                                    
                                    // Copy를 하고 있는지 체크하여 에러팝업 처리..
                                    if(FileCopier.isCopyingFile(fi.FullName)) {
                                        showMessageBox(Properties.Resources.warning_copy_error);
                                    } else {
                                        fi.Delete();
                                        imageListView.Items.Remove(item);
                                        categoryPanel.clearPreview();
                                    }
                                }
                            } else {
                                listViewController.deleteItem(item);
                            }                            
                        }
                        bottomPanel.SelFilename = imageListView.SelectedItems.Count + Properties.Resources.label_selected;
                        imageListView.Refresh();
                        mLocalFileList.getFileList(categoryIndex);
                        if(mLocalContentListUiThread.ThreadState != System.Threading.ThreadState.Running) {
                            mLocalImageLoader.interruptThread(categoryIndex);
                            imageListView.Items.Clear();
                            clearLocalFilelist();
                            mLocalContentListUiThread = new Thread(new ParameterizedThreadStart(DoWork));
                            mLocalContentListUiThread.Start(0);
                        }

                        if(imageListView.Items.Count == 0) {
                            mPopupMgr.setVisible(PopupManager.POPUP_NOFILE, true);
                        }
                    }
                    
                } else {
                    // On a remote list, deletion is offered only for hosts with device id CP.
                    // Names and bean ids, taken from hostContentList at each item's index, go to
                    // FileDeleteClient on the thread pool.
                    String deviceId = Utils.getDeviceId(header);
                    if(deviceId.Equals(Const.DeviceId.CP)){
                        BtnPopup popup = new BtnPopup(this, Properties.Resources.title_file_delete_dialog, Properties.Resources.msg_file_delete_dialog);

                        DialogResult res = MaskedDialog.ShowWarningDialog(this, popup, Const.DialogyType.DELETE);
                        if(res == DialogResult.OK) {
                            List<String> nameList = new List<String>();
                            List<String> idList = new List<String>();
                            foreach(ImageListViewItem item in imageListView.SelectedItems) {
                                nameList.Add(item.FileName);
                                idList.Add(""+hostContentList[item.Index].getId());
                            }
                            
                            FileDeleteClient fd = new FileDeleteClient(header.getIp(), categoryIndex+"", mHeader, nameList, idList);
                            fd.eventHandler = new TcpServer.tcpEventHandler(tcpServerEventHandler);
                            ThreadPool.QueueUserWorkItem(new WaitCallback(fd.run));
                        }
                    }
                }
            } else if(args.KeyCode == Keys.Return) {
                // One selected item opens as if double-clicked.
                if(imageListView.SelectedItems.Count == 1) {
                    ImageListViewItem item = imageListView.SelectedItems[0];
                    ItemClickEventArgs argument = new ItemClickEventArgs(item, new Point(0, 0), MouseButtons.Left);
                    argument.Item.FileName = imageListView.SelectedItems[0].FileName;
                    imageListDoubleClick(null, argument);
                } else if(imageListView.SelectedItems.Count > 1) {
                    // Several items: on this client's list only the first opens. On a remote list
                    // they go to HOST_DRAGDROP as a drop onto the active host; that handler
                    // refuses backslash paths with the share warning and otherwise shows the
                    // label_filesend message for more than one file.
                    int i=0;
                    String[] files = new String[imageListView.SelectedItems.Count];
                    foreach(ImageListViewItem item in imageListView.SelectedItems) {
                        files[i++] = item.FileName;
                    }

                    Header header = hostPanel.ActiveHost.HEADER;
                    if(header.getUid().Equals(mHeader.getUid())) {
                        ImageListViewItem item = imageListView.SelectedItems[0];
                        ItemClickEventArgs argument = new ItemClickEventArgs(item, new Point(0, 0), MouseButtons.Left);
                        argument.Item.FileName = files[0];
                        imageListDoubleClick(null, argument);
                    } else {
                        CommCtrlArgs arg = new CommCtrlArgs();
                        arg.EventID = CommCtrl.EventId.DRAGDROP;
                        arg.Data = hostPanel.ActiveHost.HEADER;
                        arg.Arg = files;
                        hostPanelEventHandler(arg, Const.HostPanelMsg.HOST_DRAGDROP);
                    }
                }                
            } else if(args.Control && args.KeyCode == Keys.A) {
                // Selects every item and updates the count label.
                foreach(ImageListViewItem item in imageListView.Items) {
                    item.Selected = true;
                }
                bottomPanel.SelFilename = imageListView.SelectedItems.Count + Properties.Resources.label_selected;
                imageListView.Refresh();

            } else if(args.KeyValue >= 37 && args.KeyValue <= 40) {
                // Key values 37 to 40 are the Left, Up, Right and Down arrows. Without Shift, the
                // first selected item is previewed; the count label updates in every case.
                if(!args.Shift) {

                    if(imageListView.SelectedItems.Count > 0) {
                        ImageListViewItem item = imageListView.SelectedItems[0];
                        if(hostPanel.ActiveHost == null || hostPanel.ActiveHost.HEADER.getUid().Equals(mMyInfoBean.getUid())) {
                            Image fairThumbnail = Utils.getThumbnail(item.FileName);
                            categoryPanel.setPreview(categoryIndex, fairThumbnail, item.FileName, item.FileSize);
                        } else {
                            Image image = item.ThumbnailImage;
                            Image resizeThumbnail = Utils.resizeImage(image, new Size(Const.THUMB_SIZE , Const.THUMB_SIZE), Const.COLOR_THUMB_BACKGROUND);
                            categoryPanel.setPreview(categoryIndex, resizeThumbnail, item.FileName, item.FileSize);
                        }
                    }
                }

                bottomPanel.SelFilename = imageListView.SelectedItems.Count + Properties.Resources.label_selected;
                imageListView.Refresh();
            }
        }
        
        private void imageListDragEnterHandler(object sender, DragEventArgs e) {
            if(hostPanel.ActiveHost!=null){
                Header header = hostPanel.ActiveHost.HEADER;
                if(!header.getUid().Equals(mMyInfoBean.getUid())){
                    e.Effect = DragDropEffects.None;
                }
            }            
        }

        private void imageListDropFileHandler(Object sender, DropFileEventArgs args) {
            fileDragDrop(sender, args);
        }

        #region Drag&Drop영역.......................................

        /// <summary>
        /// Copies dropped files into the share, only while this client's list is shown. Files whose
        /// extension has no known MIME type are skipped with a warning, which differs when none
        /// remain; the rest are counted into the copy question. A copy starts only when no
        /// copy-start popup is open. It runs on a DoCopy thread with the drop index, the share root
        /// as destination and the current category. Drops on a remote list show the copy error.
        /// </summary>
        private void fileDragDrop(Object sender, DropFileEventArgs args) {
            if(args.FileNames != null) {
                if(hostPanel.ActiveHost.HEADER.getUid().Equals(mMyInfoBean.getUid()) && args.FileNames != null){
                    int count = args.FileNames.Length;
                    if(count > 0) {
                        bool badFormat = false;
                        String msg = String.Empty;
                        List<string> copyList = new List<string>();
                        for (int i=0; i < args.FileNames.Length; i++) {
                            // An empty MIME string marks an unsupported type.
                            String strMimeType = Utils.getMimeType(Utils.getExt(args.FileNames[i]));
                            if(strMimeType.Equals(String.Empty)) {
                                badFormat = true;
                            }else{
                                copyList.Add(args.FileNames[i]);
                            }
                        }

                        if(badFormat) {
                            this.Invoke((MethodInvoker)delegate {
                                if(copyList.Count == 0) {
                                    mPopupMgr.show(PopupManager.POPUP_WARNING, Properties.Resources.label_cannot_copy_type_warning);                                
                                } else {
                                    mPopupMgr.show(PopupManager.POPUP_WARNING, Properties.Resources.label_cannot_copy_type_warning_1);
                                }
                            });

                            if(copyList.Count == 0) {
                                return;
                            }
                        }

                        count = copyList.Count;
                        if(count == 1) {
                            // The question text is formatted with the count, using the singular or
                            // the plural resource.
                            msg = String.Format(Properties.Resources.label_copy_question_file, count);
                        } else {
                            msg = String.Format(Properties.Resources.label_copy_question_files, count);
                        }

                        if(!mPopupMgr.isVisible(PopupManager.POPUP_COPY_START)) {
                            this.Invoke((MethodInvoker)delegate {
                                mPopupMgr.show(PopupManager.POPUP_COPY_START, msg);
                            });

                            Preference param = new Preference();
                            // FileCopier gets this form and reports through its static uideligate,
                            // which readPrefStat connects to threadUIDelegate.
                            Thread thread = new Thread(new ParameterizedThreadStart(DoCopy));
                            CopyBean bean = new CopyBean();
                            bean.Files = copyList.ToArray();
                            bean.StartIndex = args.Index;
                            bean.DestPath = param.Rootpath;
                            bean.Category = categoryIndex;

                            thread.Start(bean);
                        }
                    }
                } else {
                    this.Invoke((MethodInvoker)delegate {
                        mPopupMgr.show(PopupManager.POPUP_WARNING, Properties.Resources.label_copy_err_msg);
                    });
                }
            }
        }

        private void DoCopy(Object b) {
            FileCopier fileCopier = new FileCopier(this);
            fileCopier.AsynFileCopy((CopyBean)b);
        }

        #endregion............

        /// <summary>
        /// A resize can make the end of the remote list visible, so it triggers the same next-page
        /// check as the mouse wheel.
        /// </summary>
        private void imageListResizeHandler(Object sender, EventArgs args) {
            Console.WriteLine("lastIndex = " + imageListView.getLastIndex());
            scrollListClient();
        }

        private void imageListSizeChangedHandler(Object sender, EventArgs args) {
        }

        private void imageListMouseWheelEventHander(Object sender, MouseEventArgs args) {
            scrollListClient();
        }

        /// <summary>
        /// Requests the next remote page when the last loaded bean is the last visible item, the
        /// previous request thread has Stopped, and no loading overlay is shown. With 40 beans
        /// loaded and last index 39, the request starts at offset 40. Nothing happens for this
        /// client's own list, or before the first request thread exists.
        /// </summary>
        private void scrollListClient() {
            if(hostPanel.ActiveHost != null) {
                Header header = hostPanel.ActiveHost.HEADER;
                if(!header.getUid().Equals(mMyInfoBean.getUid())) {
                    if(mCotentListThread != null && mCotentListThread.ThreadState == System.Threading.ThreadState.Stopped && !mPopupMgr.isVisible(PopupManager.POPUP_LOADING) && imageListView.getLastIndex() == hostContentList.Count - 1) {
                        String strStartFilename = "";
                        int nCount = hostContentList.Count;
                        mCotentListThread = new Thread(new ThreadStart(new ContentListClient(mHeader, header, categoryIndex, strStartFilename, nCount).run));
                        showLoadingProgress(true);
                        mCotentListThread.Start();


                    }
                }
            }
        }

        private void imageListMouseEventHander(object sender, MouseEventArgs args) {
        }

        /// <summary>
        /// The count label is refreshed after a left mouse button release.
        /// </summary>
        private void imageListMouseUpEventHander(object sender, MouseEventArgs args) {
            if(args.Button == MouseButtons.Left) {
                bottomPanel.SelFilename = imageListView.SelectedItems.Count + Properties.Resources.label_selected;
            }
        }
        
        /// <summary>
        /// Gaining focus shows the current selection count; both focus handlers dispose any form
        /// context menu.
        /// </summary>
        private void imageListGottFocusHandler(Object obj, EventArgs arg) {
            if(imageListView != null) {
                bottomPanel.SelFilename = imageListView.SelectedItems.Count + Properties.Resources.label_selected;
            }
            if(this.ContextMenu != null) {
                this.ContextMenu.Dispose();
            }
        }
        
        private void imageListLostFocusHandler(Object obj, EventArgs arg) {
            // Losing focus shows zero selected.
            bottomPanel.SelFilename = "0" + Properties.Resources.label_selected;
            imageListView.Refresh();

            if(this.ContextMenu != null) {
                this.ContextMenu.Dispose();
            }
        }

        /// <summary>
        /// More than one selected item forces file mode, since streaming takes a single file;
        /// otherwise the category's saved mode is restored.
        /// </summary>
        private void imageListSelectionChangeHandler(Object obj, EventArgs arg) {
            int count = imageListView.SelectedItems.Count;

            if(count > 1) {
                topPanel.setSelected(CommCtrl.Id.ID_STREAM, Const.Default.FILE); 
            } else {
                topPanelSendBtnUpdate();
            }
        }

        /// <summary>
        /// Runs when the visible range changes; Location.X is the first and Location.Y the last
        /// visible index, and -1 means nothing to do. For this client's list, page (Y + 1) / range
        /// count starts a scan when it differs from mLastPageCnt and getLastIndex does not already
        /// pass that page's start. For a remote list, thumbnails for the visible beans load on a
        /// new thread, and reaching the end of the loaded beans requests the next page once per
        /// count.
        /// </summary>
        private void imageListLastIndexChanged(Object sender, ItemClickEventArgs arg) {
            Console.WriteLine("FirstIndex = "+(arg.Location.X)+" , LastIndex = "+(arg.Location.Y));
            if(imageListView.Items.Count != 0) {
                mPopupMgr.setVisible(PopupManager.POPUP_NOFILE, false);
            }

            int point = arg.Location.Y;
            if(point == -1) {
                return;
            }
            
            Dictionary<string, object> dcMap = new Dictionary<string, object>();
            if(hostPanel.ActiveHost.HEADER.getUid().Equals(mMyInfoBean.getUid())) {
                // With a range count of 30, last visible index 59 gives page 2 and index 58 gives
                // page 1.
                int currentPageCnt = (point + 1) / Const.LOCAL_CONTENTLIST_RANGE_COUNT;
                if(mLastPageCnt != currentPageCnt)
                {
                    mLastPageCnt = currentPageCnt;

                    // If items beyond this page's start are already in the list, the scan is
                    // skipped and only the page number is recorded.
                    if(imageListView.getLastIndex() > currentPageCnt * Const.LOCAL_CONTENTLIST_RANGE_COUNT){
                        Console.WriteLine("skip");
                    }else{
                        mLocalContentListUiThread = new Thread(new ParameterizedThreadStart(DoWork));
                        mLocalContentListUiThread.Start(currentPageCnt);
                    }                    
                }
            } else {
                // Indexes past the end of hostContentList are skipped, and the list is read under
                // its own lock.
                int i = arg.Location.X;
                List<ContentBean> list = new List<ContentBean>();                
                for(i = arg.Location.X; i <= arg.Location.Y; i++) {
                    lock(hostContentList) {
                        if(i < hostContentList.Count) {
                            list.Add(hostContentList[i]);
                        }
                    }
                }

                if(list.Count > 0) {
                    RemoteThumbParam remoteParam = new RemoteThumbParam();
                    remoteParam.List = list;
                    remoteParam.StartIndex = arg.Location.X;
                    remoteParam.Header = hostPanel.ActiveHost.HEADER;
                    remoteParam.CategoryIndex = categoryIndex;
                    Thread thread = new Thread(new ParameterizedThreadStart(RemoteThumbWork));
                    thread.Start(remoteParam);
                }

                if(hostContentList.Count > 0) {
                    int lastPageCnt = hostContentList.Count / Const.LOCAL_CONTENTLIST_RANGE_COUNT;
                    int currentPageCnt = (point + 1) / Const.LOCAL_CONTENTLIST_RANGE_COUNT;
                    // With 40 beans loaded, last visible index 39 and RequestRemoteLastPage not
                    // 40, a page from offset 40 is requested and 40 is recorded, so repeated
                    // events at 40 do nothing.
                    if (((point + 1) >= hostContentList.Count && RequestRemoteLastPage!=hostContentList.Count)) {
                        RequestRemoteLastPage = hostContentList.Count;
                        String strStartFilename = "";
                        int nCount = hostContentList.Count;

                        mCotentListThread = new Thread(new ThreadStart(new ContentListClient(mHeader, hostPanel.ActiveHost.HEADER, categoryIndex, strStartFilename, nCount).run));
                        showLoadingProgress(true);
                        mCotentListThread.Start();

                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Bundles the arguments for RemoteThumbWork, since a parameterized thread start takes one
        /// object.
        /// </summary>
        private class RemoteThumbParam {
            public List<ContentBean> List {
                set { this.list = value; }
                get { return this.list; }
            }

            public int StartIndex {
                set { this.startIndex = value; }
                get { return this.startIndex; }
            }

            public Header Header {
                set { this.header = value; }
                get { return this.header; }
            }

            public int CategoryIndex {
                set { this.categoryIndex = value; }
                get { return this.categoryIndex; }
            }

            private List<ContentBean> list = new List<ContentBean>();
            private int startIndex;
            private Header header;
            private int categoryIndex;
        }

        /// <summary>
        /// Removes list items whose files are missing while keeping focus and preview on a
        /// remaining item. The deleteItem overloads taking paths search only the current selection.
        /// </summary>
        private class ImageListViewController {
            private CategoryPanel categoryPanel;
            private ImageListView imageListView;
            
            public ImageListViewController(ImageListView imageListView, CategoryPanel categoryPanel) {
                this.categoryPanel = categoryPanel;
                this.imageListView = imageListView;
            }

            /// <summary>
            /// Removes the first selected item whose FileName equals filepath; unselected items are
            /// not touched.
            /// </summary>
            public void deleteItem(String filepath) {
                foreach(ImageListViewItem item in this.imageListView.SelectedItems) {
                    if(item.FileName.Equals(filepath)) {
                        deleteItem(item);
                        break;
                    }
                }
            }

            public int getItemtCount() {
                return imageListView.Items.Count;
            }

            /// <summary>
            /// True when the list has no items.
            /// </summary>
            public Boolean isEmpty() {
                Boolean result = false;
                if(this.imageListView.Items.Count == 0) {
                    result = true;
                }
                return result;
            }

            /// <summary>
            /// Focuses and selects the item at index and refreshes the preview. Images and videos
            /// use the file's own thumbnail. Every other type gets a null image under a category
            /// from its MIME type, with unmatched types treated as archives.
            /// </summary>
            private void setPreview(int index) {
                if(this.imageListView.Items.Count > 0) {
                    ImageListViewItem item = this.imageListView.Items[index];
                    imageListView.Focus();
                    item.Focused = item.Selected = true;
                    imageListView.Items.FocusedItem = item;

                    String strMimeType = Utils.getMimeType(Utils.getExt(item.FileName));                    
                    int i = Const.CATEGORY_IMAGE;
                    if(strMimeType.Contains("image") || strMimeType.Contains("video")) {
                        if(strMimeType.Contains("video")) {
                            i = Const.CATEGORY_VIDEO;
                        }
                        Image fairThumbnail = Utils.getThumbnail(item.FileName);
                        categoryPanel.setPreview(i, fairThumbnail, item.FileName, item.FileSize);
                    } else {
                        Image resizeThumbnail = null;
                        if(strMimeType.Contains("audio") || strMimeType.Contains("music")) {
                            i = Const.CATEGORY_MUSIC;
                        } else if(strMimeType.Equals("application/x-hwp") || strMimeType.Equals("application/msword") || strMimeType.Equals("application/vnd.ms-powerpoin") || strMimeType.Equals("application/vnd.ms-excel") || strMimeType.Equals("text/html") || strMimeType.Equals("application/pdf") || strMimeType.Equals("application/txt")) {
                            i = Const.CATEGORY_DOCUMENT;
                        } else {
                            i = Const.CATEGORY_ARCHIEVE;
                        }
                        categoryPanel.setPreview(i, resizeThumbnail, item.FileName, item.FileSize);
                    }
                }
            }
            
            /// <summary>
            /// Removes one item. If it was the focused item, the first remaining item is selected
            /// and previewed; otherwise the previously focused item is selected again.
            /// </summary>
            public void deleteItem(ImageListViewItem item) {
                Boolean selected = false;
                ImageListViewItem focus = this.imageListView.Items.FocusedItem;

                // Focus is compared by file name, so a different item with the same path also
                // counts as focused.
                if(focus != null && focus.FileName.Equals(item.FileName)) {
                    selected = true;
                }
                imageListView.Items.Remove(item);

                if(selected) {
                    setPreview(0);
                } else if(focus != null) {
                    focus.Selected = true;
                }
            }

            /// <summary>
            /// Removes each selected item whose path appears in files, then previews the first item
            /// if the focused one was among them. A copy of the selection is walked because items
            /// are removed during the loop.
            /// </summary>
            public void deleteItem(String[] files) {
                Boolean selected = false;
                ImageListViewItem focus = imageListView.Items.FocusedItem;

                foreach(ImageListViewItem item in imageListView.SelectedItems.ToArray()) {
                    foreach(String file in files) {
                        if(item.FileName.Equals(file)) {
                            if(focus != null && focus.FileName.Equals(file)) {
                                selected = true;
                            }

                            deleteItem(item);
                            break;
                        }
                    }
                }

                if(selected) {
                    setPreview(0);
                }
            }

            /// <summary>
            /// Removes the selected items for files that are in allFiles but not in existFiles:
            /// with all [a, b, c] and existing [a, c], only b is removed.
            /// </summary>
            public void deleteItem(String[] existFiles, String[] allFiles) {
                List<String> failFiles = new List<String>();
                foreach(String file in allFiles) {
                    if(!existFiles.Contains(file)) {
                        failFiles.Add(file);
                    }
                }

                if(failFiles.Count > 0) {
                    deleteItem(failFiles.ToArray());
                }
            }
        }

        /// <summary>
        /// A control that fills a ListBox with files matching a pattern, found recursively on a
        /// background thread. Results are posted to the UI thread with BeginInvoke in batches, and
        /// SearchComplete is raised there when the thread ends. A search started before the window
        /// handle exists is deferred to OnHandleCreated. Destroying the handle stops the search
        /// unless the handle is only being recreated.
        /// </summary>
        public class DirectorySearcher : Control {
            private ListBox listBox;

            private string searchCriteria;
            private bool searching;
            private bool deferSearch;

            private Thread searchThread;

            private delegate void FileListDelegate(string[] files, int startIndex, int count);
            private FileListDelegate fileListDelegate;

            private EventHandler onSearchComplete;

            public DirectorySearcher() {
                listBox = new ListBox();
                listBox.Dock = DockStyle.Fill;
                this.Controls.Add(listBox);

                fileListDelegate = new FileListDelegate(AddFiles);
                onSearchComplete = new EventHandler(OnSearchComplete);
            }

            /// <summary>
            /// Setting new criteria stops a running search, clears the list and restarts with the
            /// new value; when idle, it only clears the list and stores the value.
            /// </summary>
            public string SearchCriteria {
                get {
                    return this.searchCriteria;
                }
                set {
                    // Keep track of the state, clear the list box.
                    bool wasSearching = this.Searching;

                    // Stop searching.
                    if(wasSearching)
                        StopSearch();

                    listBox.Items.Clear();

                    searchCriteria = value;

                    // Begin a new search.
                    if(wasSearching)
                        BeginSearch();
                }
            }

            public bool Searching {
                get { return this.searching; }
            }

            /// <summary>
            /// Adds a batch from its end backwards: start 20 with count 3 adds indexes 22, 21 and
            /// 20.
            /// </summary>
            private void AddFiles(string[] files, int startIndex, int count) {
                while(count-- > 0) {
                    listBox.Items.Add(files[startIndex + count]);
                }
            }

            /// <summary>
            /// BeginInvoke needs a window handle, so without one the search is only marked as
            /// deferred.
            /// </summary>
            public void BeginSearch() {
                if(this.Searching)
                    return;

                if(IsHandleCreated) {
                    searchThread = new Thread(new ThreadStart(this.ThreadProcedure));
                    searching = true;
                    searchThread.Start();
                } else
                    deferSearch = true;
            }

            protected override void OnHandleDestroyed(EventArgs e) {
                // Only stop the search if this is not being destroyed
                // to recreate the handle.
                if(!RecreatingHandle) this.StopSearch();

                base.OnHandleDestroyed(e);
            }

            protected override void OnHandleCreated(EventArgs e) {
                base.OnHandleCreated(e);

                if(deferSearch) {
                    deferSearch = false;
                    this.BeginSearch();
                }
            }

            public event EventHandler SearchComplete;

            private void OnSearchComplete(Object sender, EventArgs e) {
                // This runs on the form thread.
                if(SearchComplete != null)
                    SearchComplete(sender, e);
            }

            /// <summary>
            /// Aborts the search thread and waits for it to end before clearing the state.
            /// </summary>
            public void StopSearch() {
                if(!this.Searching)
                    return;

                if(searchThread.IsAlive) {
                    searchThread.Abort();
                    searchThread.Join();
                }

                searchThread = null;
                searching = false;
            }

            /// <summary>
            /// searchPath is a folder plus a file pattern, such as "C:\Data\*.txt", which is split
            /// into folder and filter. Missing or inaccessible folders are skipped. Files are
            /// posted in batches of 20: 45 files give batches 0 to 19, 20 to 39 and 40 to 44. Each
            /// subfolder is then searched with the same filter; an error from GetDirectories is not
            /// caught here and ends the search.
            /// </summary>
            private void RecurseDirectory(string searchPath) {
                string path = Path.GetDirectoryName(searchPath);
                string filter = Path.GetFileName(searchPath);

                if(path == null || filter == null)
                    return;

                string[] files;

                try {
                    files = Directory.GetFiles(path, filter);
                } catch(UnauthorizedAccessException) {
                    // Skip directories we don't have access to.
                    return;
                } catch(DirectoryNotFoundException) {
                    // Skip directories that are not found.
                    return;
                }

                for(int i = 0; i < files.Length; i += 20) {
                    int count = 20;
                    if(count + i >= files.Length)
                        count = files.Length - i;

                    // Add these files to the ListBox
                    BeginInvoke(this.fileListDelegate,
                        new object[] { files, i, count });
                }

                // Recurse...

                string[] subs = Directory.GetDirectories(path);

                foreach(string sub in subs)
                    RecurseDirectory(Path.Combine(sub, filter));
            }

            /// <summary>
            /// The finally block clears the searching flag and posts the completion event whether
            /// the walk finished, failed or was aborted.
            /// </summary>
            private void ThreadProcedure() {
                try {
                    string searchPath = this.SearchCriteria;

                    // Start the first directory search.
                    RecurseDirectory(searchPath);
                } finally {
                    searching = false;

                    // Notify the completion of the search.
                    BeginInvoke(onSearchComplete,
                        new object[] { this, EventArgs.Empty });
                }
            }
        }

        /// <summary>
        /// Shows the viewer modally on the calling thread. Every caller here starts it on a new
        /// thread, so the main window stays responsive.
        /// </summary>
        private void ShowImageViewer(Object url) {
            new ImageViewerForm((String) url) {  
                StartPosition = FormStartPosition.CenterScreen
            }.ShowDialog();
        }

        private void doUpdateIndex() {
        }

        /// <summary>
        /// Disposes the designer component container, if any, then the form itself.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer settings: a 1046 by 675 client area matching initLayout's coordinates, a
        /// minimum size, Fuchsia as the transparency key, and the Load, FormClosed, Move,
        /// SizeChanged and MouseDown handlers.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.SuspendLayout();
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(1046, 675);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(1062, 713);
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PriroRio";
            this.TransparencyKey = System.Drawing.Color.Fuchsia;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.SizeChanged += new System.EventHandler(this.Form1_SizeChanged);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form1_MouseDown);
            this.Move += new System.EventHandler(this.Form1_Move);
            this.ResumeLayout(false);
        }
    }
}
