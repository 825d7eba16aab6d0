/*
 * Shows a UserControl as a modal popup over a 60%-opaque black mask that covers the parent form's
 * client area and follows it when the parent moves or resizes. All state is static: the dialog
 * type, the control, the containers and the result. This lets the static Close methods, called
 * from inside the popups, find the container to close. Each Show method creates a mask and shows
 * it owned by the parent. It then blocks in ShowDialog of a borderless container sized to the
 * control, and returns the stored result once a Close method shuts that container. Key handlers
 * send Escape, Enter and arrow keys to the control according to the dialog type.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZallaRia.bean;

namespace ZallaRia.popup
{
	public partial class MaskedDialog : Form
	{
		/// <summary>
		/// Parent of the most recently built mask, which NextDialog, PreViewDialog and Finish
		/// reuse.
		/// </summary>
		private static Form mParent;
        private static Form frmContainer;
        private static Form remoteFormContainer;
		/// <summary>
		/// Control of the most recently built mask; the key handlers cast it by dialogType.
		/// </summary>
		private static UserControl ucDialog;
        /// <summary>
        /// Mask used by ShowDialog; any previous one is closed before a new one replaces it.
        /// </summary>
        private static MaskedDialog mask = null;
        private static MaskedDialog remoteMask = null;
		private static MaskedDialog warnMask;
		private static MaskedDialog copyMask;
		private static Form warnFrmContainer;
        private static Form copyFrmContainer;

		//공통팝업 type
        private static int dialogType = 1;

		private static UserControl warnUcDialog;
        // 공통팝업 return result
        private static DialogResult result = DialogResult.Cancel;
        private int type;

        /// <summary>
        /// Returned by ShowCopyDialog. Only CloseCopyDialog replaces it, so a copy popup closed any
        /// other way returns the bean held before.
        /// </summary>
        private static CopyTypeBean mCopyType = new CopyTypeBean();

        /// <summary>
        /// Each new mask overwrites the static mParent and ucDialog. Size and location copy the
        /// parent's client area and the screen point of its client origin. Unsubscribing on
        /// FormClosed works because delegates to the same method on the same instance compare
        /// equal.
        /// </summary>
        private MaskedDialog(Form parent, UserControl dialog)
        {
            mParent = parent;
            ucDialog = dialog;
            this.FormBorderStyle = FormBorderStyle.None;
            this.BackColor = Color.Black;
            this.Opacity = 0.6;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Size = parent.ClientSize;
            this.Location = parent.PointToScreen(Point.Empty);
            this.Focus();

            parent.Move += new EventHandler(AdjustPosition);
            parent.SizeChanged += new EventHandler(AdjustPosition);
            this.FormClosed += delegate {
                parent.Move -= new EventHandler(AdjustPosition);
                parent.SizeChanged -= new EventHandler(AdjustPosition);
            };
        }

        public void setType(int type) {
            this.type = type;
        }

        public int getType() {
            return this.type;
        }

        /// <summary>
        /// The sender is the parent form; the client origin and size are copied again so the mask
        /// stays over the client area.
        /// </summary>
        private void AdjustPosition(object sender, EventArgs e)
        {
            Form frmParent = sender as Form;
            this.Location = frmParent.PointToScreen(Point.Empty);
            this.ClientSize = frmParent.ClientSize;
        }

        /*
		1 : 환경설정창
		2 : 네트워크설정창
		3 : ip 접근창
		4 : 약관 다이얼로그
		5 : 인사말 다이얼로그 정보에 대한 설명( 서비스 동의 요청 후 다이얼로그)
		6 : 무선 네트워크가 인접해 있지 않습니다.
		7 : 네트워크 선택창
		8 : 방화벽 설정이 되있지 않습니다.
		9 : 개발자 정보
		10 : my photo 지우시겠습니까
		11 : my photo 선택한 사진 지우시겠습니까?
		12 : 이용약관 다이얼 로그
		13 : copy나 cut 다이얼로그
		14 : destop window x-type
		15 : destop window a-type
		16 : service error
		*/
        public static DialogResult ShowWarningDialog(Form parent, UserControl dialog, int type)
        {
			// Unlike ShowDialog, this does not reset result, so it returns whatever
			// CloseWarningDialog, or any earlier close, last stored.
			dialogType = type;

			warnMask = new MaskedDialog(parent,dialog);
            warnFrmContainer = new Form();
            warnFrmContainer.ShowInTaskbar = false;
            warnFrmContainer.FormBorderStyle = FormBorderStyle.None;
            warnFrmContainer.StartPosition = FormStartPosition.CenterParent;
            warnFrmContainer.Height = dialog.Height;
            warnFrmContainer.Width = dialog.Width;
            warnFrmContainer.Controls.Add(dialog);
            warnFrmContainer.Select();

            warnMask.MdiParent = parent.MdiParent;
            warnMask.Show(parent);
            warnMask.Focus();

			warnFrmContainer.KeyPreview = true;
			warnFrmContainer.KeyPress += new KeyPressEventHandler(maskDialowKeyEventHandler);
			warnFrmContainer.KeyUp += new KeyEventHandler(maskDialowKeyUpEventHandler);

            // Blocks until the container closes. With the mask as owner and CenterParent, the
            // popup is centred over the mask and therefore over the parent's client area.
            warnFrmContainer.ShowDialog(warnMask);
            warnFrmContainer.Close();
            // Closing the mask after the modal call returns removes the dimming.
            warnMask.Close();
            return result;
        }

		public static CopyTypeBean ShowCopyDialog(Form parent, UserControl dialog, int type)
		{
			dialogType = type;

			copyMask = new MaskedDialog(parent,dialog);
			copyFrmContainer = new Form();
			copyFrmContainer.ShowInTaskbar = false;
			copyFrmContainer.FormBorderStyle = FormBorderStyle.None;
			copyFrmContainer.StartPosition = FormStartPosition.CenterParent;
			copyFrmContainer.Height = dialog.Height;
			copyFrmContainer.Width = dialog.Width;
			copyFrmContainer.Controls.Add(dialog);
			copyFrmContainer.Select();
			
			copyMask.MdiParent = parent.MdiParent;
			copyMask.Show(parent);
			copyMask.Focus();

			copyFrmContainer.KeyPreview = true;
			copyFrmContainer.KeyPress += new KeyPressEventHandler(maskDialowKeyEventHandler);
			copyFrmContainer.KeyUp += new KeyEventHandler(maskDialowKeyUpEventHandler);


			// Blocks until CloseCopyDialog, or Escape through the key handler, closes the
			// container.
			copyFrmContainer.ShowDialog(copyMask);
			copyFrmContainer.Close();
			copyMask.Close();
			return mCopyType;
		}

        public static DialogResult ShowDialog(Form parent, UserControl dialog, int type)
        {
            // Reset first, so a popup closed without a result reports Cancel.
            result = DialogResult.Cancel;
            // Type 3 uses remoteFormContainer, which updateSize can resize and move. After its
            // modal call the mask is not closed here; the CloseDialog overloads close it.
            if (3 != type)
            {
				if(mask != null){
					mask.Close();
				}
                mask = new MaskedDialog(parent, dialog);
                mask.setType(type);
				dialogType = type;

                frmContainer = new Form();
                frmContainer.ShowInTaskbar = false;
                frmContainer.FormBorderStyle = FormBorderStyle.None;
                frmContainer.StartPosition = FormStartPosition.CenterParent;

                frmContainer.Height = dialog.Height;
                frmContainer.Width = dialog.Width;

				frmContainer.Controls.Add(dialog);
				frmContainer.Select();
                mask.MdiParent = parent.MdiParent;
                mask.Show(parent);
                mask.Focus();
				
				frmContainer.KeyPreview = true;
				frmContainer.KeyPress += new KeyPressEventHandler(maskDialowKeyEventHandler);
				frmContainer.KeyUp += new KeyEventHandler(maskDialowKeyUpEventHandler);

                // The owner is the mask, so the container sits above the dimming.
                frmContainer.ShowDialog(mask);
                frmContainer.Close();
                mask.Close();
            }
            else
            {
				if(mask != null){
					mask.Close();
				}
                mask = new MaskedDialog(parent, dialog);
                mask.setType(type);
				dialogType = type;

                remoteFormContainer = new Form();
                remoteFormContainer.ShowInTaskbar = false;
                remoteFormContainer.FormBorderStyle = FormBorderStyle.None;
                remoteFormContainer.StartPosition = FormStartPosition.CenterParent;

                remoteFormContainer.Height = dialog.Height;
                remoteFormContainer.Width = dialog.Width;

                remoteFormContainer.Controls.Add(dialog);
                remoteFormContainer.Select();
                mask.MdiParent = parent.MdiParent;
                mask.Show(parent);
                mask.Focus();

				remoteFormContainer.KeyPreview = true;
				remoteFormContainer.KeyPress += new KeyPressEventHandler(maskDialowKeyEventHandler);
				remoteFormContainer.KeyUp += new KeyEventHandler(maskDialowKeyUpEventHandler);

				remoteFormContainer.ShowDialog(mask);
            }
            return result;
        }

        /// <summary>
        /// Needs remoteFormContainer from an earlier type-3 ShowDialog. It centres the container on
        /// the parent's outer bounds: Left 100, Width 800 and a dialog 300 wide give X = 100 + 400
        /// - 150 = 350.
        /// </summary>
        public static void updateSize(Form parent, UserControl dialog)
        {
            remoteFormContainer.Height = dialog.Height;
            remoteFormContainer.Width = dialog.Width;
            remoteFormContainer.Location = new Point(parent.Left + parent.Width / 2 - dialog.Width / 2, parent.Top + parent.Height / 2 - dialog.Height / 2);
        }

        /// <summary>
        /// Leaves result untouched, so the waiting ShowDialog returns the Cancel it stored when it
        /// opened, unless a result was set since. The mask is closed here only when a remote
        /// container exists.
        /// </summary>
        public static void CloseDialog()
        {
			if (frmContainer != null) {
                frmContainer.Close();
			}
			 if (remoteFormContainer != null) {
                remoteFormContainer.Close();
                mask.Close();
			}
		}

        public static void CloseDialog(DialogResult dr)
        {
            // The result is stored only when frmContainer exists; a call that finds only the
            // remote container leaves result as it was.
            if (frmContainer != null)
            {
                frmContainer.Close();
                frmContainer.Visible = false;
                result = dr;
            }
            if (remoteFormContainer != null)
            {
                remoteFormContainer.Close();
                mask.Close();
            }
        }

		/// <summary>
		/// Stores dr in the shared result, which ShowWarningDialog returns once its modal call
		/// ends.
		/// </summary>
		public static void CloseWarningDialog(DialogResult dr)
		{
			if (warnFrmContainer != null)
			{
				warnFrmContainer.Close();
				result = dr;
			}
		}

		/// <summary>
		/// Closes the current popup and opens WelcomePopup as type 5 over the same parent.
		/// ShowDialog is modal, so this call does not return until the new popup closes.
		/// </summary>
		public static void NextDialog()
		{
			if(frmContainer != null)
			{
				frmContainer.Close();
                frmContainer.Visible = false;
            }
			WelcomePopup dialog = new WelcomePopup(mParent);
			ShowDialog(mParent, dialog,5);
		}

		/// <summary>
		/// Same pattern as NextDialog, opening FireWallPopup as type 8.
		/// </summary>
		public static void PreViewDialog()
		{
			if(frmContainer != null) {
				frmContainer.Close();
                frmContainer.Visible = false;
            }

			FireWallPopup dialog = new FireWallPopup(mParent);
			ShowDialog(mParent,dialog,8);
		}

		/// <summary>
		/// Closes the current popup and then the parent form itself.
		/// </summary>
		public static void Finish()
		{
			if(frmContainer != null)
				frmContainer.Close();

			if(mParent != null)
				mParent.Close();
		}

		/// <summary>
		/// The bean is kept only when a copy container exists, and ShowCopyDialog returns it after
		/// its modal call.
		/// </summary>
		public static void CloseCopyDialog(CopyTypeBean bean)
		{
			if (copyFrmContainer != null)
			{
				copyFrmContainer.Close();
				mCopyType = bean;
			}
		}
		

        /// <summary>
        /// For types 10 and 11, Escape goes through BtnPopup so that it reports Cancel; another
        /// warning or copy popup is closed as its Cancel does; every other type closes without
        /// setting a result. Enter acts only on types 1, 2, 10 and 11. Those types require
        /// ucDialog to be the matching control class, or the casts throw.
        /// </summary>
        private static void maskDialowKeyEventHandler(object sender, KeyPressEventArgs e)
		{
			//Keyboard key로 처리하는 공통팝업. esc, enter ...
			if(e.KeyChar == Convert.ToChar(Keys.Escape))
			{
				if (dialogType == 10 || dialogType == 11)
				{
					BtnPopup uc = (BtnPopup)ucDialog;
					uc.closeDialog(DialogResult.Cancel);
				}
				else if (sender == warnFrmContainer)
					CloseWarningDialog(DialogResult.Cancel);
				else if (sender == copyFrmContainer)
					CloseCopyDialog(new CopyTypeBean());
				else
					CloseDialog();
			}
			//Enter키의 경우 환경설정창, 네트워크 설정창, localfile 선택삭제 창에서 발생하여야 하므로 type구분 조건추가
			else if(e.KeyChar == Convert.ToChar(Keys.Enter))
			{
				if(dialogType == 1)
				{
					SettingPopup uc = (SettingPopup) ucDialog;
					uc.savePreference();
				}
				else if(dialogType == 2)
				{
					NetworkListPopup uc = (NetworkListPopup) ucDialog;
					uc.savePreference();
				}
				else if(dialogType == 10 || dialogType == 11)
				{
					BtnPopup uc = (BtnPopup)ucDialog;
					uc.closeDialog(DialogResult.OK);
				}
			}
		}
		//KeyUp Action 적용되는 창- 네트워크 설정창
		private static void maskDialowKeyUpEventHandler(object sender, KeyEventArgs e)
		{
			// Up and Down act only for type 2, moving the selection in NetworkListPopup; the
			// selection wraps at both ends.
			if(e.KeyCode == Keys.Up)
			{
				if(dialogType == 2)
				{
					NetworkListPopup uc = (NetworkListPopup) ucDialog;
					uc.prevItem();
				}
			}else if(e.KeyCode == Keys.Down)
			{
				if(dialogType == 2)
				{
					NetworkListPopup uc = (NetworkListPopup) ucDialog;
					uc.nextItem();
				}
			}
		}
	}
}
