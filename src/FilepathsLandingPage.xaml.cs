/*
 * Lets the folders page download or configure the local desktop search provider through two button
 * handlers.
 */
using System.Windows;
using System.Windows.Controls;
using Cyrofen.Utilities;
using Providers;

namespace Connect {
    public partial class FoldersLandingPage : UserControl {
        /// <summary>
        /// The default comes from the shared search providers instance at type initialization, so
        /// every page sees the same provider unless the property is set.
        /// </summary>
        public static readonly DependencyProperty DesktopSearchProperty =
            DependencyProperty.Register("DesktopSearch", typeof (IWindowsDesktopSearch),
                                        typeof (FoldersLandingPage),
                                        new PropertyMetadata(SearchProviders.Instance.LocalSearchProvider));

        public FoldersLandingPage() {
            InitializeComponent();
        }

        public IWindowsDesktopSearch DesktopSearch {
            get { return (IWindowsDesktopSearch) GetValue(DesktopSearchProperty); }
        }

        private void OnDownload(object sender, RoutedEventArgs e) {
            // Passes the application's language directory to the download.
            DesktopSearch.Download(AppBoxInfo.GetInstance().AppLangDir);
        }

        private void OnConfigure(object sender, RoutedEventArgs e) {
            DesktopSearch.Configure();
        }
    }
}
