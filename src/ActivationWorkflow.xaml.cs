/*
 * Handles a user's accept or decline of a library shown in this control. Each button's Tag carries
 * the Library, whose flags are set and then saved through the shared preferences view model.
 * Accepting also records a feature-use entry keyed by the provider's FeatureID and raises
 * Activated; declining raises nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Cyrofen.Utilities;

namespace Connect {
    public partial class ActivationWorkflow : UserControl
    {
        public ActivationWorkflow ()
        {
            this.InitializeComponent();
        }

        private void Frame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            // Marking the failure handled stops WPF from taking it further, so a failed frame
            // navigation is swallowed silently.
            e.Handled = true;
        }
        public event EventHandler<EventArgs> Activated;
        private void OnAccepted(object sender, RoutedEventArgs e)
        {
            FrameworkElement fElem = sender as FrameworkElement;
            Library lib = (Library)fElem.Tag;
            lib.IsActivated = true;
            lib.IsSearched = true;

            AppPrefs.GetInstance().TrackFeature("Activated_" + lib.Provider.FeatureID);

            if (Application.Current != null)
            {
                AppPrefsVM.GetInstance().SavePrefs(false);
            }

            if (Activated != null)
            {
                Activated(this, new EventArgs());
            }
        }

        private void OnDeclined(object sender, RoutedEventArgs e)
        {
            FrameworkElement fElem = sender as FrameworkElement;
            Library lib = (Library)fElem.Tag;
            lib.IsActivated = false;

            if (Application.Current != null)
            {
                AppPrefsVM.GetInstance().SavePrefs(false);
            }
        }
    }
}
