using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Automation.Provider;
using System.Windows.Automation.Peers;


namespace Connect
{
    /// <summary>
    /// The root user control for the browser window
    /// </summary>
    public partial class AssetManagerWindow : UserControl, IDisposable
    {
        /// <summary>
        /// Set from the actual width on load and on every resize once loaded; the address bar binds
        /// to it, so it follows the same switch.
        /// </summary>
        public static readonly DependencyProperty NarrowViewModeProperty =
            DependencyProperty.Register("NarrowViewMode", typeof(bool), typeof(AssetManagerWindow),
            new PropertyMetadata(false));
        /// <summary>
        /// Shares the navigation arguments property rather than registering a new one, so
        /// InitialNavArgs reads it through NavigationPage.InitialNavigationArgsProperty and a
        /// change runs OnInitialize.
        /// </summary>
        public static readonly DependencyProperty InitialNavArgsProperty =
            NavigationPage.InitialNavigationArgsProperty.AddOwner(typeof(AssetManagerWindow),
            new FrameworkPropertyMetadata(OnInitialize));
        /// <summary>
        /// At or below this width the window is in narrow view mode and an expanded provider panel
        /// takes the whole width.
        /// </summary>
        private const int kNarrowViewModeMaxWidth = 350;
        /// <summary>
        /// Matches the MinWidth of the results column in the markup; it is restored whenever the
        /// window leaves narrow view mode.
        /// </summary>
        private const int kResultsViewMinWidth = 200;
        private bool m_isSlow = false;
        /// <summary>
        /// The controls that have not been disposed; the last one to go clears the Backspace gesture.
        /// </summary>
        private static int m_instanceCount = 0;
        /// <summary>
        /// default constructor
        /// </summary>
        public AssetManagerWindow()
        {
            // Merged before InitializeComponent so the markup can resolve the shared styles and
            // colors as it loads.
            this.Resources.MergedDictionaries.Add(SharedResourceDictionary.SharedDictionary);
            this.Resources.MergedDictionaries.Add(SharedResourceDictionary.ColorDictionary);
            InitializeComponent();

            m_instanceCount++;
            // The gestures of BrowseBack are shared by the whole process, so this replaces them
            // for every user of the command, not just this control.
            try
            {
                // Bind the back command on the user control (when this control has input focus)
                NavigationCommands.BrowseBack.InputGestures.Clear();
                NavigationCommands.BrowseBack.InputGestures.Add(new KeyGesture(Key.Back));
            }
            catch (Exception)
            {
            }

            // Added in code so the handlers can be removed again in Dispose.
            this.AddHandler(Keyboard.KeyDownEvent, new KeyEventHandler(HandleKeyDownEvent));
            flipGrip.FlipStateChanged += new EventHandler<EventArgs>(OnFlipStateChanged);
            addressBar.Refresh += new EventHandler<EventArgs>(OnRefresh);
            addressBar.Cancel += new EventHandler<EventArgs>(OnCancel);
            // The fast animation is the default; the field already starts false, and OnLoaded sets
            // it false again.
            IsSlowAnimation = false;
        }

        #region IDisposable overloads

