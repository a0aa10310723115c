// Stand-in for the Windows API Code Pack's native window-message calls. There is no window system
// here: message names get ids from a table kept in this process, and posted messages reach no window.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace MS.WindowsAPICodePack.Internal
{
    public enum WindowMessage : uint
    {
        Null = 0
    }

    public static class CoreNativeMethods
    {
        private static readonly Dictionary<string, uint> s_Messages = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The id for a message name, the same for every call with that name (0xC000 upward, as Windows numbers them).
        /// </summary>
        public static uint RegisterWindowMessage(string name)
        {
            lock (s_Messages)
            {
                uint id;
                if (!s_Messages.TryGetValue(name, out id))
                {
                    id = 0xC000 + (uint)s_Messages.Count;
                    s_Messages.Add(name, id);
                }
                return id;
            }
        }

        public static uint GetCurrentProcessId()
        {
            return (uint)Process.GetCurrentProcess().Id;
        }

        public static bool PostMessage(IntPtr windowHandle, WindowMessage message, IntPtr wParam, IntPtr lParam)
        {
            return false;
        }
    }
}
