/*
 * Lists what provider searches find for the navigation arguments set on the control. Each change
 * of those arguments runs StartSearch, which cancels the earlier searches, clears the list and
 * builds one search per usable library or folder through AddSearch, then starts them all. While
 * they run, each search's additions are appended to Items, its progress is averaged into Progress,
 * and its completion counts m_nRunning down until IsSearching turns off. The commands, the action
 * popup and the drag helper all reach the selection and the host window through the
 * IItemListViewModel members.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using Providers;

namespace Connect
{
    /// <summary>
    /// Lists what a browse or a keyword search found, as the inherited navigation arguments ask:
    /// eBrowse lists the browsed folder, eSearch runs the keyword over the activated libraries and
    /// folders. Results show as they arrive; the commands act on the selected items.
    /// </summary>
    public partial class SearchResults : UserControl, IDisposable,
        IItemListViewModel, IItemListViewModel1, IItemListViewModel2
    {
        #region Dependency properties

        /// <summary>
        /// AddOwner shares the navigation page's property, so the getter below reads the same
        /// value; OnInitialize runs on every change of it, so each new navigation restarts the
        /// search.
        /// </summary>
        public static readonly DependencyProperty InitialNavArgsProperty =
            NavigationPage.InitialNavigationArgsProperty.AddOwner(typeof(SearchResults), new FrameworkPropertyMetadata(OnInitialize));

        public static readonly DependencyProperty ProgressProperty =
            DependencyProperty.Register("Progress", typeof(double), typeof(SearchResults));

        public static readonly DependencyProperty IsSearchingProperty =
            DependencyProperty.Register("IsSearching", typeof(bool), typeof(SearchResults));

        /// <summary>
        /// True only once every started search has completed with nothing listed; StartSearch
        /// clears it again.
        /// </summary>
        public static readonly DependencyProperty ShowNoResultsProperty =
            DependencyProperty.Register("ShowNoResults", typeof(bool), typeof(SearchResults));

        #endregion

        #region Data

        /// <summary>
        /// Filled only by OnResultsChanged and cleared only by StartSearch, so removals or resets
        /// inside a search's own results are not mirrored here.
        /// </summary>
        private readonly SearchList<ISearchResultViewModel> m_items = new SearchList<ISearchResultViewModel>();
        /// <summary>
        /// The searches of the current navigation; AddSearch hooks their events and Cancel unhooks
        /// them and empties this list.
        /// </summary>
        private readonly List<ISearch> m_searches = new List<ISearch>();
        /// <summary>
        /// Searches not yet completed: with three started it goes 3, 2, 1, 0, and at 0
        /// OnSearchCompleted ends the searching state.
        /// </summary>
        private int m_nRunning;
        /// <summary>
        /// Set only when browsing a selected item that is a Folder; it drives SelectedFolder and
        /// IsBrowsingReadOnly.
        /// </summary>
        private Folder m_browsedFolder;

        #endregion

        #region Construction

        public SearchResults()
        {
            // The commands take their button images from these dictionaries.
            Resources.MergedDictionaries.Add(SharedResourceDictionary.ColorDictionary);
            Resources.MergedDictionaries.Add(SharedResourceDictionary.SharedDictionary);
            InitializeComponent();

            // Each command gets this control and reads the selection, the folder and the owning
            // window through the interface members.
            OpenCommand = new OpenCmd(this);
            OpenInDrawCommand = new OpenInDrawCmd(this);
            OpenInDesignerCommand = new OpenInDesignerCmd(this);
            OpenInPaintCommand = new OpenInPaintCmd(this);
            OpenInAfterShotCommand = new OpenInAfterShotCmd(this);
            ImportCommand = new ImportCmd(this);
            ImportAtOriginalPositionCommand = new ImportAtOriginalPositionCmd(this);
            ImportAndLinkCommand = new ImportAndLinkCmd(this);
            OpenFileLocationCommand = new OpenFileLocationCmd(this);
            CopyCommand = new CopyCmd(this);
            CutCommand = new CutCmd(this);
            PropertiesCommand = new ShellPropertiesCmd(this);
            AddToFavoritesCommand = new AddtoFavoritesCmd(this);

            PopupHelper = new ActionPopupListHelper(this);
            // Escape closes the popup; PopupHelper is bound to the list in OnLoaded and unbound in
            // Dispose.
            InputBindings.Add(new KeyBinding(new CloseActionPopupCmd(PopupHelper), Key.Escape, ModifierKeys.None));

            // Drag drop
            SearchResultsDragHelper drag = new SearchResultsDragHelper(resultsList, "SearchResults");
            // Drags offer only copying or linking, never moving.
            drag.SupportedEffects = DragDropEffects.Copy | DragDropEffects.Link;
            drag.DragVisualStyle = DragVisualType.PopupWindow;
            DragDropManager.SetDragHelper(resultsList, drag);
        }

        #endregion

        #region Properties

        public InitialNavigationArguments InitialNavArgs
        {
            get { return (InitialNavigationArguments)GetValue(NavigationPage.InitialNavigationArgsProperty); }
        }

        /// <summary>
        /// Every item found so far, in the order the searches delivered them.
        /// </summary>
        public SearchList<ISearchResultViewModel> Items
        {
            get { return m_items; }
        }

        /// <summary>
        /// The average progress of the running searches, 0 to 100.
        /// </summary>
        public double Progress
        {
            get { return (double)GetValue(ProgressProperty); }
            private set { SetValue(ProgressProperty, value); }
        }

        public bool IsSearching
        {
            get { return (bool)GetValue(IsSearchingProperty); }
            private set { SetValue(IsSearchingProperty, value); }
        }

        public bool ShowNoResults
        {
            get { return (bool)GetValue(ShowNoResultsProperty); }
            private set { SetValue(ShowNoResultsProperty, value); }
        }

        public ICommand OpenInAfterShotCommand { get; private set; }
        public ICommand CopyCommand { get; private set; }
        public ICommand CutCommand { get; private set; }
        public ICommand PropertiesCommand { get; private set; }
        public ICommand AddToFavoritesCommand { get; private set; }

        /// <summary>
        /// Shows the action popup of a single clicked item.
        /// </summary>
        public ActionPopupListHelper PopupHelper { get; private set; }

        #endregion

        #region IItemListViewModel

        /// <summary>
        /// Folders stay in: Open browses into a selected folder and Add to favourites takes
        /// selected folders, both through SelectedItems.
        /// </summary>
        public SearchList<ISearchResultViewModel> SelectedItems
        {
            // Both properties return a new list built from the current selection on every read, so
            // changing that list never changes the selection.
            get { return SelectedFolderItems; }
        }

        public SearchList<ISearchResultViewModel> SelectedFolderItems
        {
            get
            {
                SearchList<ISearchResultViewModel> selected = new SearchList<ISearchResultViewModel>();
                foreach (ISearchResultViewModel item in resultsList.SelectedItems)
                    selected.Add(item);
                return selected;
            }
        }

        /// <summary>
        /// The browsed folder; null for a keyword search.
        /// </summary>
        public Folder SelectedFolder
        {
            get { return m_browsedFolder; }
        }

        public bool IsBrowsingReadOnly
        {
            // Editable only while browsing a folder whose provider allows item changes; a keyword
            // search has no folder and is always read-only.
            get { return m_browsedFolder == null || m_browsedFolder.Provider == null || !m_browsedFolder.Provider.AllowItemsModification; }
        }

        public IntPtr OwningWindow
        {
            get
            {
                Window window = HostWindow;
                // IntPtr.Zero while the control is not yet inside a window.
                return (window == null) ? IntPtr.Zero : new WindowInteropHelper(window).Handle;
            }
        }

        public IntPtr OwningWindowHandle
        {
            get { return OwningWindow; }
        }

        public Window HostWindow
        {
            get { return Window.GetWindow(this); }
        }

        public ICommand OpenCommand { get; private set; }
        public ICommand OpenInDrawCommand { get; private set; }
        public ICommand OpenInDesignerCommand { get; private set; }
        public ICommand OpenInPaintCommand { get; private set; }
        public ICommand ImportCommand { get; private set; }
        public ICommand ImportAtOriginalPositionCommand { get; private set; }
        public ICommand ImportAndLinkCommand { get; private set; }
        public ICommand OpenFileLocationCommand { get; private set; }

        public void RefreshItem(ISearchResultViewModel item)
        {
            // Assigning the item back at its own index makes the list signal a replacement, so the
            // bound view redraws that entry; an item not in the list only raises ViewUpdated.
            int index = m_items.IndexOf(item);
            if (index >= 0)
                m_items[index] = item;
            OnViewUpdated();
        }

        public void RefreshView()
        {
            // Refreshing the default view makes the bound list re-read Items.
            CollectionViewSource.GetDefaultView(m_items).Refresh();
            OnViewUpdated();
        }

        public event EventHandler<EventArgs> ViewUpdated;

        public void RemoveSelectedItems()
        {
            // SelectedFolderItems is a copy, so removing from m_items while looping over it is
            // allowed.
            foreach (ISearchResultViewModel item in SelectedFolderItems)
                m_items.Remove(item);
            OnViewUpdated();
        }

        #endregion

        #region Search

        /// <summary>
        /// Runs the current navigation's search again.
        /// </summary>
        public void Refresh()
        {
            StartSearch();
        }

        /// <summary>
        /// Stops the running searches; what they found stays listed.
        /// </summary>
        public void Cancel()
        {
            // Each search is stopped and unhooked, so a stopped search that still reports results,
            // progress or completion no longer reaches Items or the counters.
            foreach (ISearch search in m_searches)
            {
                search.StopSearch();
                search.Results.CollectionChanged -= OnResultsChanged;
                search.ProgressChanged -= OnProgressChanged;
                search.SearchCompleted -= OnSearchCompleted;
            }
            m_searches.Clear();
            m_nRunning = 0;
            IsSearching = false;
        }

        public void SelectAll()
        {
            resultsList.SelectAll();
        }

        public void Dispose()
        {
            Cancel();
            PopupHelper.UnbindFromList(resultsList);
        }

        private static void OnInitialize(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ((SearchResults)obj).StartSearch();
        }

        private void StartSearch()
        {
            // Cancel comes before the clear so that no result of an old search can land in the
            // emptied list.
            Cancel();
            m_items.Clear();
            m_browsedFolder = null;
            ShowNoResults = false;

            InitialNavigationArguments args = InitialNavArgs;
            if (args.LandingPage == eLandingPage.eBrowse)
            {
                // Folder derives from Library here, so a selected folder is also searched; an item
                // that is not a Library starts no search and leaves IsSearching and ShowNoResults
                // false.
                Library library = args.SelectedItem as Library;
                m_browsedFolder = library as Folder;
                if (library != null && library.Provider != null)
                    AddSearch(library, null, false);
            }
            else if (args.LandingPage == eLandingPage.eSearch)
            {
                AppPrefs prefs = AppPrefs.GetInstance();
                // Libraries come first, then the folders that are Libraries; an unavailable one is
                // skipped, and IsSearched being null counts as searched, only false excludes.
                foreach (Library library in prefs.Libraries.Concat(prefs.Folders.OfType<Library>()))
                {
                    if (library.IsAvailable && library.IsSearched != false)
                        AddSearch(library, args.SearchKeyword, true);
                }
            }

            // The count is set before any search starts, so a completion reported during
            // StartSearch already decrements the right number.
            m_nRunning = m_searches.Count;
            // With no searches no completion ever arrives, so ShowNoResults stays false rather
            // than claiming an empty result.
            IsSearching = m_nRunning > 0;
            Progress = 0;
            foreach (ISearch search in m_searches)
                search.StartSearch(true);
        }

        /// <summary>
        /// A folder is searched from itself, a library from its provider's root.
        /// </summary>
        private void AddSearch(Library library, string strKeywords, bool bRecursive)
        {
            Folder folder = library as Folder;
            ISearchFolder searchFolder = (folder != null) ? folder.SearchFolder : library.Provider.RootFolder;
            // A library with no folder to search from gets no search: nothing is hooked, counted
            // or started for it.
            if (searchFolder == null)
                return;

            // The flag passed is whether a keyword was given, so browsing passes false.
            ISearch search = library.Provider.NewSearch(searchFolder, strKeywords != null);
            search.Keywords = strKeywords;
            search.Recursive = bRecursive;
            // Folders are listed too, so Open can browse into one and Add to favourites can take
            // it.
            search.IncludeFolders = true;
            search.Results.CollectionChanged += OnResultsChanged;
            search.ProgressChanged += OnProgressChanged;
            search.SearchCompleted += OnSearchCompleted;
            m_searches.Add(search);
        }

        private void OnResultsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions are copied; every other kind of change in a search's results is
            // ignored.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (ISearchResultViewModel item in e.NewItems)
                    m_items.Add(item);
            }
        }

        private void OnProgressChanged(object sender, EventArgs e)
        {
            // The average takes in every search, finished ones included: two searches at 100 and
            // 40 give 70.
            Progress = m_searches.Average(search => search.Progress);
        }

        private void OnSearchCompleted(object sender, EventArgs e)
        {
            // The last search to complete ends the searching state and shows the empty notice when
            // nothing was found.
            if (--m_nRunning == 0)
            {
                IsSearching = false;
                ShowNoResults = m_items.Count == 0;
            }
        }

        #endregion

        #region Event handling

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The popup is bound once the list exists on screen, and focus goes to the list so
            // Enter and Escape reach this control.
            PopupHelper.BindToList(resultsList);
            resultsList.Focus();
        }

        /// <summary>
        /// The popup's commands follow the item selected now.
        /// </summary>
        private void OnActionPopupOpened(object sender, EventArgs e)
        {
            // UpdateTarget makes each button's bound command be read again.
            foreach (Button button in actionPopupButtons.Children)
                BindingOperations.GetBindingExpression(button, Button.CommandProperty).UpdateTarget();
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only a double-click inside a list item opens; clicks on empty space or the scroll
            // bar are ignored.
            if (CommonOperation.FindAncestor(typeof(ListBoxItem), e.OriginalSource as DependencyObject) != null)
                ExecuteOpen();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ExecuteOpen();
                // Marked handled so the Enter press goes no further once Open has run.
                e.Handled = true;
            }
        }

        private void ExecuteOpen()
        {
            // CanExecute keeps Open from running when the command refuses the current selection.
            if (OpenCommand.CanExecute(null))
                OpenCommand.Execute(null);
        }

        private void OnViewUpdated()
        {
            // Listeners hear of changes made through RefreshItem, RefreshView and
            // RemoveSelectedItems.
            if (ViewUpdated != null)
                ViewUpdated(this, EventArgs.Empty);
        }

        #endregion
    }
}
