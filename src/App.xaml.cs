/*
 * Keeps a single instance running by using a named system mutex. The owning process starts
 * normally; any later process broadcasts WM_SHOWME to top-level windows and shuts itself down.
 */
using System;
using System.Threading;
using System.Windows;

namespace ObroVia
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private static Mutex mutex = new Mutex(true, "{PrivafenGuard}");

        [STAThread]
        protected override void OnStartup(StartupEventArgs e)
        {
            // With a zero timeout this returns at once, and is true only when this process holds
            // the mutex.
            if (mutex.WaitOne(TimeSpan.Zero, true))
            {
                base.OnStartup(e);
                mutex.ReleaseMutex();
            }
            else
            {
                NativeMethods.PostMessage(
                    (IntPtr)NativeMethods.HWND_BROADCAST,
                    NativeMethods.WM_SHOWME,
                    IntPtr.Zero,
                    IntPtr.Zero);
                Current.Shutdown();
            }
        }
    }
}
