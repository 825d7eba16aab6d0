/*
 * Enforces a single running instance of the WinForms app through a named mutex. The first instance
 * runs Form1, while a later one looks for the existing main window by title and restores and
 * activates it instead. If no such window is found, it ends every other process whose name matches
 * the product name and runs its own Form1.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ZallaRia
{
    static class Program
    {
        #region DLLIMPORT

        [DllImport("user32.dll")]
        public static extern void BringWindowToTop(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern void SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, Int32 wParam, Int32 lParam);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        #endregion

        /// <summary>
        /// 해당 애플리케이션의 주 진입점입니다.
        /// </summary>
        [STAThread]
        static void Main()
        {
            bool onlyOne = true;
            // onlyOne comes back true only when this call created the named mutex, so it tells
            // whether another instance already holds it. The using block keeps the mutex alive
            // until Application.Run returns, which is while this instance's form is open.
            using (new System.Threading.Mutex(true, "ZallaRia", out onlyOne))
            {
                if (onlyOne)
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    Application.Run(new Form1());

                } 
                else
                {
                    IntPtr hWnd;
                    // Finds the running instance by its exact window title "PriroRio", so the main
                    // form's caption has to keep that text.
                    if ((hWnd = FindWindow(null, "PriroRio")) != IntPtr.Zero)
                    {
                        // nCmdShow 1 is SW_SHOWNORMAL, which restores a minimized window before it
                        // is raised to the top and given the foreground.
                        ShowWindow(hWnd, 1);
                        
                        BringWindowToTop(hWnd);
                        SetForegroundWindow(hWnd);

                        Application.Exit();

                    } else {
                                              
                        // Reached when another process holds the mutex but no window titled
                        // "PriroRio" is found. This instance then starts its own form.
                        Process[] ps = Process.GetProcessesByName(Application.ProductName);
                        foreach (Process p in ps) {
                            // Skips this process so that only the other processes with the same
                            // name are ended.
                            if (p.Id == Process.GetCurrentProcess().Id) continue;
                            Console.WriteLine("p.ProcessName =  " + p.ProcessName);
                            p.Kill();
                        }
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);
                        Application.Run(new Form1());

                    }
                }
            }
                        
        }

        
    }
}
