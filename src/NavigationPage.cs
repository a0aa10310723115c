using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Connect
{
    /// <summary>
    /// Holds the browser view and navigates it: each Search, Browse or Navigate event raised below
    /// it becomes a new set of navigation arguments, which the controls inherit and read.
    /// BrowseBack returns to the previous arguments.
    /// </summary>
    public class NavigationPage : UserControl, System.IDisposable
    {
        /// <summary>
        /// The navigation arguments, inherited by every element below the page. A navigation sets
        /// a new object, so the controls' change callbacks run for each one.
        /// </summary>
        public static readonly DependencyProperty InitialNavigationArgsProperty =
            DependencyProperty.RegisterAttached("InitialNavigationArgs", typeof(InitialNavigationArguments), typeof(NavigationPage),
                new FrameworkPropertyMetadata(new InitialNavigationArguments(), FrameworkPropertyMetadataOptions.Inherits));

        private readonly AssetManagerWindow m_view;
        private readonly Stack<InitialNavigationArguments> m_history = new Stack<InitialNavigationArguments>();

        public NavigationPage()
        {
            m_view = new AssetManagerWindow();
            Content = m_view;

            AddHandler(AppEvents.SearchEvent, new AppEvents.SearchEventHandler(OnSearch));
            AddHandler(AppEvents.BrowseEvent, new AppEvents.BrowseEventHandler(OnBrowse));
            AddHandler(AppEvents.NavigateEvent, new AppEvents.NavigateEventHandler(OnNavigate));
            CommandBindings.Add(new CommandBinding(NavigationCommands.BrowseBack, OnBrowseBack, OnCanBrowseBack));
        }

        public static InitialNavigationArguments GetInitialNavigationArgs(DependencyObject obj)
        {
            return (InitialNavigationArguments)obj.GetValue(InitialNavigationArgsProperty);
        }

        public static void SetInitialNavigationArgs(DependencyObject obj, InitialNavigationArguments value)
        {
            obj.SetValue(InitialNavigationArgsProperty, value);
        }

        public InitialNavigationArguments InitialNavArgs
        {
            get { return GetInitialNavigationArgs(this); }
        }

        /// <summary>
        /// The browser view this page navigates.
        /// </summary>
        public AssetManagerWindow View
        {
            get { return m_view; }
        }

        public void Dispose()
        {
            m_view.Dispose();
            Content = null;
        }

        private void OnSearch(object sender, SearchEventArgs e)
        {
            InitialNavigationArguments args = new InitialNavigationArguments();
            args.LandingPage = eLandingPage.eSearch;
            args.SearchKeyword = e.SearchKeyword;
            e.Handled = true;
            NavigateTo(args, true);
        }

        private void OnBrowse(object sender, BrowseEventArgs e)
        {
            InitialNavigationArguments args = new InitialNavigationArguments();
            args.LandingPage = eLandingPage.eBrowse;
            args.SelectedItem = e.SelectedItem;
            args.SelectedTree = e.SelectedTree;
            args.LibraryScrollOffset = e.LibraryScrollOffset;
            args.FavoritesScrollOffset = e.FavoritesScrollOffset;
            args.FoldersScrollOffset = e.FoldersScrollOffset;
            e.Handled = true;
            NavigateTo(args, true);
        }

        private void OnNavigate(object sender, NavigateEventArgs e)
        {
            InitialNavigationArguments args = new InitialNavigationArguments();
            args.LandingPage = e.LandingPage;
            args.SelectedItem = e.SelectedItem;
            e.Handled = true;
            NavigateTo(args, true);
        }

        private void OnCanBrowseBack(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_history.Count > 0;
            e.Handled = true;
        }

        private void OnBrowseBack(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_history.Count > 0)
            {
                NavigateTo(m_history.Pop(), false);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Shows the arguments' page. The page left is remembered for BrowseBack, except the
        /// start page, which is not returned to.
        /// </summary>
        private void NavigateTo(InitialNavigationArguments args, bool remember)
        {
            m_view.OnPreNavigate();
            if (remember && InitialNavArgs.LandingPage != eLandingPage.eAppStart)
            {
                m_history.Push(InitialNavArgs);
            }
            SetInitialNavigationArgs(this, args);
            m_view.OnNavigate();
        }
    }
}
