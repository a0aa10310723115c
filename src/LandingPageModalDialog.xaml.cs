/*
 * A modal window hosts one landing page chosen by an enum value, sets the window title, and
 * forwards the cancel button to the hosted page. The shared resource dictionaries are merged in
 * the constructor and removed again in Dispose, which also disposes a disposable hosted page.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Connect {
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public partial class LandingPageModalDialog : Window, IDisposable {
        public static readonly DependencyProperty DialogTitleProperty =
            DependencyProperty.Register("DialogTitle", typeof (string), typeof (LandingPageModalDialog));

        /// <summary>
        /// The navigation page's arguments property, inherited by the hosted page.
        /// </summary>
        public static readonly DependencyProperty InitialNavigationArgsProperty =
            NavigationPage.InitialNavigationArgsProperty.AddOwner(typeof(LandingPageModalDialog));

        public LandingPageModalDialog(eLandingPage landingPage) {
            // The shared dictionaries are merged before InitializeComponent so that resources
            // referenced by the markup are available when it loads.
            Resources.MergedDictionaries.Add(SharedResourceDictionary.SharedDictionary);
            Resources.MergedDictionaries.Add(SharedResourceDictionary.ColorDictionary);
            InitializeComponent();
            // Values other than the two handled leave the holder empty and the title unset.
            switch (landingPage) {
                case eLandingPage.eLibraries:
                    landingPageHolder.Content = new LibrariesLandingPage();
                    DialogTitle = Connect.Properties.Resources.LibraryDialogTitle;
                    break;
                case eLandingPage.eError:
                    landingPageHolder.Content = new ErrorLandingPage();
                    DialogTitle = Connect.Properties.Resources.AppName;
                    // The error page hides cancel, which leaves only the OK handler, and that
                    // handler closes the window.
                    cancelButton.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        #region IDispose
        #region Standard Code
        public void Dispose() {
            Resources.MergedDictionaries.Remove(SharedResourceDictionary.SharedDictionary);
            Resources.MergedDictionaries.Remove(SharedResourceDictionary.ColorDictionary);
            if (landingPageHolder.Content is IDisposable) {
                ((IDisposable) landingPageHolder.Content).Dispose();
            }
            // Clearing Content detaches the window's visual tree after the hosted page has been
            // disposed.
            Content = null;
        }
        #endregion
        #endregion

        public string DialogTitle {
            get { return (string) GetValue(DialogTitleProperty); }
            set { SetValue(DialogTitleProperty, value); }
        }

        /// <summary>
        /// Reads through NavigationPage's property, which is the same property this class shares
        /// through AddOwner.
        /// </summary>
        public InitialNavigationArguments InitialNavArgs {
            get { return (InitialNavigationArguments) GetValue(NavigationPage.InitialNavigationArgsProperty); }
        }
        
        private void OnOK(object sender, RoutedEventArgs e) {
            Close();
        }
        
        /// <summary>
        /// Cancel does not close the window here; it only notifies a hosted libraries page.
        /// </summary>
        private void OnCancel(object sender, RoutedEventArgs e) {
            if (landingPageHolder.Content is LibrariesLandingPage) {
                ((LibrariesLandingPage) landingPageHolder.Content).OnCancel();
            }
        }
    }
}