        /// <summary>
        /// Releases all resources used by this user control.
        /// </summary>
        public void Dispose()
        {
            this.Resources.MergedDictionaries.Remove(SharedResourceDictionary.SharedDictionary);
            this.Resources.MergedDictionaries.Remove(SharedResourceDictionary.ColorDictionary);
            // The child controls are disposed before the handlers are detached and the content is
            // cleared.
            searchResultsPage.Dispose();
            addressBar.Dispose();
            providerPanel.Dispose();

            // Only some landing pages are disposable, so the content is tested before the cast.
            if (landingPageHolder.Content is IDisposable)
            {
                IDisposable disposableContent = (IDisposable)landingPageHolder.Content;
                disposableContent.Dispose();
            }

            // A new delegate over the same target and method compares equal, so these removals
            // detach the handlers attached earlier.
            providerPanelSplitter.DragCompleted -= new DragCompletedEventHandler(providerPanelSplitter_DragCompleted);
            providerPanelSplitter.MouseDoubleClick -= new MouseButtonEventHandler(providerPanelSplitter_MouseDoubleClick);
            flipGrip.FlipStateChanged -= new EventHandler<EventArgs>(OnFlipStateChanged);
            addressBar.Refresh -= new EventHandler<EventArgs>(OnRefresh);
            addressBar.Cancel -= new EventHandler<EventArgs>(OnCancel);

            // Clear the bindings and event handlers
            System.Windows.Data.BindingOperations.ClearBinding(addressBar, AddressAndSearchBar.NarrowViewModeProperty);

            try
            {
                // The gestures are shared by the whole process, so they are cleared only when no
                // other control still uses them.
                if (--m_instanceCount == 0)
                    NavigationCommands.BrowseBack.InputGestures.Clear();
            }
            catch (Exception)
            {
            }

            this.RemoveHandler(Keyboard.KeyDownEvent, new KeyEventHandler(HandleKeyDownEvent));

            // Cleanup main window controls
            this.Content = null;
        }

        #endregion

        # region Keyboard Shortcuts Handling

