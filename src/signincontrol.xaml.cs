using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace Connect
{
    public partial class SignInControl : SignInBase, IDisposable
    {
        /// <summary>
        /// The shared dictionary is merged before InitializeComponent so the popup content can
        /// resolve its resources while the XAML loads.
        /// </summary>
        public SignInControl() 
        { 
            // Popups break theme resources, manually merge popup dictionary
            Resources.MergedDictionaries.Add(SharedResourceDictionary.SharedDictionary);

            InitializeComponent();
        }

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
        private void SignInButton_Click(object sender, RoutedEventArgs e)
        {
            // The popup's owner input can only receive inputs, once the popup child window is created.  So we make/sure the host is
            // created by query it's handle.  
            HwndSource hwndSource = (HwndSource)HwndSource.FromVisual(SignInPopup);

            if (!BaseServices.Subscription.IsSignedIn) BaseServices.Subscription.SignIn(hwndSource.Handle);
        }

        /// <summary>
        /// SignInPopup's OnKeyDown event.
        /// Closes the popup if a escape is detected.
        /// </summary>
        /// <param name="sender">Object that initiated the event.</param>
        /// <param name="e">Event argument</param>
        private void SignInPopup_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape) SignInPopup.IsOpen = false;
        }

        /// <summary>
        /// Clean up after SignInPopup closes
        /// Disconnect the SignInPopup.Closed event handler
        /// This is needed because MS popup a new child window each time it
        /// open itself.
        /// </summary>
        /// <param name="sender">Object that initiated the message.</param>
        /// <param name="e">Event argument</param>
        private void SignInPopup_Closed(object sender, EventArgs e)
        {
            // Only this handler is removed; the popup stays open until IsOpen is cleared elsewhere
            // or Escape is pressed.
            SignInPopup.Closed -= SignInPopup_Closed;
        }

        /// <summary>
        /// Walks up the logical tree recursively and returns the first ancestor whose type matches
        /// exactly; subclasses do not match. Returns null when the root is reached.
        /// </summary>
        private static DependencyObject GetParent(DependencyObject current, Type type)
        {

            DependencyObject parent = LogicalTreeHelper.GetParent(current);

            if (parent == null)
                return null;

            if (parent.GetType().Equals(type))
                return parent;

            return GetParent(parent, type);
        }
    }
}
