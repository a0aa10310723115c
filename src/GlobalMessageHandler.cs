using System;
using System.Linq;
using System.Windows;
using CrlInterop;

namespace Connect
{
    /// <summary>
    /// Handles messages from the attached dll. Registered in MessageWindow in MessageWindow.cs.
    /// </summary>
    public class GlobalMessageHandler
    {
        /// <summary>
        /// These are the message numbers this handler compares against.
        /// </summary>
        private const int WM_SETUP_FONT = 29;
        private const int DLLM_SETUP_THEME = 45057;

        #region Events

        /// <summary>
        /// Raised when WM_SETUP_FONT is recieved.
        /// Occurs when the app fonts are enumerated from the registry, but not the memory
        /// If a font loaded into memory is removed from the registry it is not removed
        /// from memory. Therefore when fonts are installed or if the application is to
        /// display new fonts, we notify all registered applications so they can delete any
        /// old memory fonts and load in the newly installed fonts from the registry in
        /// their own memory space.
        /// </summary>
        public static event EventHandler<EventArgs> FontChanged;
        #endregion

        // Note: If new dll messages should be handled, give dllmessage.h messages an unused windows message number,
        // uncomment linkers in dllmessage.cpp, build dll, build Connect.

        /// <summary>
        /// Hook for handling messages from the dll interop
        /// </summary>
        public static IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            // If the fonts have changed, notify all listeners
            if (msg == WM_SETUP_FONT)
            {
                // handled is set only when a listener exists, so with no subscribers the font
                // message goes on to other hooks.
                if (FontChanged != null)
                {
                    // Listeners get a null sender and must not depend on it.
                    FontChanged(null, new EventArgs());
                    handled = true;
                }
            }
            if (msg == DLLM_SETUP_THEME)
            {
                // Theme messages are always marked handled, even with no listeners.
                WindowMetrics.UpdateColorDictionary(true);
                handled = true;
            }

            return System.IntPtr.Zero;
        }
    }
}
