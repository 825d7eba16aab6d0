/*
 * Passes every argument unchanged to the matching MessageBox.Show overload that takes an owner, so
 * the box appears in front of that window, and it returns the DialogResult as the library gives
 * it.
 */
using System.Windows.Forms;

namespace ZallaRia.popup
{
    /// <summary>
    /// Message box shown over its owner window.
    /// </summary>
    public static class MessageBoxEx
    {
        public static DialogResult Show(IWin32Window owner, string text, string caption)
        {
            return MessageBox.Show(owner, text, caption);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
        }
    }
}