        void HandleKeyDownEvent(Object o, KeyEventArgs e)
        {
            // Control must be among the held modifiers, so Ctrl+Shift+A also selects all.
            if (e.Key == Key.A && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                // Select all on the search results
                this.searchResultsPage.SelectAll();
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the narrow view mode
        /// </summary>
        public bool NarrowViewMode
        {
            get { return (bool)GetValue(NarrowViewModeProperty); }
            set { SetValue(NarrowViewModeProperty, value); }
        }

        public bool IsSlowAnimation
        {
            get { return m_isSlow; }
            set { m_isSlow = value; }
        }
        #endregion

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The startup page is created only when a WPF application is running, so hosting the
            // control without one shows no landing page.
            if (InitialNavArgs.LandingPage == eLandingPage.eAppStart
                && Application.Current != null)
            {
                // Set the landing page.
                landingPageHolder.Content = new StartupLandingPage();
            }

            // The narrow view mode property may already be updated by the time we get the loaded event
            NarrowViewMode = this.ActualWidth <= kNarrowViewModeMaxWidth;

            // State of the flip grip may not be set...so set it
            AssetManagerDocker assetDocker = CommonOperation.FindAncestor(typeof(AssetManagerDocker), this) as AssetManagerDocker;
            // The first navigation inside a docker always opens the panel and ignores the saved
            // preference, and the flag is cleared so this happens once.
            if (assetDocker != null && assetDocker.FirstNavigation)
            {
                flipGrip.FlipState = FlipStates.eExpanded;
                assetDocker.FirstNavigation = false;
            }
            else if (NarrowViewMode)
            {
                // A narrow window starts with the results showing rather than the panel taking the
                // whole width.
                flipGrip.FlipState = FlipStates.eCollapsed;
            }
            else
            {
                AppPrefs prefs = AppPrefs.GetInstance();
                flipGrip.FlipState = prefs.SearchWindow.FlipGripState;
            }

            // Show/hide the columns
            ShowHideColumns();
            // Any slow animation requested before load has already been used by ShowHideColumns,
            // so later flips run at normal speed.
            IsSlowAnimation = false;
        }

        /// <summary>
        /// Gets the initial navigation arguments.
        /// </summary>
        public InitialNavigationArguments InitialNavArgs
        {
            get
            {
                return (InitialNavigationArguments)GetValue(NavigationPage.InitialNavigationArgsProperty);
            }
        }

        /// <summary>
        /// Actions taken upon initial view activation
        /// </summary>
        private static void OnInitialize(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Runs when the navigation arguments change, which can be before the control is
            // loaded, so it only picks the page and does no layout.
            AssetManagerWindow control = (AssetManagerWindow)obj;
            // A landing page is shown under the results, so the results are hidden for it.
            control.searchResultsPage.Visibility = Visibility.Collapsed;
            // eAppStart has no case here; its page is set in OnLoaded.
            switch (control.InitialNavArgs.LandingPage)
            {
                case eLandingPage.eSearch:
                    control.searchResultsPage.Visibility = Visibility.Visible;
                    break;

                case eLandingPage.eBrowse:
                    control.searchResultsPage.Visibility = Visibility.Visible;
                    break;

                case eLandingPage.eLibraries:
                    control.landingPageHolder.Content = new LibrariesLandingPage();
                    break;

                case eLandingPage.eFolders:
                    control.landingPageHolder.Content = new FoldersLandingPage();
                    break;

                case eLandingPage.eError:
                    control.landingPageHolder.Content = new ErrorLandingPage();
                    break;

                case eLandingPage.eAbout:
                    control.landingPageHolder.Content = new AboutLandingPage();
                    break;
            }
        }

        /// <summary>
        /// Actions taken before the view is navigated to
        /// </summary>
        public void OnPreNavigate()
        {
            // Cancel downloads since we're navigating away
            searchResultsPage.Cancel();
            //Reset the Libraries panel when user wants to move on to a different thumbnail view.
            providerPanel.ResetUI();

        }

        /// <summary>
        /// Actions taken after the view is navigated to
        /// </summary>
        public void OnNavigate()
        {
            // Brings back the saved panel state each time the view is navigated to.
            AppPrefs prefs = AppPrefs.GetInstance();
            flipGrip.FlipState = prefs.SearchWindow.FlipGripState;
        }


        /// <summary>
        /// Keeps narrow view mode and the column widths in step with the width. A flip here raises
        /// OnFlipStateChanged, which animates the columns.
        /// </summary>
        void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // sometimes e.NewSize.Width changes even tough we're not yet loaded... bad!
            if (!IsLoaded)
                return;

            bool wasInNarrowViewMode = NarrowViewMode;

            // A width of zero enters narrow mode only if the window was already narrow, so a zero
            // width while hidden does not trigger a flip. For example a width of 300 gives narrow
            // and 0 gives not narrow, unless the window was already narrow.
            NarrowViewMode = e.NewSize.Width <= kNarrowViewModeMaxWidth && (e.NewSize.Width != 0 || wasInNarrowViewMode);

            // Narrowing while the panel is open collapses it, so the results fill the width.
            if (!wasInNarrowViewMode && NarrowViewMode && flipGrip.FlipState == FlipStates.eExpanded)
            {
                // we're being narrowed into narrow view mode... flip if we're in Providers view
                flipGrip.Flip();
            }
            else if (wasInNarrowViewMode && NarrowViewMode && flipGrip.FlipState == FlipStates.eExpanded)
            {
                // we're still in narrow mode...need to update the column width
                providerColumn.Width = new GridLength(Math.Max((e.NewSize.Width - providerPanelSplitter.ActualWidth), 0), GridUnitType.Star);
            }
            else if (!NarrowViewMode && flipGrip.FlipState == FlipStates.eExpanded)
            {
                // we're still in regular view mode and in Providers mode...need to reset the search results width
                searchResultsColumn.MinWidth = kResultsViewMinWidth;
                // Widths are star values holding pixel sizes, so the columns share space in
                // proportion to them. For example at 800 wide with a 175 panel and a 6 splitter,
                // the results get 619.
                searchResultsColumn.Width = new GridLength(Math.Max((e.NewSize.Width - providerColumn.Width.Value - providerPanelSplitter.ActualWidth), 0), GridUnitType.Star);
                flipGrip.Background = Brushes.Transparent;
            }
        }

