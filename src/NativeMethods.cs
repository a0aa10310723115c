using System;
using System.Runtime.InteropServices;

namespace Connect
{
    /// <summary>
    /// Shell functions the program calls.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Path of a known folder; the caller frees the returned string with Marshal.FreeCoTaskMem.
        /// </summary>
        [DllImport("shell32.dll")]
        internal static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr pszPath);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool GetWindowRect(IntPtr hWnd, out Cyrofen.Utilities.NativeTypes.RECT lpRect);
    }
}
