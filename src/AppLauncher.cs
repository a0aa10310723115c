using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Connect
{
    /// <summary>
    /// Opens files and folders with the shell: the program registered for them, or their
    /// properties sheet.
    /// </summary>
    public class AppLauncher
    {
        private static readonly AppLauncher s_instance = new AppLauncher();

        public static AppLauncher GetInstance()
        {
            return s_instance;
        }

        /// <summary>
        /// Opens the file or folder as a double-click in the shell would.
        /// </summary>
        public void Open(string path)
        {
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }

        /// <summary>
        /// Shows the shell's properties sheet of the file or folder.
        /// </summary>
        public void ShowProperties(string path)
        {
            SHELLEXECUTEINFO info = new SHELLEXECUTEINFO();
            info.cbSize = Marshal.SizeOf(info);
            info.fMask = SEE_MASK_INVOKEIDLIST;
            info.lpVerb = "properties";
            info.lpFile = path;
            info.nShow = SW_SHOW;
            ShellExecuteEx(ref info);
        }

        #region Native

        private const uint SEE_MASK_INVOKEIDLIST = 0x0000000C;
        private const int SW_SHOW = 5;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHELLEXECUTEINFO
        {
            public int cbSize;
            public uint fMask;
            public IntPtr hwnd;
            public string lpVerb;
            public string lpFile;
            public string lpParameters;
            public string lpDirectory;
            public int nShow;
            public IntPtr hInstApp;
            public IntPtr lpIDList;
            public string lpClass;
            public IntPtr hkeyClass;
            public uint dwHotKey;
            public IntPtr hIcon;
            public IntPtr hProcess;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ShellExecuteEx(ref SHELLEXECUTEINFO lpExecInfo);

        #endregion
    }
}
