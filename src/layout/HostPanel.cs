/*
 * Shows the local device and discovered peer hosts as a row of HostButton controls, and reports
 * what happens to them to the owner as integer message codes through the handler delegate.
 * Discovery snapshots arrive through updateHost(Object, Header), which filters peers by password,
 * certificate, dongle state and subnet, records accepted ones in mHostMap by uid, and removes
 * buttons missing from the snapshot. Visual changes are queued through updateUI, which marshals a
 * code and an object onto the UI thread, where ThreadProcUpdateUI applies them. setMyInfo has to
 * run first, because peer filtering compares each peer against myHeader and myDataBean.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ZallaRia.bean;
using ZallaRia.common;
using ZallaRia.controls;
using ZallaRia.net;

/// <summary>
/// 공유기 목록 출력하는 layout
/// </summary>

namespace ZallaRia.layout
{
	public class HostPanel : UserControl
	{
		/// <summary>
		/// Callback signature for everything the panel reports; the int is a message code such as
		/// 103 (host added), 106 (active host changed), 108 (content list), 109 (drop on a host) or
		/// 112 (dongle found).
		/// </summary>
		public delegate void hostPanelEventHandler(object obj, int message);

		/// <summary>
		/// Single outlet for panel messages; it is invoked without a null check, so the owner must
		/// assign it before hosts arrive or buttons are clicked.
		/// </summary>
		public hostPanelEventHandler handler;
		/// <summary>
		/// One-shot timer started after a drop; its callback clears the drop host's highlight about
		/// 100 ms later.
		/// </summary>
		private System.Threading.Timer mReleaseTimer;
		private Header myHeader;
		private HostButton myHostBtn;
		private Thread mCotentListThread;
		/// <summary>
		/// Holds a copy of the local profile bytes; its password is the value every peer must match
		/// to be listed.
		/// </summary>
		private DataBean myDataBean = new DataBean();

		// map of host, key : uid, value : Header
		private Dictionary<string, Header> mHostMap = new Dictionary<string, Header>();
		/// <summary>
		/// Button last chosen by mouse, focus or deletion fallback; setMyInfo makes the local
		/// button active first.
		/// </summary>
		private HostButton activeHost;
		/// <summary>
		/// Button that most recently received a drop; timerCallback deselects it.
		/// </summary>
		private HostButton dropHost;

		/// <summary>
		/// Log folder and file are only touched when Const.bLogFile is set.
		/// </summary>
		private String LOG_FILEPATH = @"C:\Privinix";
		private String LOG_FILE = @"C:\Privinix\hostFinderLog.txt";
		/// <summary>
		/// True once a "DG" device has been seen, or from construction when certification checking
		/// is off; with checking on, peers are only added while this is true.
		/// </summary>
		private bool bDongleExist;

		private bool bPause = false;

        private System.IO.FileStream fileStream;
        private System.IO.StreamWriter streamWriter;

        public hostPanelEventHandler Handler
        {
            get { return handler; }
            set { handler = value; }
        }

        public HostButton ActiveHost
        {
            // 마지막 활성화된 버튼 return
            get { return activeHost; }
            set { activeHost = value; }
        }

        public HostButton DropHost
        {
            get { return dropHost; }
            set { dropHost = value; }
        }

        public bool DongleExist
        {
            get { return bDongleExist; }
            set { bDongleExist = value; }
        }

        public HostPanel()
        {
            InitializeComponent();

            // A new, empty log file is created on each construction, because any previous file is
            // deleted first.
            if (Const.bLogFile && this.fileStream == null)
            {
                bool b = Directory.Exists(this.LOG_FILEPATH);
                if (!b) Directory.CreateDirectory(this.LOG_FILEPATH);
                System.IO.FileInfo fi = new System.IO.FileInfo(this.LOG_FILE);
                if (fi.Exists) fi.Delete();
                this.fileStream = new System.IO.FileStream(this.LOG_FILE, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                this.streamWriter = new System.IO.StreamWriter(this.fileStream);
            }

            // With certification checking disabled, the dongle requirement in updateHost is
            // treated as met from the start.
            if (!Const.CHECK_CERTIFICATION) this.bDongleExist = true;
            this.BackgroundImage = Properties.Resources.pattern;
        }

		/// <summary>
		/// closing 처리
		/// </summary>
		public void destroy()
		{
			// The writer is flushed and closed before its underlying stream so buffered lines
			// reach the file.
			if (Const.bLogFile)
			{
				if (this.streamWriter != null)
				{
					this.streamWriter.Flush();
					this.streamWriter.Close();
				}

				if (this.fileStream != null)
					this.fileStream.Close();
			}

			if (mReleaseTimer != null)
			{
				mReleaseTimer.Dispose();
				mReleaseTimer = null;
			}
		}

		/// <summary>
		/// Runs on a timer thread, so the highlight is cleared through BeginInvoke on the UI
		/// thread; the timer is disposed first so it cannot fire again.
		/// </summary>
		public void timerCallback(Object o)
		{
			if (mReleaseTimer != null)
			{
				mReleaseTimer.Dispose();
				mReleaseTimer = null;
			}
			this.BeginInvoke(new MethodInvoker(() => dropHost.SELECTED = false));
		}

		/// <summary>
		/// 자신 프로파일을 최초로 등록
		/// </summary>
		public void setMyInfo(Header header, DataBean dataBean)
		{
			// The local button is built with index 0, while peers get indexes from 1 upward in
			// updateHost and addHost; it is not added to mHostMap, so the map counts peers only.
			this.myHeader = header;
			this.myDataBean.setBytes(dataBean.getBytes());
			this.myHostBtn = this.makeButton(0, header, dataBean);
			this.myHostBtn.HEADER = header;
			this.myHostBtn.THUMB = Utils.getMyThumb(new Size(50, 50));
			this.updateUI(101, myHostBtn);
		}

		/// <summary>
		/// 자신 프로파일을 Update
		/// </summary>
		public void updateMyInfo(Header header, DataBean dataBean)
		{
			// The password comparison is done before myDataBean is replaced, since afterwards both
			// sides would be the same object.
			Console.WriteLine("myDataBean.getPassword = " + myDataBean.getPassword() + ", dataBean.getPassword = " + dataBean.getPassword());
			bool isPasswordChanged = false;
			if (!dataBean.getPassword().Equals(myDataBean.getPassword()))
			{
				isPasswordChanged = true;
			}
			this.myHeader = header;
			this.myDataBean = dataBean;

			updateUI(102, isPasswordChanged);
		}

		/// <summary>
		/// 호스트 추가
		/// </summary>
		public void addHost(int index, Header header)
		{
			// Skips uids that already have a button; Invoke blocks until the control is added, so
			// the 103 message is sent only after the button is visible.
			try
			{
				foreach (Control ctrl in Controls)
				{
					HostButton btn1 = (HostButton)ctrl;
					if (btn1.HEADER.getUid().Equals(header.getUid()))
					{
						return;
					}
				}
				DataBean dataBean = new DataBean();
				dataBean.setBytes(header.getData());
				Console.WriteLine("<Add Host> makeButton : index =" + index + ", header =" + header + ", databean=" + dataBean);
				// index + 1 leaves slot 0 for the local button; for example, the first accepted
				// peer arrives with index 0 and gets INDEX 1.
				HostButton btn = makeButton(index + 1, header, dataBean);
				Console.WriteLine("<Add Host> makeButton : index end");

				this.Invoke(new MethodInvoker(() => {
					Console.WriteLine(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
					Console.WriteLine("Add Host : " + header.getIp() + ", name = " + dataBean.getNickname() + ", index = " + index + ", getDeviceid = " + dataBean.getDeviceid());
					Console.WriteLine(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
					if (Const.bLogFile)
					{
						this.streamWriter.WriteLine(DateTime.Now + " [HostPanel] Add : name = " + btn.PROFILE_NAME + ", index = " + btn.INDEX);
						this.streamWriter.Flush();
					}
					Controls.Add(btn);
					this.Refresh();
				}));

				this.handler(btn.HEADER, 103);
			}
			catch (Exception ex)
			{
				Console.WriteLine("addHost <Exception > = " + ex.ToString());
			}
		}

		/// <summary>
		/// 호스트 갱신
		/// </summary>
		public void updateHost(Header header)
		{
			try
			{
				// Only uids already in mHostMap are replaced; the button itself is refreshed later
				// on the UI thread by message 104.
				if (mHostMap.ContainsKey(header.getUid()))
				{
					mHostMap[header.getUid()] = header;
				}
				this.updateUI(104, header);
			}
			catch (Exception ex)
			{
				Console.WriteLine("updateHost <Exception > = " + ex.ToString());
			}
		}

		/// <summary>
		/// 호스트 삭제
		/// </summary>
		public void deleteHost(Object obj)
		{
			updateUI(105, obj);
		}

		public void setFocus(Header header)
		{
			updateUI(110, header);
		}

		public void restoreSelect(Header header)
		{
			updateUI(111, header);
		}

		public void Continue()
		{
		}

		public void ChangePassword()
		{
			// Keeps only the local button, left selected, and drops every peer from both the map
			// and the panel; removal is done after the scan so Controls is not modified while
			// enumerated.
			List<HostButton> delBtn = new List<HostButton>();
			foreach (Control ctrl in Controls)
			{
				HostButton btn = (HostButton)ctrl;
				if (btn.HEADER.getUid().Equals(this.myHeader.getUid()))
				{
					btn.SELECTED = true;
				}
				else
				{
					delBtn.Add(btn);
				}
			}

			if (delBtn.Count > 0)
			{
				foreach (HostButton hostButton in delBtn)
				{
					Console.WriteLine(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
					Console.WriteLine("Remove Host : " + hostButton.HEADER.getIp() + ", name = " +
									  hostButton.DATABEAN.getNickname() + ", index = " + hostButton.INDEX + ", getDeviceid = " + hostButton.DATABEAN.getDeviceid());
					Console.WriteLine(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
					if (Const.bLogFile)
					{
						this.streamWriter.WriteLine(DateTime.Now + " [HostPanel] Remove : name = " + hostButton.PROFILE_NAME + ", index = " + hostButton.INDEX);
						this.streamWriter.Flush();
					}
					mHostMap.Remove(hostButton.HEADER.getUid());
					Controls.Remove(hostButton);
				}

				this.Refresh();
			}
		}

		public void clear()
		{
			this.mHostMap.Clear();
			// Removes controls from the end down to index 1, so the control at index 0 stays in
			// place, which is where case 101 puts the local button when the panel is empty.
			for (int i = this.Controls.Count - 1; i > 0; i--)
			{
				this.Controls.RemoveAt(i);
			}
		}

		/// <summary>
		/// Every button accepts drops and routes clicks to hostButtonClickEventHandler, which
		/// relies on INDEX being unique among the panel's buttons.
		/// </summary>
		public HostButton makeButton(int index, Header header, DataBean databean)
		{
			HostButton btn = new HostButton(index, databean.getDeviceid());
			btn.PROFILE_NAME = databean.getNickname();
			btn.AllowDrop = true;
			btn.handler += new HostButton.hostEventHandler(this.hostButtonClickEventHandler);
			btn.DragEnter += new DragEventHandler(this.hostButtonDragEnterEventHandler);
			btn.DragOver += new DragEventHandler(this.hostButtonDragOverEventHandler);
			btn.DragDrop += new DragEventHandler(this.hostButtonDragDropEventHandler);
			btn.DragLeave += new EventHandler(this.hostButtonDragLeaveEventHandler);
			btn.HEADER = header;
			btn.DATABEAN = databean;

			return btn;
		}

		/// <summary>
		/// 선택된 호스트 컨텐츠 목록을 요청
		/// </summary>
		public void requestContentList(Header header, int mimetype, string keyword, int offset)
		{
			// Each request starts its own thread; the field keeps only the most recently started
			// one.
			mCotentListThread = new Thread(new ThreadStart(new ContentListClient(this.myHeader, header, mimetype, keyword, offset).run));
			mCotentListThread.Start();
		}

		private void hostButtonClickEventHandler(Object sender, CommCtrlArgs args)
		{
			// Matches buttons of the sender's type and ID, and then picks the one with the same
			// INDEX, so selection depends on INDEX values staying unique.
			HostButton senderbtn = (HostButton)sender;

			foreach (Control ctrl in Controls)
			{
				if (Object.Equals(ctrl.GetType(), senderbtn.TYPE))
				{
					HostButton btn = (HostButton)ctrl;
					if (Object.Equals(btn.ID, senderbtn.ID))
					{
						if (Object.Equals(btn.ID, CommCtrl.Id.ID_HOST))
						{
							if (args.EventID == CommCtrl.EventId.DRAGDROP)
							{
								// On a drop, the target is highlighted and passed to the owner
								// with code 109; the one-shot timer then removes the highlight
								// after 100 ms.
								if (btn.INDEX == senderbtn.INDEX)
								{
									btn.SELECTED = true;
									dropHost = btn;
									this.handler(args, 109);
									mReleaseTimer = new System.Threading.Timer(new TimerCallback(timerCallback));
									// set timeout to 0.1 sec
									mReleaseTimer.Change(100, 0);
								}
							}
							else if (args.EventID == CommCtrl.EventId.MOUSE_DOWN)
							{
								// On mouse down, the clicked button becomes the only selected,
								// active host and the owner receives its header with code 106.
								if (btn.INDEX == senderbtn.INDEX)
								{
									btn.SELECTED = true;
									ActiveHost = btn;
									this.handler(senderbtn.HEADER, 106);
								}
								else
								{
									btn.SELECTED = false;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Forwards only code 108, a peer's content list, to the owner; any other code is ignored.
		/// </summary>
		private void hostPanelThreadHandler(Object obj, int message, int arg1)
		{
			switch (message)
			{
				case 108: // 상대방의 컨텐츠 리스트
					handler(obj, message);
					break;
				default:
					break;
			}
		}
		#region DragDrop event handler

		/// <summary>
		/// All drag handlers report Copy so the cursor shows that a drop is accepted; the drop
		/// itself is reported through the button's own click event.
		/// </summary>
		private void hostButtonDragEnterEventHandler(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.Copy;
		}

		private void hostButtonDragOverEventHandler(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.Copy;
		}

		private void hostButtonDragDropEventHandler(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.Copy;
		}

		private void hostButtonDragLeaveEventHandler(object sender, EventArgs e)
		{
		}
		#endregion

		/// <summary>
		/// Reconciles the panel with a full discovery snapshot, a Dictionary of uid to Header, in
		/// two passes: the first adds, refreshes or drops each listed host, and the second removes
		/// buttons whose uid is no longer listed.
		/// </summary>
		public void updateHost(Object obj, Header myHeader)
		{
			Header header;
			Dictionary<string, Header> newMap = (Dictionary<string, Header>)obj;
			IDictionaryEnumerator devItem = (IDictionaryEnumerator)newMap.GetEnumerator();
			try
			{
				while (devItem.MoveNext())
				{
					header = (Header)devItem.Value;
					string uid = header.getUid();
					DataBean dataBean = new DataBean();
					dataBean.setBytes(header.getData());
					bool existComponent = false;
					HostButton btn = null;
					foreach (Control ctrl in Controls)
					{
						btn = (HostButton)ctrl;
						if (btn.HEADER.getUid().Equals(uid))
						{
							existComponent = true;
							break;
						}
					}

					if (!existComponent)
					{
						// The first "DG" device switches bDongleExist on and sends 112 once; a
						// failing handler is caught so the snapshot keeps processing.
						if (dataBean.getDeviceid().Equals("DG") && this.bDongleExist == false)
						{    // dongle
							this.bDongleExist = true;
							try
							{
								this.handler(header, 112);
							}
							catch (Exception ex)
							{
								Console.WriteLine("updateHost  : exception = " + ex.ToString());
							}
						}
						// A new peer is listed only if its password equals ours, its certificate
						// flag is "1", the dongle rule is met, it is not mapped yet, and
						// checkIpMask accepts its address.
						if (dataBean.getPassword().Equals(this.myDataBean.getPassword()) &&
							dataBean.getCertificate().Equals("1") &&
							(bDongleExist || !Const.CHECK_CERTIFICATION) &&
							!mHostMap.ContainsKey(header.getUid()) &&
							checkIpMask(header))
						{
							try
							{
								// The index is taken before the add; with two peers already
								// mapped, btnIndex is 2 and addHost gives the button INDEX 3.
								int btnIndex = mHostMap.Count;
								Console.WriteLine("<Add Host> hostName = " + dataBean.getNickname() + "uid=" + header.getUid() + ", btnIndex = " + btnIndex);
								string hostUid = header.getUid();
								if (!mHostMap.ContainsKey(hostUid))
								{
									mHostMap.Add(header.getUid(), header);
									addHost(btnIndex, header);
									// Thumbnail lookup runs on its own thread and reports back
									// through updateUI, which moves the result onto the UI thread.
									AdditionClient additionClient = new AdditionClient(header.getIp(), header.getUid());
									additionClient.handler += new AdditionClient.hostThumbEventHandler(updateUI);
									Thread additionThread = new Thread(new ThreadStart(additionClient.run));
									additionThread.Start();
								}
							}
							catch (Exception ex)
							{
								Console.WriteLine("updateHost  : exception = " + ex.ToString());
							}
						}
					}
					else
					{
						// A listed host whose password no longer matches ours is removed;
						// otherwise its stored header and button are refreshed.
						if (!dataBean.getPassword().Equals(this.myDataBean.getPassword()))
						{
							Console.WriteLine("<Delete Host 1> hostName = " + dataBean.getNickname());
							this.deleteHost(btn);
						}
						else
						{
							this.updateHost(header);
						}
					}
				}


				List<HostButton> delBtn = new List<HostButton>();
				foreach (Control ctrl in Controls)
				{
					HostButton btn = (HostButton)ctrl;

					IDictionaryEnumerator devItem2 = (IDictionaryEnumerator)newMap.GetEnumerator();
					bool existComponent = false;
					while (devItem2.MoveNext())
					{
						header = (Header)devItem2.Value;
						if (btn.HEADER.getUid().Equals(header.getUid()))
						{
							existComponent = true;

						}
					}
					if (!existComponent)
					{
						// Compares against the passed header, not the field, so the local button
						// is never removed for being missing from the snapshot.
						if (!btn.HEADER.getUid().Equals(myHeader.getUid()))
						{
							if (!delBtn.Contains(btn))
							{
								delBtn.Add(btn);
							}
							else
							{
								Console.WriteLine("list contain!!!!");
							}
						}
					}
				}
				if (delBtn.Count > 0)
				{
					for (int i = 0; i < delBtn.Count; i++)
					{
						DataBean dataBean = new DataBean();
						dataBean.setBytes(delBtn[i].HEADER.getData());
						Console.WriteLine("<Delete Host 2> hostName = " + dataBean.getNickname());
						this.deleteHost(delBtn[i]);
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("updateHost  : exception = " + ex.ToString());
			}
		}


		/// <summary>
		/// Callable from any thread: BeginInvoke queues ThreadProcUpdateUI on the UI thread and
		/// returns at once, so the change is applied later rather than on return.
		/// </summary>
		public void updateUI(int message, Object obj)
		{
			try
			{
				UIDelegate uiDeligate = new UIDelegate(ThreadProcUpdateUI);
				Object[] o_result = { message, obj };
				this.BeginInvoke(uiDeligate, o_result);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString(), this.ToString());
			}
		}

		private void ThreadProcUpdateUI(int message, Object obj)
		{
			try
			{
				switch (message)
				{
					case 101:	// 최초 자신 정보를 추가
						{
							HostButton b = (HostButton)obj;
							// On an empty panel the new button is added; otherwise an existing
							// button with the same uid takes the new IP and is selected in place
							// of the new one.
							if (this.Controls.Count == 0)
							{
								this.Controls.Add(b);
							}
							else
							{
								foreach (Control ctrl in Controls)
								{
									HostButton btn = (HostButton)ctrl;
									if (btn.HEADER.getUid().Equals(b.HEADER.getUid()))
									{
										btn.HEADER.setIp(b.HEADER.getIp());
										b = btn;
									}
								}
							}
							b.SELECTED = true;
							this.ActiveHost = b;
						}
						break;
					case 102:         // 자신의 프로파일 update
						{
							bool isPassword = (bool)obj;
							// Rebinds the local button to the current header, profile and
							// thumbnail.
							foreach (Control ctrl in Controls)
							{
								HostButton btn = (HostButton)ctrl;
								if (btn.HEADER.getUid().Equals(this.myHeader.getUid()))
								{
									btn.HEADER = this.myHeader;
									btn.DATABEAN = this.myDataBean;
									btn.PROFILE_NAME = this.myDataBean.getNickname();
									btn.THUMB = Utils.getMyThumb(new Size(50, 50));
									myHostBtn = btn;
								}
							}

							break;
						}
					case 110: // setFocus
						{
							Header header = (Header)obj;
							foreach (Control ctrl in Controls)
							{
								HostButton btn = (HostButton)ctrl;

								CommCtrlArgs args = new CommCtrlArgs();
								// Reuses the mouse-down path, so other buttons are deselected and
								// 106 is sent, just as for a real click.
								if (btn.HEADER.getUid().Equals(header.getUid()))
								{
									args.EventID = CommCtrl.EventId.MOUSE_DOWN;
									btn.SELECTED = true;
									this.ActiveHost = btn;
									this.hostButtonClickEventHandler(btn, args);
									break;
								}

							}
							this.Refresh();

							break;
						}
					case 111: // restoreSelect
						{
							// Disposing the pending release timer keeps it from clearing the
							// highlight that is restored here.
							if (mReleaseTimer != null)
							{
								mReleaseTimer.Dispose();
							}
							Header header = (Header)obj;
							foreach (Control ctrl in Controls)
							{
								HostButton btn = (HostButton)ctrl;
								if (btn.HEADER.getUid().Equals(header.getUid()))
								{
									btn.SELECTED = true;
								}

							}
							this.Refresh();

							break;
						}
					case 103:         // 호스트를 컴포넌트에 추가한다.
						{
							HostButton btn = (HostButton)obj;

							// A mismatch between INDEX and peer count is only logged; the button
							// is still added.
							if (this.mHostMap.Count != btn.INDEX)
							{
								Console.WriteLine("btn index = " + btn.INDEX + ", map count = " + this.mHostMap.Count);
							}

							Controls.Add(btn);
							this.Refresh();
							this.handler(btn.HEADER, 103);
						}
						break;
					case 104:			// 호스트 변경정보 갱신
						{
							Header header = (Header)obj;
							foreach (Control ctrl in Controls)
							{
								HostButton btn = (HostButton)ctrl;
								if (btn.HEADER.getUid().Equals(header.getUid()))
								{
									DataBean tempBean = new DataBean();
									tempBean.setBytes(header.getData());
									Console.WriteLine("hb notify :" + btn.DATABEAN.getNotifyid() + ", current notify :" + tempBean.getNotifyid());
									// A changed notify id means the peer's profile image changed,
									// so a new thumbnail fetch is started before the button takes
									// the new data.
									if (!btn.DATABEAN.getNotifyid().Equals(tempBean.getNotifyid()))
									{
										AdditionClient myClient = new AdditionClient(header.getIp(), header.getUid());
										myClient.handler += new AdditionClient.hostThumbEventHandler(updateUI);
										Thread myThread = new Thread(new ThreadStart(myClient.run));
										myThread.Start();
									}


									btn.PROFILE_NAME = tempBean.getNickname();
									btn.HEADER = header;
									btn.DATABEAN = tempBean;
									break;
								}
							}
						}
						break;
					case 105:			// 호스트를 컴포넌트에서 제거한다.
						HostButton delBtn = (HostButton)obj;
						if (mHostMap.ContainsKey(delBtn.HEADER.getUid()))
						{
							if (Const.bLogFile)
							{
								this.streamWriter.WriteLine(DateTime.Now + " [HostPanel] Remove : name = " + delBtn.PROFILE_NAME + ", index = " + delBtn.INDEX);
								this.streamWriter.Flush();
							}
							mHostMap.Remove(delBtn.HEADER.getUid());
						}
						// Remaining buttons are renumbered 0, 1, 2… in control order to keep INDEX
						// unique; if the removed button was selected, the first remaining one
						// becomes active and 106 is sent.
						Controls.Remove(delBtn);
						int i = 0;
						foreach (Control ctrl in Controls)
						{
							HostButton btn = (HostButton)ctrl;
							if (i == 0 && delBtn.SELECTED)
							{
								this.activeHost = btn;
								btn.SELECTED = true;
								this.handler(btn.HEADER, 106);
							}
							btn.INDEX = i++;
						}
						this.Refresh();
						break;
					case 107: // 스냅샷 진행중
						{
							MyInfoBean bean = (MyInfoBean)obj;
							foreach (Control ctrl in Controls)
							{
								HostButton btn = (HostButton)ctrl;
								if (btn.HEADER.getUid().Equals(bean.getUid()))
								{
									Image img = bean.getThumb();
									// Without an image the thumbnail falls back by device id,
									// "PC", "CP" or "DG"; any other id keeps the current
									// thumbnail.
									if (img == null)
									{
										if (btn.DATABEAN.getDeviceid().Equals("PC"))
										{
											btn.THUMB = Properties.Resources.default_pc;
										}
										else if (btn.DATABEAN.getDeviceid().Equals("CP"))
										{
											btn.THUMB = Properties.Resources.default_mobile;
										}
										else if (btn.DATABEAN.getDeviceid().Equals("DG"))
										{
											btn.THUMB = Properties.Resources.default_tv;
										}
									}
									else
									{
										btn.THUMB = img;
									}
									break;
								}
							}
							this.Refresh();
							break;
						}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString(), this.ToString());
			}
		}

		/// <summary>
		/// Accepts a peer only when its address matches ours up to the last dot and differs
		/// overall; for a.b.c.5 against a.b.c.7 the prefixes "a.b.c" match, so it returns true,
		/// while a.b.d.7 or a.b.c.5 itself gives false.
		/// </summary>
		private bool checkIpMask(Header header)
		{
			bool bMask = true;
			string myMask = this.myHeader.getIp();
			string myMask1 = myMask.Substring(0, myMask.LastIndexOf("."));
			string targetMask = header.getIp();
			string targetMask1 = header.getIp().Substring(0, header.getIp().LastIndexOf("."));

			if (!myMask1.Equals(targetMask1) || myMask.Equals(targetMask))
			{
				bMask = false;
			}

			return bMask;
		}

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases designer-created components before base cleanup; the log stream and timer
            // are released separately by destroy.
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
            // HostPanel
            // 
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImage = global::ZallaRia.Properties.Resources.pattern;
            this.CausesValidation = false;
            this.ForeColor = System.Drawing.Color.Transparent;
            this.Name = "HostPanel";
            this.Size = new System.Drawing.Size(1046, 70);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