        /// <summary>
        /// Adjust based on flipgrip state and whether we're in narrowviewmode
        /// </summary>
        void ShowHideColumns()
        {
            // The panel is animated to the full width; the splitter is taken off when the results
            // width is worked out in AnimateProviderColumnWidth.
            if (flipGrip.FlipState == FlipStates.eExpanded && NarrowViewMode)
            {
                // we're in narrow view state & expanded so give the providers panel all the space
                AnimateProviderColumnWidth(ActualWidth);


            }
            else if (flipGrip.FlipState == FlipStates.eExpanded && !NarrowViewMode)
            {
                // we're in regular view state & expanded...

                // give the provider panel the space
                double tempProviderWidth = Math.Min(175, Math.Abs(this.ActualWidth - 175));

                // The panel only grows to the default here; a wider user-dragged width is kept. A
                // results width of 0 means it is coming back from a narrow state.
                if (tempProviderWidth > providerColumn.Width.Value)
                {
                    AnimateProviderColumnWidth(tempProviderWidth);
                }
                else if (searchResultsColumn.Width.Value == 0)
                {
                    // we want to expand from the collapsed narrow state and show the search results only .. not whole providers controls
                    AnimateProviderColumnWidth(providerColumn.Width.Value);
                }
            }
            else if (flipGrip.FlipState == FlipStates.eCollapsed)
            {
                // we're collapsed..must be in results state only
                AnimateProviderColumnWidth(0);
            }

        }

        /// <summary>
        /// Animate the provider column width
        /// </summary>
        /// <param name="providerWidth">The width to animate the provider column to</param>
        private void AnimateProviderColumnWidth(double providerWidth)
        {
            // The two column animations share the duration and easing so both columns move
            // together.
            int animDuration = 500; //500 milliseconds, default
            double dRatio = 1;  //default
            if (IsSlowAnimation)
            {
                animDuration = 1800; //1800 milliseconds: for escalation to expanded slidebar
                // The slow speed is linear; the normal speed slows down toward the end.
                dRatio = 0;
            }

            GridLengthAnimation lenAnim1 = new GridLengthAnimation();
            lenAnim1.From = providerColumn.Width;
            // Negative targets are clamped to 0, since a GridLength cannot be negative.
            lenAnim1.To = new GridLength(Math.Max(providerWidth, 0), GridUnitType.Star);

            //transition may show linear or sigmoid behavior
            lenAnim1.Duration = new Duration(TimeSpan.FromMilliseconds(animDuration));
            lenAnim1.AccelerationRatio = 0;
            lenAnim1.DecelerationRatio = dRatio;
            // Stop removes the animated value when the animation ends, so
            // AnimateColumnWidthCompleted must set the final widths itself.
            lenAnim1.FillBehavior = FillBehavior.Stop;
            // Only the first animation has a completion handler; both have the same duration, and
            // the handler settles both columns.
            lenAnim1.Completed += AnimateColumnWidthCompleted;



            providerColumn.BeginAnimation(ColumnDefinition.WidthProperty, lenAnim1);

            // The results column gets what is left after the panel and the splitter, and never
            // less than 0.
            double searchWidth = Math.Max((ActualWidth - providerWidth - providerPanelSplitter.ActualWidth), 0);

            GridLengthAnimation lenAnim2 = new GridLengthAnimation();
            lenAnim2.From = searchResultsColumn.Width;
            lenAnim2.To = new GridLength(searchWidth, GridUnitType.Star);

            //transition may show linear or sigmoid behavior
            lenAnim2.AccelerationRatio = 0;
            lenAnim2.DecelerationRatio = dRatio; 
            lenAnim2.FillBehavior = FillBehavior.Stop;
            lenAnim2.Duration = new Duration(TimeSpan.FromMilliseconds(animDuration));

            searchResultsColumn.BeginAnimation(ColumnDefinition.WidthProperty, lenAnim2);
        }

