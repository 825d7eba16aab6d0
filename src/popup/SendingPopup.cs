/*
 * Shows a popup that lists sends in progress and refreshes it once a second. A background thread
 * reads each entry of the SendingData passed in and pushes it into a SendingListView on the UI
 * thread. The constructor builds every control in code and starts that thread last. The shared
 * tbreak flag is the only stop signal; closeDialog and Dispose set it. Cancel-all, after a
 * confirmation, cancels the list rows and reports "ALL" through the caller's handler, which the
 * list also uses to raise its own events.
 */
namespace ZallaRia.popup
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using ZallaRia.bean;
    using ZallaRia.common;
    using ZallaRia.controls;
    using ZallaRia.Properties;

    public class SendingPopup : UserControl
    {
        private IContainer components = null;
        public SendListEventHandler handler;
        /// <summary>
        /// Shared with the worker thread, which re-reads its count and items on every pass.
        /// </summary>
        private ZallaRia.bean.SendingData sData;
        /// <summary>
        /// Stop flag for the worker loop. It is checked only between full passes, so after it is
        /// set the thread may finish one more pass and one sleep before it exits.
        /// </summary>
        private bool tbreak;
        private Form mParent;
        private Panel panelTop;
        private CommonButton btnClose;
        private Label labelTitle;
        private SolrivioLabel btnCancel;
        private SendingListView list;
        private SolrivioLabel btnExit;

        public SendingPopup(Form parent, object data, SendListEventHandler handler)
        {
            // Throws InvalidCastException if data is not a SendingData.
            this.sData = (ZallaRia.bean.SendingData)data;
            this.handler = handler; //이벤트처 핸들러
            mParent = parent;
            this.InitializeComponent();
            this.Size = new Size(LayoutAxis.SENDING_WINDOW_X, LayoutAxis.SENDING_WINDOW_Y);
            this.BackColor = Color.FromArgb(LayoutAxis.COLOR_NSETTING_RED, LayoutAxis.COLOR_NSETTING_GREEN, LayoutAxis.COLOR_NSETTING_BLUE);

            this.Focus();

            panelTop = new Panel();
            panelTop.Location = new Point(0, 0);
            panelTop.BackColor = Color.Black;
            panelTop.Size = new Size(LayoutAxis.SENDING_WINDOW_X, LayoutAxis.PANEL_SENDING_TOP_LOCATION_Y);
            this.Controls.Add(panelTop);

            labelTitle = new Label();
            labelTitle.Location = new Point(0, 0);
            labelTitle.Size = new Size(LayoutAxis.SENDING_WINDOW_X, LayoutAxis.PANEL_SENDING_TOP_LOCATION_Y);
            labelTitle.Font = new Font("맑은 고딕", (float)(12 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            labelTitle.ForeColor = Color.FromArgb(153, 153, 153);
            labelTitle.Text = Resources.label_sending;
            labelTitle.TextAlign = ContentAlignment.MiddleCenter;
            panelTop.Controls.Add(labelTitle);

            btnClose = new CommonButton();
            // A 19-pixel-wide button at X-21 leaves a 2-pixel margin on the right of the title
            // bar.
            btnClose.Location = new Point(LayoutAxis.SENDING_WINDOW_X - 21, 3);
            btnClose.Size = new Size(19, 16);
            btnClose.setImage(Resources.close_nor, Resources.close_over, Resources.close_sel, Resources.close_sel);
            btnClose.BtnHandler += new CommonButton.BtnEventHandler(closeDialog);
            labelTitle.Controls.Add(btnClose);

            Label label = new Label();
            label.Location = new Point(0, 28);
            // Right-aligned and ending at X-50, so the text sits directly left of btnCancel, which
            // starts at X-50.
            label.Size = new Size(LayoutAxis.SENDING_WINDOW_X - 50, 40);
            label.Font = new Font("맑은 고딕", (float)(14 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            label.ForeColor = Color.White;
            label.Text = Resources.label_cancelall;
            label.TextAlign = ContentAlignment.MiddleRight;
            this.Controls.Add(label);

            btnCancel = new SolrivioLabel();
            btnCancel.Location = new Point(LayoutAxis.SENDING_WINDOW_X - 50, 34);
            btnCancel.Size = new Size(28, 28);
            btnCancel.setImage(Resources.sending_cancelall_btn_nor, Resources.sending_cancelall_btn_over, Resources.sending_cancelall_btn_sel, Resources.sending_cancelall_btn_sel);
            btnCancel.Text = "";
            btnCancel.TextAlign = ContentAlignment.MiddleCenter;
            btnCancel.Font = new Font("맑은 고딕", (float)(16 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            btnCancel.ForeColor = Color.White;
            btnCancel.ID = CommCtrl.Id.ID_SETTING_CANCEL_BTN;
            btnCancel.EventHandler += new SolrivioLabel.LabelEventHandler(cancelAll);
            this.Controls.Add(btnCancel);

            list = new SendingListView();
            // Evaluating handler.Invoke throws if handler is null, so the constructor needs a
            // non-null handler.
            list.handler += new SendListEventHandler(handler.Invoke);
            list.Location = new Point(22, 68);
            list.Size = new Size(LayoutAxis.SENDING_WINDOW_X - 22, 416);
            this.Controls.Add(list.getControl());

            btnExit = new SolrivioLabel();
            // Centres the 110-pixel button. For example, a width of 400 gives 200 - 55 = 145.
            btnExit.Location = new Point(LayoutAxis.SENDING_WINDOW_X / 2 - 110 / 2, 496);
            btnExit.Size = new Size(110, 34);
            btnExit.setImage(Resources.set_nor_btn, Resources.set_over_btn, Resources.set_sel_btn, Resources.set_sel_btn);
            btnExit.Text = Resources.label_close;
            btnExit.TextAlign = ContentAlignment.MiddleCenter;
            btnExit.Font = new Font("맑은 고딕", (float)(16 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            btnExit.ForeColor = Color.White;
            btnExit.ID = CommCtrl.Id.ID_SETTING_CANCEL_BTN;
            btnExit.EventHandler += new SolrivioLabel.LabelEventHandler(closeDialog);
            this.Controls.Add(btnExit);

            tbreak = false;

            // The worker is a background thread. It keeps polling until closeDialog or Dispose
            // sets tbreak. It starts last so every control it updates already exists.
            System.Threading.Thread workerThread = new System.Threading.Thread(UpdateList);
            workerThread.IsBackground = true;
            workerThread.Start();
        }

        private void UpdateList()
        {
            // Called once before the loop and once after it exits, around the whole polling run.
            sData.RemoveEnd();

            while (!tbreak)
            {
                // getCount() is evaluated on each iteration, so entries added or removed during a
                // pass change how far it goes.
                for (int i = 0; i < sData.getCount(); i++)
                {
                    // While the handle exists, the background thread must marshal through Invoke.
                    // If no handle has been created yet, InvokeRequired is false and the else
                    // branch updates the list directly.
                    if (this.InvokeRequired)
                    {
                        try
                        {
                            UIDelegate worker = new UIDelegate(ThreadProcUpdateUI);
                            // Message 0 is the only case ThreadProcUpdateUI handles. Any exception
                            // from the marshalled call is swallowed, so the loop carries on with
                            // the next item.
                            this.Invoke(worker, 0, sData.get(i));
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        list.update(sData.get(i));
                    }
                }//for

                // Sets the one-second refresh interval. tbreak is not checked during the sleep.
                System.Threading.Thread.Sleep(1000);
            }//while

            sData.RemoveEnd();
        }

        private delegate void UIDelegate(int message, object obj);
        /// <summary>
        /// Runs on the UI thread through Invoke and casts obj to SendingData.Data. Any message
        /// other than 0 is ignored.
        /// </summary>
        private void ThreadProcUpdateUI(int message, object obj)
        {
            SendingData.Data data = (SendingData.Data)obj;
            switch (message)
            {
                case 0:
                    list.update(data);
                    break;
            }
        }

        /// <summary>
        /// 전송 전체 취소 함수
        /// </summary>
        private void cancelAll(object sender, CommCtrlArgs args)
        {
            // When nothing is running, no prompt is shown and nothing happens. The count check
            // short-circuits before the MessageBox.
            if (sData.getRuningCount() > 0 &&
                MessageBox.Show(Resources.msgbox_sending_cancelall, Resources.msgbox_stopsending, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // The rows are cancelled in the list first, and then the handler gets message 0,
                // the marker "ALL" and the shared SendingData.
                list.CancelAll();
                handler(0, "ALL", sData);
            }
        }

        /// <summary>
        /// 전송창 닫기 함수
        /// </summary>
        private void closeDialog(object sender, CommCtrlArgs args)
        {
            // Sets the flag before the dialog closes, so the worker stops polling a popup that is
            // going away.
            tbreak = true;
            DialogResult dialogResult = DialogResult.Cancel;
            MaskedDialog.CloseDialog(dialogResult);
        }

        protected override void Dispose(bool disposing)
        {
            // Also stops the worker when the control is disposed without closeDialog having run.
            tbreak = true;
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(7F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "SendingPopup";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The callback shape shared by this popup and SendingListView: a message code plus two
        /// payload objects, as in the cancel-all call (0, "ALL", sData).
        /// </summary>
        public delegate void SendListEventHandler(int message, object obj, object obj2);

    }
}
