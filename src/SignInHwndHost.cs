/*
 * Embeds an already existing Win32 window in WPF by returning a preset handle, reparenting that
 * window when WPF supplies a different parent.
 */
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace Connect
{
    public class SignInHwndHost : HwndHost
    {
        [DllImport("user32.dll", EntryPoint = "SetParent", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern System.IntPtr SetParent(System.IntPtr hWndChild, System.IntPtr hWndNewParent);

        /// <summary>
        /// Must be assigned before WPF builds the window, because BuildWindowCore returns it.
        /// </summary>
        public System.IntPtr Win32Handle { get; set; }
        private System.IntPtr ParentHwnd { get; set; }

        public SignInHwndHost(System.IntPtr parentHwnd)
        {
            ParentHwnd = parentHwnd;
        }

        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            if (hwndParent.Handle != ParentHwnd)
            {
                SetParent(this.Win32Handle, hwndParent.Handle);
            }
            return new HandleRef(this, this.Win32Handle);
        }

        /// <summary>
        /// Left empty, so the hosted window is not destroyed here.
        /// </summary>
        protected override void DestroyWindowCore(HandleRef hwnd)
        {
        }
    }
}
