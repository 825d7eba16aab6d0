/*
 * Keeps one Row panel per uid in a dictionary. Rows are stacked down the scrolling panel in the
 * order their uids first arrive, and a row is refreshed in place each time update brings data for
 * its uid. A row's cancel button asks for Yes/No confirmation, then marks the row's stored data
 * cancelled and passes it to the handler delegate. CancelAll applies the same marking to every
 * running row but does not call the handler. Each row keeps the last Data it was shown with, and
 * CancelAll and cancelClick read and change that stored copy.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZallaRia.bean;
using ZallaRia.common;
using ZallaRia.controls;
using ZallaRia.Properties;

namespace ZallaRia.popup
{
    /// <summary>
    /// Scrolling list of the running sends, one row per receiving device keyed by Data.uid. A row
    /// shows the device, the file name with (index/total), a LoadingBar and its state: a cancel
    /// button while running, label_complete or label_cancelled afterwards.
    /// </summary>
    internal class SendingListView : Panel
    {
        /// <summary>
        /// A row's top is its insertion index times 80; its lowest control, the state label at 54
        /// plus 18, ends at 72, leaving an 8-pixel gap.
        /// </summary>
        private const int ROW_HEIGHT = 80;

        /// <summary>
        /// Invoked by a row after a confirmed cancel with 0, the row's uid and its data, so it has
        /// to be assigned before any cancel can be confirmed.
        /// </summary>
        public SendingPopup.SendListEventHandler handler;
        /// <summary>
        /// Rows are added here but never removed, which keeps rows.Count equal to the number of
        /// stacked rows that update uses to place the next one.
        /// </summary>
        private Dictionary<string, Row> rows = new Dictionary<string, Row>();

        public SendingListView()
        {
            this.AutoScroll = true;
        }

        /// <summary>
        /// Returns the panel itself, so a caller can add it to a form like any other control.
        /// </summary>
        public Control getControl()
        {
            return this;
        }

        public void update(SendingData.Data d)
        {
            // SendingPopup's poll calls this from its worker thread until the popup has a handle;
            // rows are only built once the list is shown, on the UI thread.
            if (!IsHandleCreated)
                return;
            Row row;
            if (!rows.TryGetValue(d.uid, out row))
            {
                // Each row is 20 pixels narrower than the panel, and all of its controls are sized
                // from that width.
                row = new Row(this, Width - 20);
                // AutoScrollPosition.Y is zero or negative once the panel is scrolled; adding it
                // converts the content offset to the current view. For example, the third row
                // (Count 2) while scrolled down 50 gets Y = 160 - 50 = 110, which is content
                // offset 160.
                row.Location = new Point(0, rows.Count * ROW_HEIGHT + AutoScrollPosition.Y);
                rows.Add(d.uid, row);
                Controls.Add(row);
            }
            // show also stores d as the row's data, which CancelAll and cancelClick later read and
            // change.
            row.show(d);
        }

        /// <summary>
        /// Marks every running row cancelled (its data too, so the next update keeps it so).
        /// </summary>
        public void CancelAll()
        {
            foreach (Row row in rows.Values)
            {
                // Rows already complete or cancelled are left as they are, so a finished row never
                // turns into a cancelled one.
                if (row.data.state == SendingData.ResultStates.Run)
                {
                    row.data.state = SendingData.ResultStates.Cancel;
                    // Only the row's display and stored state change here; unlike cancelClick, the
                    // handler is not called.
                    row.show(row.data);
                }
            }
        }

        private class Row : Panel
        {
            public SendingData.Data data;
            private SendingListView list;
            private Label labelDevice;
            private Label labelFile;
            private Label labelState;
            private LoadingBar bar;
            private SolrivioLabel btnCancel;

            /// <summary>
            /// The controls stack vertically: device name at 0, file name at 20, progress bar at 44
            /// and state text at 54. The right 30 pixels beside the file name and bar hold the
            /// 20-pixel cancel button.
            /// </summary>
            public Row(SendingListView list, int width)
            {
                this.list = list;
                Size = new Size(width, ROW_HEIGHT);

                labelDevice = new Label();
                labelDevice.Location = new Point(0, 0);
                labelDevice.Size = new Size(width, 20);
                labelDevice.Font = new Font("맑은 고딕", (float)(14 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
                labelDevice.ForeColor = Color.White;
                Controls.Add(labelDevice);

                labelFile = new Label();
                labelFile.Location = new Point(0, 20);
                labelFile.Size = new Size(width - 30, 18);
                labelFile.Font = new Font("맑은 고딕", (float)(12 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
                labelFile.ForeColor = Color.FromArgb(153, 153, 153);
                Controls.Add(labelFile);

                bar = new LoadingBar();
                bar.Location = new Point(0, 44);
                bar.Size = new Size(width - 30, 8);
                Controls.Add(bar);

                btnCancel = new SolrivioLabel();
                btnCancel.Location = new Point(width - 22, 38);
                btnCancel.Size = new Size(20, 20);
                btnCancel.setImage(Resources.sending_cancel_btn_nor, Resources.sending_cancel_btn_over, Resources.sending_cancel_btn_sel, Resources.sending_cancel_btn_sel);
                btnCancel.EventHandler += new SolrivioLabel.LabelEventHandler(cancelClick);
                Controls.Add(btnCancel);

                labelState = new Label();
                labelState.Location = new Point(0, 54);
                labelState.Size = new Size(width, 18);
                labelState.Font = labelFile.Font;
                labelState.ForeColor = Color.White;
                Controls.Add(labelState);
            }

            public void show(SendingData.Data d)
            {
                data = d;
                labelDevice.Text = d.device;
                // Name only; the path may use either separator.
                string name = d.filename.Substring(d.filename.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
                // sfIndex is zero-based and shown one-based: index 0 of a total of 3 reads
                // "(1/3)".
                labelFile.Text = name + " (" + (d.sfIndex + 1) + "/" + d.sftotal + ")";
                bar.Maximum = d.pgMax;
                bar.Value = d.pgVal;
                // The cancel button is visible only while the send runs, so a finished or
                // cancelled row cannot be cancelled again from the screen.
                btnCancel.Visible = d.state == SendingData.ResultStates.Run;
                if (d.state == SendingData.ResultStates.Complete)
                    labelState.Text = Resources.label_complete;
                else if (d.state == SendingData.ResultStates.Cancel)
                    labelState.Text = Resources.label_cancelled;
                else
                    labelState.Text = "";
            }

            private void cancelClick(object sender, CommCtrlArgs args)
            {
                // The state is tested before the box is shown, so a row that is no longer running
                // asks nothing; answering No leaves the row and its data unchanged.
                if (data.state == SendingData.ResultStates.Run &&
                    MessageBox.Show(Resources.msgbox_sending_cancel, Resources.msgbox_stopsending, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // The row is redrawn as cancelled before the handler runs, so the display is
                    // already updated whatever the handler then does.
                    data.state = SendingData.ResultStates.Cancel;
                    show(data);
                    list.handler(0, data.uid, data);
                }
            }
        }
    }
}
