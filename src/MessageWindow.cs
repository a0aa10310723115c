using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

using CrlInterop;
using Cyrofen.Utilities;

namespace Connect
{
    /// <summary>
    /// <para>Create a hidden window off screen to handle CMX's dll messages. 
    /// Manages a ref counter for incrementing and decementing to prevent overhead of hidden window when not in use.</para>
    /// 
    /// <para>Attaching to these dll messages will allow the UI components CMX shows not break when the system theme
    /// changes. Another use would be for UI fonts not being reloaded in libpack when the system fonts are changed.</para>
    /// </summary>
    public class MessageWindow : System.Windows.Window
    {
        #region Static members
        private static MessageWindow s_MessageWindow = null;
        private static int nInitialized;
        #endregion

        #region Static initializer
        static MessageWindow()
        {
            // Prevent Visual Studio from complaining
            s_MessageWindow = null;
            nInitialized = 0;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Reference counted: only the first call creates the window, and each call must be paired
        /// with one Shutdown.
        /// </summary>
        public static void Startup()
        {
            if (nInitialized == 0)
            {
                s_MessageWindow = new MessageWindow();
                s_MessageWindow.Height = 1;
                s_MessageWindow.Width = 1;
                // Placed far off screen at 1x1. Show then Hide creates the native handle that
                // receives messages, while WndProc blocks any later request to show it.
                s_MessageWindow.Top = -20000;
                s_MessageWindow.Left = -20000;
                s_MessageWindow.Show();
                s_MessageWindow.Hide();
            }
            nInitialized++;
        }

        public static void Shutdown()
        {
            // Decrements first, so extra Shutdown calls drive the counter negative without
            // touching the window. A later Startup then only increments and does not recreate it.
            if ((--nInitialized) >= 0)
            {
                if (nInitialized == 0)
                {
                    s_MessageWindow.Close();
                    s_MessageWindow = null;
                }
            }
        }
        #endregion

        #region Window overrides
        /// <summary>
        /// Override to attach hook for filtering messages to.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // We need to handle the WM_WINDOWPOSCHANGING msg to prevent this window form being shown
            // This is the hook that will handle such messages.
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            // The hook is attached once the HWND exists; before OnSourceInitialized there is no
            // HwndSource.
            source.AddHook(WndProc);
        }

        /// <summary>
        /// Hook for managing messages regardless of where they came from. 
        /// Forwards CMX DLL messages to the GlobalMessageHandler.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, Int32 msg, IntPtr wParam, System.IntPtr lParam, ref Boolean handled)
        {
            // Prevent window from being shown
            if (msg == (int)NativeTypes.WM_MESSAGE.WM_WINDOWPOSCHANGING)
            {
                NativeTypes.WINDOWPOS wndpos = (NativeTypes.WINDOWPOS)Marshal.PtrToStructure(lParam, typeof(NativeTypes.WINDOWPOS));
                // Only the show flag is removed and written back to the message, so other position
                // changes still go through.
                if ((wndpos.flags & NativeTypes.SWP_Flags.SWP_SHOWWINDOW) != 0)
                {
                    wndpos.flags &= ~NativeTypes.SWP_Flags.SWP_SHOWWINDOW;
                    Marshal.StructureToPtr(wndpos, lParam, true);
                    handled = true;
                }
            }

            // Every message is passed on, so font and theme messages reach GlobalMessageHandler
            // through this window.
            return GlobalMessageHandler.WndProc(hwnd, msg, wParam, lParam, ref handled);
        }
        #endregion
    }
}
