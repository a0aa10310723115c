using System;
using System.Windows;
using System.Windows.Interop;
using Cyrofen.Utilities;

namespace Connect
{
    /// <summary>
    /// The standalone program's start: sets up logging and the UI dispatcher, checks the licence
    /// and, behind it, opens the main window.
    /// </summary>
    public partial class App : Application
    {
        private ApplicationFrame m_applicationFrame;
        private MessageCallback m_messageCallback;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            Logger.InitializeLogging("Connect");
            AppBoxInfo.GetInstance().SetAppName("Connect");
            Dispatchers.SetUIThreadDispatcher(Dispatcher);
            ZuneXPThemePatch.FixTheme();

            if (!IPMAppComponent.GetInstance().InitializeIPM())
            {
                // Without a licence only the error page shows, and the program ends once it closes.
                ShutdownMode = ShutdownMode.OnExplicitShutdown;
                LandingPageModalDialog errorDialog = new LandingPageModalDialog(eLandingPage.eError);
                errorDialog.ShowDialog();
                errorDialog.Dispose();
                Shutdown();
                return;
            }

            // The preferences are loaded before any control, since the controls' defaults read them.
            MultiThreadedInitializer.Start();
            AppPrefs.GetInstance();

            m_messageCallback = new MessageCallback();
            m_messageCallback.Init();

            m_applicationFrame = new ApplicationFrame();
            Window mainWindow = new Window();
            mainWindow.Title = Connect.Properties.Resources.AppName;
            mainWindow.Width = 1000;
            mainWindow.Height = 700;
            mainWindow.Content = m_applicationFrame;
            mainWindow.SourceInitialized += OnMainWindowSourceInitialized;
            mainWindow.Closed += OnMainWindowClosed;
            MainWindow = mainWindow;
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            mainWindow.Show();

            AppPrefs.GetInstance().ApplicationFrame = m_applicationFrame;
        }

        private void OnMainWindowSourceInitialized(object sender, EventArgs e)
        {
            HwndSource source = (HwndSource)PresentationSource.FromVisual((Window)sender);
            source.AddHook(WndProc);
        }

        private void OnMainWindowClosed(object sender, EventArgs e)
        {
            m_applicationFrame.Dispose();
            AppPrefs.GetInstance().Save();
        }

        /// <summary>
        /// Hands the broadcaster's registered message to it and every other message to the global
        /// message handler.
        /// </summary>
        private static IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            GlobalEventBroadcaster broadcaster = GlobalEventBroadcaster.GetInstance();
            if ((uint)msg == broadcaster.GetWindowMessageId())
            {
                broadcaster.DispatchEvent(wParam, (GlobalEvents.Id)(int)lParam);
                handled = true;
                return IntPtr.Zero;
            }
            return GlobalMessageHandler.WndProc(hwnd, msg, wParam, lParam, ref handled);
        }
    }
}
