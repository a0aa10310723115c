/*
 * A WPF user control that exposes a Source address and hides its inner frame while a navigation is
 * in progress. The frame is shown again once a navigation completes, and failed navigations are
 * marked handled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Cyrofen.Utilities;
using Microsoft.Win32;

namespace Connect
{
    /// <summary>
    /// Interaction logic for BrowserControl.xaml
    /// </summary>
    public partial class BrowserControl : System.Windows.Controls.UserControl
    {
        #region Dependency Properties
        /// <summary>
        /// Source is registered without metadata, so it has no default value and no change
        /// callback.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(Uri), typeof(BrowserControl));
        public Uri Source
        {
            get { return (Uri)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
        #endregion
        public BrowserControl()
        {
            InitializeComponent();
        }
        #region Event Handling

        private void OnNavigating(object sender, NavigatingCancelEventArgs e)
        {
            // Hidden, unlike Collapsed, keeps the frame's layout space, so the control does not
            // change size while the next page loads.
            frame.Visibility = Visibility.Hidden;
        }

        private void OnNavigated(object sender, NavigationEventArgs e)
        {
            frame.Visibility = Visibility.Visible;
        }

        private void OnNavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            // Marking the failure handled stops WPF from raising the navigation exception.
            e.Handled = true;
        }
        #endregion
    }
}
