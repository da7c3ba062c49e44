using System;
using System.Runtime.InteropServices;

namespace ObroVia
{
    /// <summary>
    /// The user32 calls that let a second copy of the app bring the running one to the front.
    /// </summary>
    internal class NativeMethods
    {
        public const int HWND_BROADCAST = 0xffff;

        // Registered by name, so every copy of the app gets the same message id.
        public static readonly int WM_SHOWME = RegisterWindowMessage("WM_SHOWME");

        [DllImport("user32")]
        public static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

        [DllImport("user32")]
        public static extern int RegisterWindowMessage(string message);
    }
}
