/*
 * Hosts an in-place sign-in page for a library, then asks whether to sync it with the tray.
 * Setting SourceUri swaps the hosted WebBrowser, whose navigations go to the provider's sign-in
 * controller. The Yes and No handlers take the Library from the sender's Tag, set the tray-sync
 * and activation flags, and raise a browse event for its folders. On load the description text is
 * built, with its links sent to OnRequestNavigate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CrlInterop;
using Cyrofen.Utilities;

namespace Connect {
    public partial class InPlaceSignInWorkflow : UserControl
    {
        public InPlaceSignInWorkflow()
        {
            Resources.MergedDictionaries.Add(Connect.SharedResourceDictionary.SharedDictionary);
            this.InitializeComponent();
        }

        public string SourceUri
        {
            get { return (string)GetValue(SourceUriProperty); }
            set { SetValue(SourceUriProperty, value); }
        }

        /// <summary>
        /// The default is null, so no browser exists until a value is assigned; the callback runs
        /// only when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty SourceUriProperty =
            DependencyProperty.Register("SourceUri", typeof(string), typeof(InPlaceSignInWorkflow), new PropertyMetadata(null, new PropertyChangedCallback(OnSourceUriChanged)));


        /// <summary>
        /// A non-empty value must be an absolute URI, because new Uri throws otherwise. Each change
        /// disposes the current browser; a non-empty value then builds a fresh WebBrowser, and null
        /// or empty clears the holder.
        /// </summary>
        private static void OnSourceUriChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            InPlaceSignInWorkflow theControl = (InPlaceSignInWorkflow)obj;

            System.Windows.Controls.WebBrowser oldSource = theControl.browserHolder.Content as System.Windows.Controls.WebBrowser;
            if (oldSource != null)
            {
                // Detaching the handler removes the old browser's reference to this control before
                // the browser is disposed.
                oldSource.Navigated -= new System.Windows.Navigation.NavigatedEventHandler(theControl.Navigated);
                oldSource.Dispose();
            }

            if (theControl.SourceUri != null && theControl.SourceUri != "")
            {
                System.Windows.Controls.WebBrowser theSource = new System.Windows.Controls.WebBrowser();
                // trap the Navigated event
                theSource.Navigated += new System.Windows.Navigation.NavigatedEventHandler(theControl.Navigated);

                theSource.Source = new Uri(theControl.SourceUri);
                theControl.browserHolder.Content = theSource;
            }
            else
            {
                theControl.browserHolder.Content = null;
            }
        }

        private void Navigated(Object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            FrameworkElement fElem = sender as FrameworkElement;
            // The library comes from the browser's DataContext rather than a Tag; without a
            // library or a sign-in controller the navigation is ignored.
            Library lib = fElem.DataContext as Library;
            if (lib != null && lib.Provider.SignInController != null) { 
                lib.Provider.SignInController.Navigated(e);
            }
        }

        private void OnYes(Object sender, RoutedEventArgs e)
        {
            FrameworkElement fElem = sender as FrameworkElement;
            // A null Tag leaves the library untouched, but a Tag that is not a Library makes the
            // cast throw.
            Library lib = (Library)fElem.Tag;  
            if (lib != null)
            {
                lib.IsTraySync = true;
                lib.IsActivated = true;
                // This runs before NotifyLibraryTraySyncChanged, so listeners hear of the change
                // only after the tray root directory has been processed.
                FileUtils.ReplaceShortcutsWithActualFiles(AppPrefs.GetInstance().TrayRootDirectory, true);
                AppPrefsVM.GetInstance().NotifyLibraryTraySyncChanged(lib);
                NavigateToRoot(lib);
            }
        }

        private void OnNo(Object sender, RoutedEventArgs e)
        {
            FrameworkElement fElem = sender as FrameworkElement;
            Library lib = (Library)fElem.Tag;
            if (lib != null)
            {                
                // Declining still activates the library; only tray sync stays off, and nothing is
                // announced here.
                lib.IsTraySync = false;
                lib.IsActivated = true;
                NavigateToRoot(lib);
            }
        }

        private void NavigateToRoot(Library root)
        {
            if (root != null)
            {
                // The browse event is raised from this control and asks for the library's Folders
                // tree.
                this.RaiseEvent(new BrowseEventArgs(this, root, eProviderTree.Folders));
            }
        }

        private void OnRequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            string sUrl = e.Uri.ToString();

            switch (sUrl)
            {
                case "urn:learn-more":

                    // With no current language folder the help link does nothing, and the early
                    // return also leaves e.Handled unset.
                    if (AppBoxInfo.GetInstance().AppCurrentLangFolder == "") return;
                    string sHelpFile = Help.GetHelpTopicPath("IDDH_TRAYSYNC", null);
                    FileUtils.ShowHelp(sHelpFile);
                    break;
                default:
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(sUrl));
                    break;
            }
            e.Handled = true;
        }

        private void OnLoaded(Object sender, RoutedEventArgs e)
        {
            FrameworkElement fElem = sender as FrameworkElement;
            Library lib = (Library)fElem.Tag;  
            if (lib != null)
            {
                string sDescriptionText = string.Format(Connect.Properties.Resources.TraySyncDescription, lib.Provider.Title);
                // The formatted description goes to HyperLinkUtils together with OnRequestNavigate
                // to fill textBlock2, so clicks on its links reach the switch above.
                HyperLinkUtils.FixupHtmlLinksForTextBlock(this.textBlock2, sDescriptionText, OnRequestNavigate);
                textBlock3.Text = string.Format(Connect.Properties.Resources.TraySyncCopyFilesWarning, AppPrefs.GetInstance().TrayRootDirectory);
            }
        }
    }
}
