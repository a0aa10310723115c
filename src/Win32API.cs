using System;
using System.Runtime.InteropServices;

namespace Connect
{
    /// <summary>
    /// Win32 functions the program calls.
    /// </summary>
    public static class Win32API
    {
        /// <summary>
        /// True when the machine has a connection to the internet; flags receives the kind.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true)]
        public static extern bool InternetGetConnectedState(ref uint flags, int reserved);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr GlobalFree(IntPtr hMem);

        public const int GWL_EXSTYLE = -20;
        public const int WS_EX_TRANSPARENT = 0x20;

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(out POINT point);

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int index);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int index, int newLong);
    }
}
