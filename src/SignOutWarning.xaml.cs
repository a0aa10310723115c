/*
 * Shows a sign-out confirmation window and reports the user's answer through ProceedWithSignOut.
 * When the window loads, it copies HostApplicationName into the title. It also picks the body text
 * and button labels from string resources according to a feature check. Dispose removes the shared
 * dictionary merged by the constructor and drops the window content.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;


namespace Connect
{
    public partial class SignOutWarning : Window, IDisposable
    {
        /// <summary>
        /// Defaults to an empty string; OnLoaded copies it into Title, so it must be set before
        /// OnLoaded runs.
        /// </summary>
        public static readonly DependencyProperty HostApplicationNameProperty = DependencyProperty.Register("HostApplicationName", typeof(string), typeof(SignOutWarning), new FrameworkPropertyMetadata(""));
        public string HostApplicationName
        {
            get { return (string)GetValue(HostApplicationNameProperty); }
            set { SetValue(HostApplicationNameProperty, value); }
        }


        /// <summary>
        /// Defaults to false, so a window closed by any means other than the Yes button reports no
        /// sign-out.
        /// </summary>
        public static readonly DependencyProperty ProceedWithSignOutProperty = DependencyProperty.Register("ProceedWithSignOut", typeof(bool), typeof(SignOutWarning), new FrameworkPropertyMetadata(false));
        public bool ProceedWithSignOut
        {
            get { return (bool)GetValue(ProceedWithSignOutProperty); }
            set { SetValue(ProceedWithSignOutProperty, value); }
        }


        public SignOutWarning()
        {
            // Merged before InitializeComponent so resource lookups made while the markup loads
            // can find these dictionaries.
            Resources.MergedDictionaries.Add(SharedResourceDictionary.SharedDictionary);
            Resources.MergedDictionaries.Add(SharedResourceDictionary.ColorDictionary);

            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            InitializeComponent();
        }

        public void Dispose()
        {
            Resources.MergedDictionaries.Remove(SharedResourceDictionary.SharedDictionary);
            this.Content = null;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Title = HostApplicationName;

            // Three cases: feature available gives subscriber text with Yes/No, teaser only gives
            // expired text with OK/Cancel, anything else gives non-subscriber text with Yes/No.
            if (BaseServices.FeatureManager.IsFeatureAvailable("261247ad-d923-5488-4e52-23994cbda855"))
            {
                // A non-null Application.Current selects the InConnect wording; without a WPF
                // Application object the plain wording is used.
                if (Application.Current != null)
                {
                    textSignOutWarningBody.Text = Properties.Resources.SignOutWarningPureSubscriberInConnect;
                }
                else
                {
                    textSignOutWarningBody.Text = Properties.Resources.SignOutWarningPureSubscriber;
                }

                buttonYes.Content = Properties.Resources.SignOutWarningYes;
                buttonNo.Content = Properties.Resources.SignOutWarningNo;
            }
            else if (BaseServices.FeatureManager.IsFeatureUnavailableTeaser("261247ad-d923-5488-4e52-23994cbda855"))
            {
                textSignOutWarningBody.Text = Properties.Resources.SignOutWarningExpiredSubscriber;
                buttonYes.Content = Properties.Resources.SignOutWarningOK;
                buttonNo.Content = Properties.Resources.SignOutWarningCancel;
            }
            else
            {
                textSignOutWarningBody.Text = Properties.Resources.SignOutWarningNonPureSubscriber;
                buttonYes.Content = Properties.Resources.SignOutWarningYes;
                buttonNo.Content = Properties.Resources.SignOutWarningNo;
            }
        }

        public void OnNo(object sender, RoutedEventArgs e)
        {
            ProceedWithSignOut = false;
            // DialogResult is true for both answers; only ProceedWithSignOut tells the caller
            // which one was chosen.
            DialogResult = true;
            Close();
        }

        public void OnYes(object sender, RoutedEventArgs e)
        {
            ProceedWithSignOut = true;
            DialogResult = true;
            Close();
        }
    }
}
