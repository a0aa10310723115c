/*
 * Routes commands arriving through the native IPM message callback to subscription screens. Init
 * builds the callback object, runs its static Init and registers OnCommandInvoked as the handler.
 * The handler acts only on "opendoc" commands, passing the application frame's window handle to
 * the subscription service.
 */
using Cyrofen;
using System;
using System.Windows;
using System.Windows.Interop;

namespace Connect
{
    public class MessageCallback
    {
        private CrlInterop.IPMMessageCallback m_ipmMessageCallback = null;

        //Constructor
        public MessageCallback()
        {
        }

        public void Init()
        {
            // The instance is created before the static Init runs, and the handler is registered
            // last.
            m_ipmMessageCallback = new CrlInterop.IPMMessageCallback();
            CrlInterop.IPMMessageCallback.Init();
            m_ipmMessageCallback.SetOnCommandInvokeCallback(new Func<string, string, string, IntPtr,bool>(OnCommandInvoked));
        }

        public bool OnCommandInvoked(string strCmdName, string strCmdArguments,string strMsgID, IntPtr pMsgWnd)
        {
            // Any "opendoc" command counts as handled and returns true, even with an unknown
            // argument; every other command returns false. The message id and window arguments are
            // not read.
            if(strCmdName == "opendoc")
            {
                switch (strCmdArguments)
                {
                    case "signin":
                        BaseServices.Subscription.SignIn(AppFrameWindowHandle);
                        break;
                    case "signout":
                        BaseServices.Subscription.Signout(AppFrameWindowHandle);
                        break;
                    case "learnmorepg":
                        BaseServices.Subscription.ShowLearnMore(AppFrameWindowHandle);
                        break;
                    case "trialdlg":
                        BaseServices.Subscription.ShowReminderScreen(AppFrameWindowHandle);
                        break;
                }
                return true;
            }
            return false;
        }

        IntPtr AppFrameWindowHandle
        {
            get
            {
                // The frame's presentation source is cast to HwndSource and its handle is read
                // again on each call.
                var source = (HwndSource)PresentationSource.FromVisual(AppPrefs.GetInstance().ApplicationFrame);
                return source.Handle;
            }
		}
    }
}
