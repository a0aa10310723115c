// Stand-in for the interop library's NativeTypes: the Win32 window-position message and structure.
using System;
using System.Runtime.InteropServices;

namespace CrlInterop
{
    /// <summary>
    /// Declares the Win32 window-position message, show flag and WINDOWPOS layout for marshalling.
    /// </summary>
    public static class NativeTypes
    {
        public enum WM_MESSAGE
        {
            WM_WINDOWPOSCHANGING = 0x0046
        }

        [Flags]
        public enum SWP_Flags : uint
        {
            SWP_SHOWWINDOW = 0x0040
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct WINDOWPOS
        {
            public IntPtr hwnd;
            public IntPtr hwndInsertAfter;
            public int x;
            public int y;
            public int cx;
            public int cy;
            public SWP_Flags flags;
        }
    }
}
