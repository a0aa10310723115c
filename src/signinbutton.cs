using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Connect
{
    public partial class SignInButton : SignInBase, IDisposable
    {
        public SignInButton() 
        { InitializeComponent(); }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        public void Dispose() 
        {
            base.OnDispose();
            this.Content = null;
        }

        /// <summary>
        /// SignInButton's OnClick event
        /// If the user isn't signed in, invokes the server sign in UI
        /// </summary>
        /// <param name="sender">Object that initiated the message.</param>
        /// <param name="e">Event arguments</param>
        private void OnClick(object sender, RoutedEventArgs e)
        {
            // The window handle of the hosting HwndSource is passed to SignIn; the cast yields
            // null if the button is not yet in a presentation source.
            HwndSource hwndSource = (HwndSource)HwndSource.FromVisual(this);

            // Sign-in is only started when not already signed in, so a click while signed in does
            // nothing.
            if (!BaseServices.Subscription.IsSignedIn)
            {
                BaseServices.Subscription.SignIn(hwndSource.Handle);
            }
        }
    }
}
