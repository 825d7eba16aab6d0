/*
 * Lays out a fixed-size panel over the firewall background image: a close button in the top right
 * corner, two centered text labels and a Next button centered near the bottom. Each button only
 * forwards to a static MaskedDialog call: Next goes to NextDialog, and close goes to CloseDialog
 * with Cancel. The panel therefore keeps no state, and the hosting MaskedDialog decides what is
 * shown next. Font sizes are pixel sizes multiplied by Const.DPI_WEIGHT, while every location and
 * size stays in unscaled pixels.
 */
using System.Drawing;
using System.Windows.Forms;
using ZallaRia.common;
using ZallaRia.controls;
using ZallaRia.Properties;

namespace ZallaRia.popup
{
    /// <summary>
    /// First-run page (dialog type 8) asking the user to let the program through the firewall.
    /// Next goes on to the welcome page, the close button cancels.
    /// </summary>
    public class FireWallPopup : UserControl
    {
        private CommonButton btnClose;
        private Label labelDetail1;
        private Label labelDetail2;
        private SolrivioLabel btnNext;

        public FireWallPopup(Form parent)
        {
            Size = new Size(LayoutAxis.FIREWALL_WINDOW_X, LayoutAxis.FIREWALL_WINDOW_Y);
            BackgroundImage = Resources.firewall_bg;
            Focus();

            btnClose = new CommonButton();
            // X is the window width minus 25; with the 19-pixel button width that leaves a 6-pixel
            // right margin, matching the 6-pixel top offset.
            btnClose.Location = new Point(LayoutAxis.FIREWALL_WINDOW_X - 25, 6);
            btnClose.Size = new Size(19, 16);
            btnClose.setImage(Resources.close_nor, Resources.close_over, Resources.close_sel, Resources.close_sel);
            btnClose.BtnHandler += new CommonButton.BtnEventHandler(closeDialog);
            Controls.Add(btnClose);

            labelDetail1 = new Label();
            labelDetail1.Location = new Point(40, 150);
            // Both labels are inset 40 pixels from each side (width minus 80), so their centered
            // text stays centered on the window.
            labelDetail1.Size = new Size(LayoutAxis.FIREWALL_WINDOW_X - 80, 60);
            // The size is in pixels scaled by DPI_WEIGHT, so a weight of 1.5 turns 18 into 27
            // pixels, while the 60-pixel label height stays fixed.
            labelDetail1.Font = new Font("맑은 고딕", (float)(18 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            labelDetail1.ForeColor = Color.FromArgb(0x33, 0x33, 0x33);
            labelDetail1.BackColor = Color.Transparent;
            labelDetail1.TextAlign = ContentAlignment.MiddleCenter;
            labelDetail1.Text = Resources.label_firewall_detail_1;
            Controls.Add(labelDetail1);

            labelDetail2 = new Label();
            labelDetail2.Location = new Point(40, 220);
            labelDetail2.Size = new Size(LayoutAxis.FIREWALL_WINDOW_X - 80, 60);
            labelDetail2.Font = new Font("맑은 고딕", (float)(14 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            labelDetail2.ForeColor = Color.FromArgb(0x66, 0x66, 0x66);
            labelDetail2.BackColor = Color.Transparent;
            labelDetail2.TextAlign = ContentAlignment.MiddleCenter;
            labelDetail2.Text = Resources.label_firewall_detail_2;
            Controls.Add(labelDetail2);

            btnNext = new SolrivioLabel();
            // 110 / 2 is the integer 55, so the left edge is half the window width minus 55, which
            // centers the 110-pixel button; the top is 64 pixels above the bottom, leaving 30
            // pixels under the 34-pixel height.
            btnNext.Location = new Point(LayoutAxis.FIREWALL_WINDOW_X / 2 - 110 / 2, LayoutAxis.FIREWALL_WINDOW_Y - 64);
            btnNext.Size = new Size(110, 34);
            btnNext.setImage(Resources.set_nor_btn, Resources.set_over_btn, Resources.set_sel_btn, Resources.set_sel_btn);
            btnNext.Text = Resources.label_next;
            btnNext.Font = new Font("맑은 고딕", (float)(16 * Const.DPI_WEIGHT), FontStyle.Regular, GraphicsUnit.Pixel);
            btnNext.TextAlign = ContentAlignment.MiddleCenter;
            btnNext.ForeColor = Color.White;
            btnNext.EventHandler += new SolrivioLabel.LabelEventHandler(nextDialog);
            Controls.Add(btnNext);
        }

        private void nextDialog(object sender, CommCtrlArgs args)
        {
            MaskedDialog.NextDialog();
        }

        private void closeDialog(object sender, CommCtrlArgs args)
        {
            MaskedDialog.CloseDialog(DialogResult.Cancel);
        }
    }
}
