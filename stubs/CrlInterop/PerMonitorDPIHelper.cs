// Stand-in for the interop library's PerMonitorDPIHelper: per-monitor DPI through user32/shcore.
using System;
using System.Runtime.InteropServices;
using Cyrofen.Utilities.NativeTypes;

namespace CrlInterop
{
    public class PerMonitorDPIHelper
    {
        private const int PROCESS_PER_MONITOR_DPI_AWARE = 2;
        private const int MONITOR_DEFAULTTONEAREST = 2;
        private const uint SWP_NOZORDER = 0x0004, SWP_NOACTIVATE = 0x0010;

        private bool m_bAvailable;

        [DllImport("shcore.dll")]
        private static extern int GetProcessDpiAwareness(IntPtr hprocess, out int value);

        [DllImport("shcore.dll")]
        private static extern int GetDpiForMonitor(IntPtr hmonitor, int dpiType, out uint dpiX, out uint dpiY);

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromWindow(IntPtr hwnd, int flags);

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hwnd, IntPtr hwndInsertAfter, int x, int y, int cx, int cy, uint flags);

        /// <summary>
        /// Finds out whether the system offers per-monitor DPI (Windows 8.1 and later).
        /// </summary>
        public void Init()
        {
            try
            {
                int awareness;
                m_bAvailable = GetProcessDpiAwareness(IntPtr.Zero, out awareness) == 0;
            }
            catch (Exception)
            {
                m_bAvailable = false;
            }
        }

        public bool IsPerMonitorDPIAware()
        {
            int awareness;
            return m_bAvailable && GetProcessDpiAwareness(IntPtr.Zero, out awareness) == 0 && awareness == PROCESS_PER_MONITOR_DPI_AWARE;
        }

        /// <summary>
        /// The effective DPI of the monitor that holds the window.
        /// </summary>
        public uint GetDpiForWindow(IntPtr hwnd)
        {
            uint dpiX, dpiY;
            if (!m_bAvailable || GetDpiForMonitor(MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST), 0, out dpiX, out dpiY) != 0)
                return 96;
            return dpiX;
        }

        /// <summary>
        /// Moves the window to the suggested rectangle that WM_DPICHANGED passes in lParam.
        /// </summary>
        public void SetWinPos(IntPtr hwnd, IntPtr lParam)
        {
            RECT rect = (RECT)Marshal.PtrToStructure(lParam, typeof(RECT));
            SetWindowPos(hwnd, IntPtr.Zero, rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top, SWP_NOZORDER | SWP_NOACTIVATE);
        }
    }
}
