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
    }
}
