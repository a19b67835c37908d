/*
 * Starts the tray application at most once per user session. A named mutex decides whether this
 * process may run. Visual styles are set before any window exists. An exception that escapes the
 * message loop ends in an error box rather than an unhandled crash.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using SBVZ;

namespace SBVZ
{
    static class Program
	{

    /// <summary>
    /// De hoofdingang voor de toepassing.
    /// </summary>
        [STAThread]
        static void Main()
        {
            // The mutex is already owned by this thread if this process created it, so the
            // zero-timeout wait succeeds. In a second launch it is held elsewhere, so the process
            // returns at once without showing anything.
            if (mutex.WaitOne(TimeSpan.Zero, true))
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                try
                {
                    Application.Run(new SBVZ.SBVZApplicationContext());
                }

                catch (Exception e)
                {

                    MessageBox.Show(e.Message,
                        "Program terminated Unexpectedly", 
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Error);
                }
            }
        }
        /// <summary>
        /// This static field is set before Main runs. The constructor requests initial ownership,
        /// and only the first process that creates the named mutex gets it.
        /// </summary>
        static Mutex mutex = new Mutex(true, "{8F6F0AC4-B9A1-45fd-A8CF-72F04E6BDE8F}");
    }




}
