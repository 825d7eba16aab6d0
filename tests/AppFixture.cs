using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using ZallaRia.common;
using ZallaRia.popup;

namespace ZallaRia.Tests
{
    /// <summary>
    /// The program's main window as Program.Main runs it, on its own UI thread, with a share
    /// folder of the test's own. It is left running (closing it would kill the process by name).
    /// </summary>
    internal sealed class App
    {
        public Form1 Form;
        public readonly string Share;

        /// <summary>Starts the program; pastDays moves the trial's first start back that far.</summary>
        public App(int pastDays)
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Microsoft\Agent", false);
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Privinix\Var", false);
            Share = Fixtures.NewShare("app");
            // The first start (firewall and welcome pages) already happened.
            new DateCertification().checkValidDate();
            using (RegistryKey agent = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Agent", true))
            {
                agent.SetValue("Stk", (Utils.CurrentTimeMillis() - pastDays * 86400000L).ToString());
            }
            ManualResetEvent shown = new ManualResetEvent(false);
            Thread ui = new Thread(() =>
            {
                Form = new Form1();
                Form.Shown += (s, e) => shown.Set();
                Application.Run(Form);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            shown.WaitOne(30000);
        }

        public T Get<T>(string field)
        {
            return (T)typeof(Form1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        /// <summary>Runs a private handler of the window on its UI thread, as its event would.</summary>
        public void Post(string method, params object[] args)
        {
            MethodInfo m = typeof(Form1).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            Form.BeginInvoke((MethodInvoker)(() => m.Invoke(Form, args)));
        }

        public void Ui(Action action)
        {
            Form.Invoke(action);
        }

        public static bool WaitUntil(Func<bool> condition, int seconds = 20)
        {
            for (int i = 0; i < seconds * 10; i++)
            {
                if (condition()) return true;
                Thread.Sleep(100);
            }
            return false;
        }

        /// <summary>
        /// Runs a handler that opens a dialog (MaskedDialog's confirmation or its main container),
        /// then answers that dialog as its OK or Cancel does, or with None presses Escape on it.
        /// </summary>
        public void Answer(bool warning, DialogResult answer, string method, params object[] args)
        {
            FieldInfo f = typeof(MaskedDialog).GetField(warning ? "warnFrmContainer" : "frmContainer", BindingFlags.NonPublic | BindingFlags.Static);
            object before = f.GetValue(null);
            Post(method, args);
            WaitUntil(() => f.GetValue(null) != before && ((Form)f.GetValue(null)).Visible);
            MethodInfo key = typeof(MaskedDialog).GetMethod("maskDialowKeyEventHandler", BindingFlags.NonPublic | BindingFlags.Static);
            if (answer == DialogResult.None)
                Ui(() => key.Invoke(null, new object[] { f.GetValue(null), new KeyPressEventArgs((char)Keys.Escape) }));
            else
                Ui(() => { if (warning) MaskedDialog.CloseWarningDialog(answer); else MaskedDialog.CloseDialog(answer); });
        }
    }
}
