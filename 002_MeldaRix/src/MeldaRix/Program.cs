/*
 * Starts the main form, but only in the first running instance: the named mutex makes a second
 * start return at once. An exception escaping the form is shown in a message box.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace MeldaRix
{
    static class Program
    {
        private static Mutex mutex = new Mutex(true, "{8AA6F0AC4-B9A1-45fd-A8CF-88F04E6BDE8F}");

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
       [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            
            // A zero timeout makes this a test rather than a wait.
            if (mutex.WaitOne(TimeSpan.Zero, true))
            {
                try
                {
                    Application.Run(new FormMain());                
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, "Program Terminated Unexpectedly", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return;
        }

    }
}
