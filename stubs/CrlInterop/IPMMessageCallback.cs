// Stand-in for the interop library's link to the native message centre, which sends commands
// ("opendoc" with an argument) to the program. Nothing native runs here, so no command arrives.
using System;

namespace CrlInterop
{
    public class IPMMessageCallback
    {
        private Func<string, string, string, IntPtr, bool> m_OnCommandInvoked;

        public static void Init()
        {
        }

        public void SetOnCommandInvokeCallback(Func<string, string, string, IntPtr, bool> onCommandInvoked)
        {
            m_OnCommandInvoked = onCommandInvoked;
        }
    }
}
