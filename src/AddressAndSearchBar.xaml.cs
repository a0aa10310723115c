/*
 * A WPF user control for the address and search bar that keeps dependency properties for
 * navigation arguments, progress, search and tray state, and the parent folder. When the initial
 * navigation arguments change, OnInitialize works out a parent folder for browse pages, and the up
 * button later raises that folder as a BrowseEventArgs. The refresh, cancel and about buttons
 * become either routed navigation events or the control's own Refresh and Cancel events. Dispose
 * removes the shared resource merge, disposes the address and search child controls, detaches the
 * click handlers and drops the content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shell;

namespace Connect
{
    public partial class AddressAndSearchBar : UserControl, IDisposable
    {
        /// <summary>
        /// Reuses NavigationPage's property identifier rather than registering a new one, and
        /// OnInitialize runs each time its value changes on this control.
        /// </summary>
        public static readonly DependencyProperty InitialSearchArgsProperty = NavigationPage.InitialNavigationArgsProperty.AddOwner(typeof(AddressAndSearchBar), new FrameworkPropertyMetadata(OnInitialize));
        public static readonly DependencyProperty NarrowViewModeProperty = DependencyProperty.Register("NarrowViewMode",
                                                                                      typeof(Boolean),
                                                                                      typeof(AddressAndSearchBar),
                                                                                      new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty ParentFolderProperty = DependencyProperty.Register("ParentFolder",
                                                                                      typeof(Folder),
                                                                                      typeof(AddressAndSearchBar),
                                                                                      new PropertyMetadata(null));
        public static readonly DependencyProperty ProgressProperty = DependencyProperty.Register("Progress",
                                                                                          typeof(double),
                                                                                          typeof(AddressAndSearchBar));

        public static readonly DependencyProperty IsSearchingProperty = DependencyProperty.Register("IsSearching",
                                                                                          typeof(bool),
                                                                                          typeof(AddressAndSearchBar), new PropertyMetadata(false));

        /// <summary>
        /// Shares AssetManagerDocker's tray flag; OnTrayActiveChanged clears any local value after
        /// each change.
        /// </summary>
        public static readonly DependencyProperty IsTrayActiveProperty = AssetManagerDocker.IsTrayActiveProperty.AddOwner(typeof(AddressAndSearchBar), new FrameworkPropertyMetadata(OnTrayActiveChanged));

        public event EventHandler<EventArgs> Refresh;
        public event EventHandler<EventArgs> Cancel;

        public AddressAndSearchBar()
            : base()
        {
            // The shared dictionary is merged before InitializeComponent so resource lookups made
            // while the XAML loads can find shared entries.
            Resources.MergedDictionaries.Add(SharedResourceDictionary.SharedDictionary);

            InitializeComponent();
            // Help menu and tray toggle get opposite visibility depending on whether an
            // Application exists, so only one is visible, and Hidden keeps the other's layout
            // space.
            helpMenu.Visibility = (Application.Current != null) ? Visibility.Visible : Visibility.Hidden;
            toggleTray.Visibility = (Application.Current == null) ? Visibility.Visible : Visibility.Hidden;
        }

        public void Dispose()
        {
            this.Resources.MergedDictionaries.Remove(SharedResourceDictionary.SharedDictionary);
            addressCombo.Dispose();
            searchTextBox.Dispose();
            refreshButton.Click -= OnRefresh;
            cancelButton.Click -= OnCancel;
            upButton.Click -= OnUpFolder;
            aboutMenuItem.Click -= AboutClicked;
            // Clearing Content detaches the visual tree from this control.
            this.Content = null;
        }

        public bool IsTrayActive
        {
            get { return (bool)GetValue(IsTrayActiveProperty); }
            set { SetValue(IsTrayActiveProperty, value); }
        }

        public InitialNavigationArguments InitialNavArgs
        {
            // Reads through NavigationPage's identifier, which is the same property as
            // InitialSearchArgsProperty because AddOwner returns the existing identifier.
            get { return (InitialNavigationArguments)GetValue(NavigationPage.InitialNavigationArgsProperty); }
        }

        public bool NarrowViewMode
        {
            get { return (bool)GetValue(NarrowViewModeProperty); }
            set { SetValue(NarrowViewModeProperty, value); }
        }

        public double Progress
        {
            get { return (double)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        public bool IsSearching
        {
            get { return (bool)GetValue(IsSearchingProperty); }
            set { SetValue(IsSearchingProperty, value); }
        }


        public Folder ParentFolder
        {
            get { return (Folder)GetValue(ParentFolderProperty); }
            set { SetValue(ParentFolderProperty, value); }
        }


        // static methods
        private static void OnInitialize(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            AddressAndSearchBar bar = (AddressAndSearchBar)obj;
            // Only browse pages with a selected item set ParentFolder; in every other case its
            // previous value is left unchanged.
            if (bar.InitialNavArgs.LandingPage == eLandingPage.eBrowse && bar.InitialNavArgs.SelectedItem != null)
            {
                if (bar.InitialNavArgs.SelectedItem is Folder)
                {
                    Folder folder = (Folder)bar.InitialNavArgs.SelectedItem;
                    // Folders whose search path is null or empty get no parent.
                    if (folder.SearchFolder.Path != null && folder.SearchFolder.Path != "")
                    {
                        bar.ParentFolder = folder.Parent;
                        // With no Parent and a plain local path, the parent is taken from the file
                        // system: a path of C:\Data\Reports gives C:\Data, while a drive root such
                        // as C:\ yields null from GetParent and leaves ParentFolder null.
                        if (bar.ParentFolder == null && !folder.IsUNC && !folder.IsMyComputerPath && !folder.IsRootNetworkPath)
                        {
                            DirectoryInfo parent = Directory.GetParent(folder.SearchFolder.Path);
                            if (parent != null)
                            {
                                Providers.ISearchFolder parentFolder = Providers.SearchProviders.Instance.LocalSearchProvider.GetFolder(parent.FullName);
                                // The parent path is turned into a local provider folder and then
                                // matched against the folders kept in AppPrefs.
                                bar.ParentFolder = AppPrefs.GetInstance().FindFolder(AppPrefs.GetInstance().Folders, Providers.SearchProviders.Instance.LocalSearchProvider.Guid, parentFolder);
                            }
                        }
                    }
                }
            }
        }

        // event handlers

        private static void OnTrayActiveChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            AddressAndSearchBar bar = (AddressAndSearchBar)obj;
            // Clearing the local value lets the property take its effective value from sources
            // other than a local set.
            bar.ClearValue(IsTrayActiveProperty);
            if (bar.toggleTray.IsFocused)
            {
                // move focus to somewhere else in connect so that the toggle button isn't stuck in toggled state.
                FocusNavigationDirection focusDirection = FocusNavigationDirection.Up;
                TraversalRequest request = new TraversalRequest(focusDirection);
                // Moving focus upward takes it off the toggle button so the button is not left
                // looking toggled.
                bar.toggleTray.MoveFocus(request);
            }
        }

        private void OnUpFolder(object sender, RoutedEventArgs e)
        {
            // The up button does nothing when no parent folder is known.
            Folder folder = ParentFolder;
            if (folder != null)
            {
                this.RaiseEvent(new BrowseEventArgs(this, folder));
            }
        }

        private void OnRefresh(object sender, RoutedEventArgs e)
        {
            // On error and browse pages, refresh navigates again to the address typed in the
            // combo; on any other page it raises Refresh for subscribers to handle.
            if (InitialNavArgs.LandingPage == eLandingPage.eError || InitialNavArgs.LandingPage == eLandingPage.eBrowse)
            {
                addressCombo.NavigateToEnteredAddress();
            }
            else
            {
                this.Refresh(this, new EventArgs());
            }
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.Cancel(this, new EventArgs());
        }

        private void AboutClicked(object sender, RoutedEventArgs e)
        {
            // The about menu raises a routed navigation request for the about page with no
            // selected item.
            RaiseEvent(new NavigateEventArgs(this, eLandingPage.eAbout, null));
        }
    }
}