        /// <summary>
        /// Event handler for animation completion
        /// </summary>
        void AnimateColumnWidthCompleted(object sender, EventArgs e)
        {
            // stop animation
            providerColumn.BeginAnimation(ColumnDefinition.WidthProperty, null);
            // Removing the animations first lets the local values set below take effect.
            searchResultsColumn.BeginAnimation(ColumnDefinition.WidthProperty, null);

            double providerWidth = 0;
            double searchResultsWidth = 0;

            // The widths are worked out again from the current state and not taken from the
            // animation targets, so a flip or resize during the animation still ends in a
            // consistent layout.
            if (flipGrip.FlipState == FlipStates.eCollapsed && NarrowViewMode)
            {
                providerWidth = 0;
                searchResultsWidth = this.ActualWidth - providerPanelSplitter.ActualWidth;
                // In narrow mode the results column may shrink to nothing; otherwise it keeps its
                // 200 minimum.
                searchResultsColumn.MinWidth = 0;
                flipGrip.Background = Brushes.Transparent;
            }
            else if (flipGrip.FlipState == FlipStates.eCollapsed && !NarrowViewMode)
            {
                providerWidth = 0;
                searchResultsWidth = this.ActualWidth - providerPanelSplitter.ActualWidth;
                searchResultsColumn.MinWidth = kResultsViewMinWidth;
                flipGrip.Background = Brushes.Transparent;
            }
            else if (flipGrip.FlipState == FlipStates.eExpanded && NarrowViewMode)
            {
                providerWidth = this.ActualWidth - providerPanelSplitter.ActualWidth;
                searchResultsWidth =0;
                searchResultsColumn.MinWidth = 0;
                // The grip gets an opaque background only while the panel covers the whole narrow
                // window.
                flipGrip.Background = Brushes.White;
            }
            else if (flipGrip.FlipState == FlipStates.eExpanded && !NarrowViewMode)
            {
                providerWidth = Math.Min(175, Math.Abs(this.ActualWidth - 175));
                searchResultsWidth = this.ActualWidth - providerWidth - providerPanelSplitter.ActualWidth;
                searchResultsColumn.MinWidth = kResultsViewMinWidth;
                flipGrip.Background = Brushes.Transparent;
            }

            providerColumn.Width = new GridLength(Math.Max(providerWidth, 0), GridUnitType.Star);
            searchResultsColumn.Width = new GridLength(Math.Max(searchResultsWidth, 0), GridUnitType.Star);
        }

        /// <summary>
        /// Event handler for flipping on the flipgrip
        /// </summary>
        void OnFlipStateChanged(object sender, EventArgs e)
        {
            // The new state is saved on every flip, including the automatic flips made on resize.
            ShowHideColumns();
            AppPrefs prefs = AppPrefs.GetInstance();
            prefs.SearchWindow.FlipGripState = flipGrip.FlipState;
        }

        /// <summary>
        /// Event handler for double-click on the provider panel's splitter
        /// </summary>
        void providerPanelSplitter_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click toggles the panel, and the drag the first click started is cancelled
            // so it does not change the widths.
            flipGrip.Flip();
            providerPanelSplitter.CancelDrag();
        }

        /// <summary>
        /// Event handler for when a dragoperation completes on the provider panel's splitter
        /// </summary>
        void providerPanelSplitter_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // remember what the actual width is for the next time we're in narrow view mode and flip the view
            providerColumn.Width = new GridLength(providerColumn.ActualWidth, GridUnitType.Star);
            // Dragging the panel shut collapses it and dragging it open expands it, so the grip
            // state follows the splitter.
            if (providerColumn.Width.Value == 0 && flipGrip.FlipState == FlipStates.eExpanded)
            {
                flipGrip.Flip();
            }
            else if (providerColumn.Width.Value > 0 && flipGrip.FlipState == FlipStates.eCollapsed)
            {
                flipGrip.Flip();
            }

            // save user preferences
            AppPrefs prefs = AppPrefs.GetInstance();
            prefs.SearchWindow.FlipGripState = flipGrip.FlipState;
        }

        /// <summary>
        /// Refresh the search results page
        /// </summary>
        void OnRefresh(object sender, EventArgs e)
        {
            searchResultsPage.Refresh();
        }

        /// <summary>
        /// Cancel the search results
        /// </summary>
        void OnCancel(object sender, EventArgs e)
        {
            searchResultsPage.Cancel();
        }

    }

}
