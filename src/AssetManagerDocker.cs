using System.Windows;
using System.Windows.Controls;
using Cyrofen.Utilities;

namespace Connect
{
    /// <summary>
    /// The hosted start: the host program places this in its docker. It holds the same navigation
    /// page and browser view as the standalone window, and hands the import commands' files to
    /// the host's document.
    /// </summary>
    public class AssetManagerDocker : UserControl, System.IDisposable, IDockerViewModel
    {
        /// <summary>
        /// Whether the host's tray is shown; inherited, so the address bar's toggle follows it.
        /// </summary>
        public static readonly DependencyProperty IsTrayActiveProperty =
            DependencyProperty.RegisterAttached("IsTrayActive", typeof(bool), typeof(AssetManagerDocker),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        private NavigationPage m_navigationPage;

        public AssetManagerDocker()
        {
            Logger.InitializeLogging("Connect");
            AppBoxInfo.GetInstance().SetAppName("Connect");
            // Created on the host's UI thread, whose dispatcher becomes the program's UI dispatcher.
            Dispatchers.SetUIThreadDispatcher(System.Windows.Threading.Dispatcher.CurrentDispatcher);
            AppPrefs.GetInstance();

            // The first navigation in a docker opens the provider panel whatever the saved state.
            FirstNavigation = true;
            m_navigationPage = new NavigationPage();
            Content = m_navigationPage;

            // Without a WPF Application the global messages reach the program through the message window.
            if (Application.Current == null)
                MessageWindow.Startup();
        }

        public bool IsTrayActive
        {
            get { return (bool)GetValue(IsTrayActiveProperty); }
            set { SetValue(IsTrayActiveProperty, value); }
        }

        /// <summary>
        /// True until the browser view has been shown once in this docker.
        /// </summary>
        public bool FirstNavigation { get; set; }

        #region IDockerViewModel

        public bool IsDocumentActive
        {
            get { return PeldavelFrmWkAPI.IsDocumentActive(); }
        }

        public void Import(string strFiles)
        {
            PeldavelFrmWkAPI.ImportFiles(strFiles, false, false);
        }

        public void ImportAtOriginalPosition(string strFiles)
        {
            PeldavelFrmWkAPI.ImportFiles(strFiles, true, false);
        }

        public void ImportAndLink(string strFiles)
        {
            PeldavelFrmWkAPI.ImportFiles(strFiles, false, true);
        }

        #endregion

        public void Dispose()
        {
            if (Application.Current == null)
                MessageWindow.Shutdown();
            m_navigationPage.Dispose();
            AppPrefs.GetInstance().Save();
            Content = null;
        }
    }
}
