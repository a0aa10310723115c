/*
 * Provides a WPF fill picker. A tree of online and local content folders feeds searches, the
 * searches fill a thumbnail list, and a double-click returns the chosen file through FilePath.
 * Init merges the shared resources, sets the filter lists from FilterBy, and builds the tree once;
 * provider availability events later fill in the online folders and retry the first selection.
 * Tree selection, sort changes, Return and outside search events all go through StartSearch.
 * StartSearch stops the running search, then either reuses a finished search from a static cache
 * keyed by FilterBy or starts a new one. Progress events are moved onto the UI thread, and a 200
 * ms timer stops each search once it has finished.
 */
using Connect.Properties;
using Cyrofen.Utilities;
using CrlCtlWPF;
using CrlInterop;
using Providers;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Connect
{
    public partial class HeadsUpDisplaySearch : UserControl, IDisposable, IItemListViewModel1, IItemListViewModelActionPopupHandler, IApplyFill
    {
        // Dependency properties
        public static readonly DependencyProperty FilePathProperty = DependencyProperty.Register("FilePath", typeof(string), typeof(HeadsUpDisplaySearch), new FrameworkPropertyMetadata(""));
        /// <summary>
        /// FilterBy chooses the fill subtype that searches ask for, and its change callback
        /// rebuilds the filter lists. The value is also the key into the static search cache, so
        /// two pickers with the same FilterBy share one cached search.
        /// </summary>
        public static readonly DependencyProperty FilterByProperty = DependencyProperty.Register("FilterBy", typeof(string), typeof(HeadsUpDisplaySearch), new FrameworkPropertyMetadata("bitmapPatterns", new PropertyChangedCallback(OnFilterChanged)));
        /// <summary>
        /// Holds the FullDisplayName of the folder selected last; SelectInitialTreeItem looks it up
        /// to restore that selection.
        /// </summary>
        public static readonly DependencyProperty LastSelectedCategoryProperty = DependencyProperty.Register("LastSelectedCategory", typeof(string), typeof(HeadsUpDisplaySearch));

        // Transparency settings properties
        public static readonly DependencyProperty ShowTransparencyProperty = DependencyProperty.Register("ShowTransparency", typeof(bool), typeof(HeadsUpDisplaySearch), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty DesaturationProperty = DependencyProperty.Register("Desaturation", typeof(double), typeof(HeadsUpDisplaySearch), new FrameworkPropertyMetadata(0d));
        public static readonly DependencyProperty WhiteTransparencyProperty = DependencyProperty.Register("WhiteTransparency", typeof(double), typeof(HeadsUpDisplaySearch), new FrameworkPropertyMetadata(0.8));
        public static readonly DependencyProperty BlackTransparencyProperty = DependencyProperty.Register("BlackTransparency", typeof(double), typeof(HeadsUpDisplaySearch), new FrameworkPropertyMetadata(1d));

        // Properties
        private static readonly DependencyProperty CategoryTreeProperty = DependencyProperty.Register("CategoryTree", typeof(LibraryCollection), typeof(HeadsUpDisplaySearch), new FrameworkPropertyMetadata(new LibraryCollection()));
        /// <summary>
        /// The search whose results the list shows. It can be a cached search that an earlier
        /// instance of this control created and finished.
        /// </summary>
        private static readonly DependencyProperty CurrentSearchProperty = DependencyProperty.Register("CurrentSearch", typeof(ISearch), typeof(HeadsUpDisplaySearch));
        private static readonly DependencyProperty ItemSizeProperty = DependencyProperty.Register("ItemSize", typeof(int), typeof(HeadsUpDisplaySearch), new FrameworkPropertyMetadata(60));
        /// <summary>
        /// Stored negated, so the default -4 means four columns. The change callback recomputes
        /// ItemSize from the fixed GridWidth, so a new column count resizes the thumbnails and
        /// leaves the grid width alone.
        /// </summary>
        private static readonly DependencyProperty NumColumnsProperty = DependencyProperty.Register("NumColumns", typeof(int), typeof(HeadsUpDisplaySearch), new FrameworkPropertyMetadata(-4, new PropertyChangedCallback(OnNumColumns)));
        private static readonly DependencyProperty GridWidthProperty = DependencyProperty.Register("GridWidth", typeof(int), typeof(HeadsUpDisplaySearch), new FrameworkPropertyMetadata(0));
        private static readonly DependencyProperty ShowNoResultsProperty = DependencyProperty.Register("ShowNoResults", typeof(bool), typeof(HeadsUpDisplaySearch), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// Starts as the service-unavailable text; OnProgressChanged replaces it each time a
        /// finished search comes back empty.
        /// </summary>
        private static readonly DependencyProperty NoResultsTextProperty = DependencyProperty.Register("NoResultsText", typeof(string), typeof(HeadsUpDisplaySearch), new FrameworkPropertyMetadata(Connect.Properties.Resources.ServiceUnavailable));
        private static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(ISearchResultViewModel), typeof(HeadsUpDisplaySearch));
        private static readonly DependencyProperty ProgressProperty = DependencyProperty.Register("Progress", typeof(Double), typeof(HeadsUpDisplaySearch));
        private static readonly DependencyProperty IsSearchingProperty = DependencyProperty.Register("IsSearching", typeof(bool), typeof(HeadsUpDisplaySearch), new PropertyMetadata(false));
        /// <summary>
        /// The system scroll bar width plus one pixel, reserved inside GridWidth so the vertical
        /// scroll bar does not take room from the item columns. With a 17-pixel scroll bar this is
        /// 18.
        /// </summary>
        private int kScrollBarWidth = (int)SystemParameters.VerticalScrollBarWidth + 1;
        public delegate void InvokeEvent();
        /// <summary>
        /// Fallback callback that OnBrowseBtnClicked calls only when nothing is subscribed to
        /// Browse.
        /// </summary>
        public InvokeEvent OnBrowse;
        /// <summary>
        /// Static, so a finished search outlives this control and can be reused by the next picker
        /// with the same FilterBy. Each entry pairs the folder the search ran in with the search
        /// itself.
        /// </summary>
        private static Dictionary<string, Tuple<Folder, ISearch>> m_CachedLastSearch = new Dictionary<string, Tuple<Folder, ISearch>>();
        /// <summary>
        /// Upper bound passed to every new or reused search as MaxNumResultsToGet.
        /// </summary>
        private const Int32 kMaxNumResults = 200;
        /// <summary>
        /// One hybrid provider backs every Folder wrapper this control creates.
        /// PopulateCyrofenContentTree gives it the UI thread dispatcher.
        /// </summary>
        private Providers.HybridProvider hybridProvider = new Providers.HybridProvider();
        /// <summary>
        /// Set only when internet use is allowed. PopulateOnlineContentExchangeTree fills it later,
        /// and while it is empty SelectInitialTreeItem waits.
        /// </summary>
        private Folder ContentExchangeFolder = null;
        /// <summary>
        /// Created by PopulatePersonalContentTree. UpdateSharedFolder gives it an owner filter once
        /// the provider knows the user's nickname.
        /// </summary>
        private VirtualFolder SharedFolder = null;
        /// <summary>
        /// Stops a finished search 200 ms after its final progress event; StopSearch also stops it
        /// before any new search starts.
        /// </summary>
        private DispatcherTimer m_Timer = new DispatcherTimer();
        public event EventHandler<EventArgs> Browse;

        #region Constructor
 
        /// <summary>
        /// Both constructors do the same work; args is not used.
        /// </summary>
        public HeadsUpDisplaySearch(Object args)
        {
            Init();
        }

        public HeadsUpDisplaySearch()
        {
            Init();
        }
        
        /// <summary>
        /// Must run on the UI thread, because it registers the current thread's dispatcher as the
        /// UI dispatcher for the shared services. The shared dictionaries are merged before
        /// InitializeComponent so that resources the XAML refers to can be found while it loads.
        /// </summary>
        private void Init()
        {
            Logger.InitializeLogging("Connect");
            Logger.Log("Showing HUD - Start");
            AppBoxInfo.GetInstance();
            AppBoxInfo.GetInstance().SetAppName("Connect");
            Dispatchers.SetUIThreadDispatcher(System.Windows.Threading.Dispatcher.CurrentDispatcher);
            Logger.Log("Showing HUD - Start 2");
            Resources.MergedDictionaries.Add(SharedResourceDictionary.ColorDictionary);
            Resources.MergedDictionaries.Add(SharedResourceDictionary.SharedDictionary);
            Logger.Log("Showing HUD - Start 3");
            InitializeComponent();
            Logger.Log("Showing HUD - Start 4");
            // Sets the grid width once from the defaults: with ItemSize 60, NumColumns -4 and
            // kScrollBarWidth 18, GridWidth is 60 * 4 + 18 = 258. After this, column changes only
            // change ItemSize.
            GridWidth = ItemSize * -NumColumns + kScrollBarWidth;
            // The helper must exist before the Escape binding that closes its popup is added, and
            // before OnLoaded binds it to the results list.
            PopupHelper = new ActionPopupListHelper(this);
            InputBindings.Add(new KeyBinding(new CloseActionPopupCmd(PopupHelper), Key.Escape, ModifierKeys.None));

            // Drag drop
            SearchResultsDragHelper drag = new SearchResultsDragHelper(resultsList, "SearchResults");
            drag.SupportedEffects = System.Windows.DragDropEffects.Copy | System.Windows.DragDropEffects.Link;
            drag.DragVisualStyle = DragVisualType.PopupWindow;
            DragDropManager.SetDragHelper(resultsList, drag);

            Logger.Log("Showing HUD - Start 5");
            
            // Posted at idle priority so the check runs once startup work has finished. If no WPF
            // Application object exists, the message window is started here; the finalizer shuts
            // it down under the same condition.
            Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new System.Threading.SendOrPostCallback(delegate (object d) 
            {
                if (Application.Current == null)
                {
                    MessageWindow.Startup();
                }
            }), null);

            Logger.Log("Showing HUD - Start 6");
            // Each picker builds its own tree; the property's default list is shared by all.
            CategoryTree = new LibraryCollection();
            // Must come before PopulateTree, which reads OnlineSubFolderPath, LocalPrivateFolder
            // and LocalPublicFolder to build the online and personal folders.
            InitializeFilterTypes();
            Logger.Log("Showing HUD - Start 7");
            PopulateTree();
            Logger.Log("Showing HUD - Start 8");
        }
        /// <summary>
        /// The finalizer does not run on the UI thread, so shutting down the message window and
        /// stopping the search are posted to the control's dispatcher.
        /// </summary>
        ~HeadsUpDisplaySearch()
        {
            Logger.Log("~HeadsUpDisplaySearch");
            Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new System.Threading.SendOrPostCallback(delegate (object d)
            {
                if (Application.Current == null)
                {
                    MessageWindow.Shutdown();
                }
                StopSearch();
            }), null);
        }
        #endregion
        
        #region IApplyFill
        /// <summary>
        /// The picked file reaches the host only through FilePath. The local-file double-click path
        /// in OnPreviewLeftMouseButtonDown sets FilePath the same way.
        /// </summary>
        public void ApplyFillToSelection(string strFileName)
        {
            FilePath = strFileName;
        }

        public bool IsDocumentActive
        {
            get { return true; }
        }
        
        /// <summary>
        /// SetFillType and SetWatermark accept their arguments and ignore them.
        /// </summary>
        public void SetFillType(string strFillType)
        {
        }

        public void SetWatermark(string strWatermark)
        {
        }
        #endregion

        #region Event callbacks

        /// <summary>
        /// The filter setup and first selection are posted instead of run inline, so they run after
        /// OnLoaded returns and after the popup helper is bound to the list.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            PopupHelper.BindToList(resultsList);
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.SendOrPostCallback(delegate (object d)
            {
                InitializeFilterTypes();
                SelectInitialTreeItem();
            }), null);
            Logger.Log("Showing HUD - End");
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // A popup unloads the picker each time it closes, so only the list is let go here;
            // the host disposes it.
            PopupHelper.UnbindFromList(resultsList);
            StopSearch();
        }

        /// <summary>
        /// Runs only while the tree is empty, so a second call does not add the folders twice.
        /// Content folders are added before the personal folder, and SelectInitialTreeItem's
        /// fallback depends on that order.
        /// </summary>
        private void PopulateTree()
        {
            // Make sure there's nothing
            if (CategoryTree.Count == 0)
            {
                // This may be the first time we try to get content, need to update the AppBoxInfo/PathManager first
                AppBoxInfo.GetInstance().SetAppName("Connect");
                // The result of this feature check is passed straight to MinimalInitialize and
                // decides whether the providers start with internet use.
                bool useInternet = BaseServices.FeatureManager.IsFeatureAvailable("01feb8a9-faf3-4a0f-a6fb-ea08d14dbaba", true);
                SearchProviders.Instance.MinimalInitialize(AppBoxInfo.GetInstance(), useInternet);

                // Hook up events, in case the account becomes available later on
                IProvider provider = SearchProviders.Instance.CyrofenContentSearchProvider;
                if (provider != null)
                {
                    INotifyPropertyChanged notifier = provider as INotifyPropertyChanged;
                    if (notifier != null)
                    {
                        // This subscription lets ContentProviderChanged fill the online folders if
                        // the provider becomes available after the tree is built. Dispose removes
                        // the handler.
                        notifier.PropertyChanged += ContentProviderChanged;
                    }

                    // A sign-in controller and feature manager are assigned only when none is set
                    // and internet use is allowed, so a controller that is already present is
                    // kept.
                    if ((provider != null) && (provider.SignInController == null) && AppBoxInfo.GetInstance().CanUseInternet)
                    {
                        provider.SignInController = (ISignInController)BaseServices.Subscription;
                        provider.FeatureManager = BaseServices.FeatureManager;
                    }
                    PopulateCyrofenContentTree();
                }
                PopulatePersonalContentTree();
            }
        }
        #endregion

        #region Properties
        public LibraryCollection CategoryTree
        {
            get { return (LibraryCollection)GetValue(CategoryTreeProperty); }
            set { SetValue(CategoryTreeProperty, value); }
        }

        public ISearch CurrentSearch
        {
            get { return (ISearch)GetValue(CurrentSearchProperty); }
            set { SetValue(CurrentSearchProperty, value); }
        }
        
        public string FilterBy
        {
            get { return (string)GetValue(FilterByProperty); }
            set { SetValue(FilterByProperty, value); }
        }

        private List<AssetType> FilterByAssetTypes
        {
            get;
            set;
        }

        private List<AssetSubType> FilterByAssetSubTypes
        {
            get;
            set;
        }

        private string OnlineSubFolderPath
        {
            get;
            set;
        }

        private string LocalPrivateFolder
        {
            get;
            set;
        }

        private string LocalPublicFolder
        {
            get;
            set;
        }

        /// <summary>
        /// Only the filter lists and folder paths are recomputed. Folders already in CategoryTree
        /// keep the paths they were built with.
        /// </summary>
        private static void OnFilterChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            HeadsUpDisplaySearch search = (HeadsUpDisplaySearch)obj;
            search.InitializeFilterTypes();
        }

        /// <summary>
        /// Each call starts from new, empty lists and clears OnlineSubFolderPath and
        /// LocalPrivateFolder. Only the three known FilterBy values add a subtype, and they are
        /// compared ignoring case, so "BitmapPatterns" also matches. Any other value leaves both
        /// lists empty.
        /// </summary>
        private void InitializeFilterTypes()
        {
            FilterByAssetTypes = new List<AssetType>();
            FilterByAssetSubTypes = new List<AssetSubType>();
            OnlineSubFolderPath = null;
            LocalPrivateFolder = null;

            bool bValid = false;
            if (string.Compare(FilterBy, "bitmapPatterns", true) == 0)
            {
                FilterByAssetSubTypes.Add(AssetSubType.ST_BITMAP_PATTERN);
                bValid = true;
            }
            else if (string.Compare(FilterBy, "vectorPatterns", true) == 0)
            {
                FilterByAssetSubTypes.Add(AssetSubType.ST_VECTOR_PATTERN);
                bValid = true;
            }
            else if (string.Compare(FilterBy, "fountainFill", true) == 0)
            {
                FilterByAssetSubTypes.Add(AssetSubType.ST_PRESETS_FOUNTAIN_FILL);
                bValid = true;
            }

            // For a known value, online content comes from the "Fills" subfolder. Local content
            // comes from the fills download directory plus the installed "Fills" directory.
            if (bValid)
            {
                FilterByAssetTypes.Add(AssetType.AT_FILL);
                OnlineSubFolderPath = "Fills";
                LocalPrivateFolder = DownloadCmd.GetDownloadDir(AssetType.AT_FILL);
                LocalPublicFolder = Path.Combine(AppBoxInfo.GetInstance().AppInstalledContentDir, "Fills");
            }
        }
        #endregion

        #region IItemListViewModel Members

        public int ItemSize
        {
            get { return (int)GetValue(ItemSizeProperty); }
            set { SetValue(ItemSizeProperty, value); }
        }

        public int NumColumns
        {
            get { return (int)GetValue(NumColumnsProperty); }
            set { SetValue(NumColumnsProperty, value); }
        }

        public int GridWidth
        {
            get { return (int)GetValue(GridWidthProperty); }
            set { SetValue(GridWidthProperty, value); }
        }
        public string LastSelectedCategory
        {
            get { return (string)GetValue(LastSelectedCategoryProperty); }
            set { SetValue(LastSelectedCategoryProperty, value); }
        }

        public string FilePath
        {
            get { return (string)GetValue(FilePathProperty); }
            set { SetValue(FilePathProperty, value); }
        }

        public bool ShowTransparency
        {
            get { return (bool)GetValue(ShowTransparencyProperty); }
            set { SetValue(ShowTransparencyProperty, value); }
        }

        public bool ShowNoResults
        {
            get { return (bool)GetValue(ShowNoResultsProperty); }
            set { SetValue(ShowNoResultsProperty, value); }
        }

        public string NoResultsText
        {
            get { return (string)GetValue(NoResultsTextProperty); }
            set { SetValue(NoResultsTextProperty, value); }
        }

        public double Desaturation
        {
            get { return (double)GetValue(DesaturationProperty); }
            set { SetValue(DesaturationProperty, value); }
        }

        public double WhiteTransparency
        {
            get { return (double)GetValue(WhiteTransparencyProperty); }
            set { SetValue(WhiteTransparencyProperty, value); }
        }

        public double BlackTransparency
        {
            get { return (double)GetValue(BlackTransparencyProperty); }
            set { SetValue(BlackTransparencyProperty, value); }
        }

        public ISearchResultViewModel SelectedItem
        {
            get { return (ISearchResultViewModel)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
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

       private static void OnNumColumns(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            HeadsUpDisplaySearch viewModel = (HeadsUpDisplaySearch)obj;
            // Integer division over the fixed width. With GridWidth 258 and kScrollBarWidth 18,
            // NumColumns -4 gives 240 / 4 = 60, -5 gives 48, and -7 gives 34 after truncation.
            viewModel.ItemSize = (viewModel.GridWidth - viewModel.kScrollBarWidth) / (-1 * viewModel.NumColumns);
        }

        /// <summary>
        /// Exposes FrameworkElement.IsLoaded through the list interface.
        /// </summary>
        bool IItemListViewModel1.IsLoaded { get => this.IsLoaded; }
        #endregion

        #region internal
        /// <summary>
        /// The provider may raise this event off the UI thread, so the work is posted to the
        /// dispatcher. Both methods return at once if their folder is already filled, so repeated
        /// IsAvailable notifications do nothing more.
        /// </summary>
        private void ContentProviderChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsAvailable")
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.SendOrPostCallback(delegate (object d)
                {
                    PopulateOnlineContentExchangeTree();
                    UpdateSharedFolder();
                }), null);
            }
        }

        // Keeps trying to set the selection until it finally succeeds
        private void TreeItemsCreated(object sender, EventArgs e)
        {
            // Subscribed by PopulateOnlineContentExchangeTree when the exchange folder's item
            // containers do not exist yet. The handler removes itself as soon as the containers
            // are generated and then retries the selection.
            ItemContainerGenerator generator = (ItemContainerGenerator)sender;
            if (generator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                generator.StatusChanged -= TreeItemsCreated;
                SelectInitialTreeItem();
            }
        }

        /// <summary>
        /// Picks the folder to select when the picker opens. It waits (returns) until the online
        /// exchange folder has children and generated containers; TreeItemsCreated or a later call
        /// then tries again.
        /// </summary>
        private void SelectInitialTreeItem()
        {
            if (CategoryTree.Count == 0)
                return;

            if (ContentExchangeFolder != null)
            {
                TreeViewItem item = treeView.ContainerFromItem(ContentExchangeFolder);
                if ((ContentExchangeFolder.Children.Count == 0) || (item == null) || (item.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated))
                    return;
            }
            // Looks up the remembered category by its display name.
            Library libraryItem = AppPrefsVM.FindFolderViewModelHelper(CategoryTree, new Guid(), LastSelectedCategory);
            if (libraryItem == null)
            {
                // Fallback when nothing matches. Online with a provider, the tree is favorites,
                // likes, exchange, personal: Count is 4, so index 2, the exchange folder, is
                // chosen. Offline with a provider, Count is 2, so index 1, the personal folder.
                // With a single folder, index 0.
                libraryItem = CategoryTree.Count > 2 ? CategoryTree[CategoryTree.Count - 2] : CategoryTree[CategoryTree.Count - 1];
            }
            TreeViewItem item2 = treeView.ContainerFromItem(libraryItem);

            // If we have a valid cache search, select that one instead
            if(m_CachedLastSearch.ContainsKey(FilterBy))
            {
                // The folder of a cached search for this FilterBy wins over the remembered
                // category, but only if it is still in this tree and has a container.
                Folder lastSearchFolder = m_CachedLastSearch[FilterBy].Item1;
                TreeViewItem cachedSelected = treeView.ContainerFromItem(lastSearchFolder);
                if (cachedSelected != null)
                {
                    item2 = cachedSelected;
                }
            }

            // Selecting the item raises OnTreeSelectionChanged, which starts the search.
            if (item2 != null)
            {
                item2.IsSelected = true;
                item2.Focus();
            }
        }
        #endregion

        #region Thumbnail pane methods

        /// <summary>
        /// Online, adds favorites and likes folders and an empty exchange folder that
        /// PopulateOnlineContentExchangeTree fills now or once the provider becomes available.
        /// Offline, adds one folder rooted at the provider's root folder. Does nothing without a
        /// provider.
        /// </summary>
        public void PopulateCyrofenContentTree()
        {
            IProvider provider = SearchProviders.Instance.CyrofenContentSearchProvider;
            if (provider == null)
                return;

            // Hybrid Provider
            hybridProvider.UIThread = Dispatchers.UIThread;
            
            // Cyrofen Content Root Folder
            if (AppBoxInfo.GetInstance().CanUseInternet)
            {
                Folder favorites = new Folder(hybridProvider, new VirtualFolder(Connect.Properties.Resources.FavoritesFolder, provider, null, UserAction.USER_FAVORITE, null));
                Folder likes = new Folder(hybridProvider, new VirtualFolder(Connect.Properties.Resources.LikesFolder, provider, null, UserAction.USER_LIKE, null));
                CategoryTree.Add(favorites);
                CategoryTree.Add(likes);

                // Created with no base folder. PopulateOnlineContentExchangeTree uses the unset
                // base folder as its sign that the folder has not been filled yet.
                ContentExchangeFolder = new Folder(hybridProvider, new VirtualFolder(provider.Title, provider, null, null, null));
                ContentExchangeFolder.IsActivated = true;
                CategoryTree.Add(ContentExchangeFolder);
                PopulateOnlineContentExchangeTree();
            }
            else
            {
                VirtualFolder contentexchange = new VirtualFolder(provider.Title, provider, provider.RootFolder, null, null);
                Folder folder = new Folder(hybridProvider, contentexchange);
                folder.IsActivated = true;
                CategoryTree.Add(folder);
            }
        }

        /// <summary>
        /// Fills the exchange folder with the subfolders of the provider's OnlineSubFolderPath
        /// folder. It runs the fill only once: it returns if the folder already has children or the
        /// provider is unavailable, and the base folder check inside the lock stops a second fill.
        /// </summary>
        public void PopulateOnlineContentExchangeTree()
        {
            if ((ContentExchangeFolder == null) || (ContentExchangeFolder.Children.Count > 0))
                return;

            IProvider provider = SearchProviders.Instance.CyrofenContentSearchProvider;
            if (provider == null || !(provider.IsAvailable))
                return;
            lock (ContentExchangeFolder)
            {
                // If the provider has no such subfolder, or the folder has no subfolder list,
                // nothing is added and a later availability event can try again.
                ISearchFolder sharedFolder = provider.RootFolder.FindSubfolder(OnlineSubFolderPath);
            
                VirtualFolder onlineRoot = ContentExchangeFolder.SearchFolder as VirtualFolder;
                if ((sharedFolder != null) && (sharedFolder.Subfolders != null) && (onlineRoot != null) && (onlineRoot.BaseFolder == null))
                {
                    onlineRoot.BaseFolder = sharedFolder;

                    foreach (ISearchFolder folder in sharedFolder.Subfolders)
                    {
                        onlineRoot.AddChild(provider, folder);
                    }

                    TreeViewItem item = treeView.ContainerFromItem(ContentExchangeFolder);
                    // If the expanded item's containers are not ready yet, the selection is
                    // retried when they are; see TreeItemsCreated.
                    if ((item != null) && (item.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated))
                    {
                        item.ItemContainerGenerator.StatusChanged += TreeItemsCreated;
                    }
                    ContentExchangeFolder.IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// Sets the owner filter only once: it returns if the filter is already set or the provider
        /// is unavailable. An empty nickname leaves the filter unset, so a later call can still
        /// fill it in.
        /// </summary>
        public void UpdateSharedFolder()
        {
            if (SharedFolder == null || (SharedFolder.SearchFilter != null))
                return;

            IProvider provider = SearchProviders.Instance.CyrofenContentSearchProvider;
            if ((provider == null) || !(provider.IsAvailable))
                return;

            if (!string.IsNullOrEmpty(provider.UserNickname))
            {
                // Restricts the shared folder's search to the user's own items inside the same
                // online subfolder the exchange tree uses.
                SharedFolder.SearchFilter = "owner_nickname:" + provider.UserNickname;
                SharedFolder.BaseProvider = provider;
                SharedFolder.BaseFolder = provider.RootFolder.FindSubfolder(OnlineSubFolderPath);
            }
        }

        /// <summary>
        /// Online, builds a personal root holding the shared folder and, when local paths exist, a
        /// private folder. Offline, the personal folder is the local folder alone. Either way the
        /// local folder searches both the private download directory and the installed public
        /// directory.
        /// </summary>
        public void PopulatePersonalContentTree()
        {
            IProvider cyrofenProvider = SearchProviders.Instance.CyrofenContentSearchProvider;
            IProvider localProvider = SearchProviders.Instance.LocalSearchProvider;

            if ((cyrofenProvider != null) && AppBoxInfo.GetInstance().CanUseInternet)
            {
                VirtualFolder rootFolder = new VirtualFolder(Connect.Properties.Resources.PersonalFolder, null, null, null, null);

                // Created with no provider; UpdateSharedFolder fills in the provider, base folder
                // and filter, immediately or after the provider becomes available.
                SharedFolder = new VirtualFolder(Connect.Properties.Resources.SharedFolder, null, null, null, null);
                SharedFolder.FullDisplayName = Path.Combine(rootFolder.Title, SharedFolder.Title);
                rootFolder.AddChild(hybridProvider, SharedFolder);

                UpdateSharedFolder();

                if ((localProvider != null) && (LocalPrivateFolder != null))
                {
                    // The base folder is the private directory. MultipleSearchFolders lists the
                    // private and public directories, so a search covers both.
                    VirtualFolder privateFolder = new VirtualFolder(Connect.Properties.Resources.PrivateFolder, localProvider, localProvider.GetFolder(LocalPrivateFolder), null, null);
                    privateFolder.FullDisplayName = Path.Combine(rootFolder.Title, privateFolder.Title);
                    privateFolder.MultipleSearchFolders = new List<ISearchFolder>();
                    privateFolder.MultipleSearchFolders.Add(localProvider.GetFolder(LocalPrivateFolder));
                    privateFolder.MultipleSearchFolders.Add(localProvider.GetFolder(LocalPublicFolder));

                    rootFolder.AddChild(hybridProvider, privateFolder);
                }
                
                Folder folder = new Folder(hybridProvider, rootFolder);
                folder.IsActivated = true;
                folder.IsExpanded = true;
                CategoryTree.Add(folder);
            }
            else if ((localProvider != null) && (LocalPrivateFolder != null))
            {
                VirtualFolder privateFolder = new VirtualFolder(Connect.Properties.Resources.PersonalFolder, localProvider, localProvider.GetFolder(LocalPrivateFolder), null, null);
                privateFolder.MultipleSearchFolders = new List<ISearchFolder>();
                privateFolder.MultipleSearchFolders.Add(localProvider.GetFolder(LocalPrivateFolder));
                privateFolder.MultipleSearchFolders.Add(localProvider.GetFolder(LocalPublicFolder));
                
                Folder folder = new Folder(hybridProvider, privateFolder);
                folder.IsActivated = true;
                folder.IsExpanded = true;
                CategoryTree.Add(folder);
            }
        }
        #endregion

        /// <summary>
        /// Reverses Init's resource merge, list binding and provider subscription. The provider
        /// lives beyond this control, so a handler left subscribed would keep the control
        /// reachable.
        /// </summary>
        public void Dispose()
        {
            Resources.MergedDictionaries.Remove(SharedResourceDictionary.ColorDictionary);
            Resources.MergedDictionaries.Remove(SharedResourceDictionary.SharedDictionary);

            PopupHelper.UnbindFromList(resultsList);
            IProvider provider = SearchProviders.Instance.CyrofenContentSearchProvider;
            if (provider != null)
            {
                INotifyPropertyChanged notifier = provider as INotifyPropertyChanged;
                if (notifier != null)
                {
                    notifier.PropertyChanged -= ContentProviderChanged;
                }
            }
            Content = null;
            Logger.Log("HeadsUpDisplaySearch Dispose");
        }

        #region UI
        // Top Panel
        private void OnTreeSelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Non-folder selections leave LastSelectedCategory unchanged, and StartSearch then
            // returns without searching.
            Folder folderItem = treeView.SelectedItem != null ? treeView.SelectedItem as Folder : null;
            if (folderItem != null)
            {
                LastSelectedCategory = folderItem.FullDisplayName;
            }
            // Clearing the text makes the new folder search with the "*.*" wildcard rather than
            // the old keywords.
            searchTextBox.Text = null;
            StartSearch();
        }

        private void SortComboSelectionChanged(Object sender, SelectionChangedEventArgs args)
        {
            // The first selection of the combo removes nothing, so only a real change of sort
            // order starts a search.
            if (args.RemovedItems.Count == 0)
                return;

            StartSearch();
        }

        private void OnPreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                StartSearch();
            }
        }

        private void OnBrowseBtnClicked(object sender, RoutedEventArgs e)
        {
            // Browse subscribers take precedence; OnBrowse is called only when there are none.
            if (Browse != null)
                Browse(this, new EventArgs());
            else
                OnBrowse();
        }
        #endregion

        #region Search
        /// <summary>
        /// Stops the current search, then reuses the cached search for this FilterBy if it matches,
        /// otherwise starts a new one and replaces the cache entry. bRefresh, passed by
        /// RefreshView, skips reuse.
        /// </summary>
        private void StartSearch(bool bRefresh = false)
        {
            Folder folderItem = treeView.SelectedItem != null ? treeView.SelectedItem as Folder : null;
            if (folderItem == null)
                return;

            // Relies on the combo's item order matching SortOrder's values, because SelectedIndex
            // is cast directly.
            SortOrder sortOrder = (SortOrder)sortCombo.SelectedIndex;
            // Empty text becomes "*.*". A new search is created as a keyword search only when
            // keywords are not that wildcard.
            string keywords = string.IsNullOrEmpty(searchTextBox.Text) ? "*.*" : searchTextBox.Text;

            Logger.Log("HUD Search - Start - " + folderItem.ToString() + ", " + keywords);

            // Cancel any current search
            StopSearch();
            // Cleared after StopSearch, which needs the old search in order to unsubscribe from it
            // and stop it. A null value also tells the code below to create a new search.
            CurrentSearch = null;

            // A cached search is reused only if it finished, folder path, keywords and sort order
            // all match and this is not a refresh. A refresh, or a search stopped before it
            // finished, builds a new search and overwrites the cache entry.
            if (m_CachedLastSearch.ContainsKey(FilterBy) && !bRefresh)
            {
                Tuple<Folder, ISearch> cachedSearch = m_CachedLastSearch[FilterBy];
                // A reused search is not restarted and not re-subscribed, because it already
                // finished with its results in place.
                if ((cachedSearch.Item1.SearchFolder.Path == folderItem.SearchFolder.Path) && (cachedSearch.Item2.Keywords == keywords)
                    && (cachedSearch.Item2.SortOrder == sortOrder) && (cachedSearch.Item2.Progress >= 100d))
                {
                    CurrentSearch = cachedSearch.Item2;
                    // A no-results message from an earlier search stays only if this one found
                    // nothing as well.
                    ShowNoResults = ShowNoResults && (CurrentSearch.Results.Count == 0);

                    Logger.Log("HUD Search - End - " + folderItem.ToString() + ", " + keywords);
                    return;
                }
            }
            // Make sure we enough info to start the search
            if (CurrentSearch == null)
            {
                CurrentSearch = folderItem.Provider.NewSearch(folderItem.SearchFolder, (keywords != "*.*"));
                // The entry is replaced before the search starts, so a search stopped before
                // finishing stays cached but fails the progress check next time.
                m_CachedLastSearch[FilterBy] = new Tuple<Folder, ISearch>(folderItem, CurrentSearch);
            }
            if (CurrentSearch != null)
            {
                ShowNoResults = false;

                // Every search is recursive, excludes folders, is capped at kMaxNumResults, and is
                // filtered by the asset type and subtype lists from InitializeFilterTypes.
                CurrentSearch.Recursive = true;
                CurrentSearch.AssetFilterList = FilterByAssetTypes;
                CurrentSearch.SubTypeFilterList = FilterByAssetSubTypes;
                CurrentSearch.IncludeFolders = false;
                CurrentSearch.MaxNumResultsToGet = HeadsUpDisplaySearch.kMaxNumResults;
                CurrentSearch.Keywords = keywords;
                CurrentSearch.SortOrder = (CrlInterop.SortOrder)sortOrder;

                // StopSearch removes this handler, so each search is subscribed only while it is
                // current.
                CurrentSearch.ProgressChanged += OnProgressChanged;
                CurrentSearch.StartSearch(true);
                
                AppPrefs.GetInstance().TrackFeature("HUDSearch_" + FilterBy);
                AppPrefs.GetInstance().TrackFeature("ContentExchange", "event", "HUDSearch" + FilterBy, folderItem.SearchFolder.Path);
            }

            // Scrolls the results back to the top for the new search, or for the reused one.
            ScrollViewer viewer = CommonOperation.FindDecendent(typeof(ScrollViewer), resultsList) as ScrollViewer;
            if (viewer != null)
            {
                viewer.ScrollToVerticalOffset(0);
            }
        }
        #endregion

        #region IItemList Members

        public ActionPopupListHelper PopupHelper { get; set; }

        /// <summary>
        /// Builds a new list on each call. Entries that are not ISearchResultViewModel are added as
        /// null; Items below does the same.
        /// </summary>
        public SearchList<ISearchResultViewModel> SelectedItems
        {
            get
            {
                SearchList<ISearchResultViewModel> items = new SearchList<ISearchResultViewModel>();
                foreach (var item in resultsList.SelectedItems)
                {
                    items.Add((item as ISearchResultViewModel));
                }
                return items;
            }
        }

        public SearchList<ISearchResultViewModel> Items
        {
            get
            {
                SearchList<ISearchResultViewModel> items = new SearchList<ISearchResultViewModel>();
                foreach (var item in resultsList.Items)
                {
                    items.Add(item as ISearchResultViewModel);
                }
                return items;
            }
        }
        public Window HostWindow { get { return Window.GetWindow(this); } }

        public void RefreshView()
        {
            StartSearch(true);
        }
        
        public void RemoveSelectedItems()
        {
            // The selection is copied first because removing results changes
            // resultsList.SelectedItems while it would be enumerated.
            object[] copiedSelection = new object[resultsList.SelectedItems.Count];
            resultsList.SelectedItems.CopyTo(copiedSelection, 0);

            foreach (var item in copiedSelection)
            {
                // Relies on resultsList showing CurrentSearch.Results in the same order, so an
                // item's list index is its result index.
                CurrentSearch.Results.RemoveAt(resultsList.Items.IndexOf(item));
            }
        }
        #endregion
        private void OnPreviewLeftMouseButtonDown(Object sender, MouseEventArgs e)
        {
            // Acts only on clicks that land inside a HeadsUpDisplaySearch, found by walking up
            // from the element under the mouse.
            HeadsUpDisplaySearch viewModel = CommonOperation.FindAncestor(typeof(HeadsUpDisplaySearch), e.MouseDevice.DirectlyOver as UIElement) as HeadsUpDisplaySearch;
            if (viewModel == null)
                return;

            MouseButtonEventArgs buttonEvent = e as MouseButtonEventArgs;
            // Only a double-click (ClickCount above 1) with a selection does anything, and then it
            // uses the first selected item.
            if ((buttonEvent != null) && (buttonEvent.ClickCount > 1) && (viewModel.resultsList.SelectedItems.Count > 0))
            {
                SelectedItem = viewModel.resultsList.SelectedItems[0] as ISearchResultViewModel;
                // A local item's file path is set directly. Other items go through the apply-fill
                // command, but only fill assets get one; any other asset type does nothing.
                if (SelectedItem.Provider == SearchProviders.Instance.LocalSearchProvider)
                {
                    FilePath = SelectedItem.Provider.GetLocalPath(SelectedItem, true, null);
                }
                else
                {
                    // Keeps the action popup from opening while the command runs, then lets it
                    // open again.
                    PopupHelper.IsSurpressingPopup = true;
                    // OpenCmd needs the full item-list interface, which the picker does not offer.
                    RelayCommand cmd = (SelectedItem.Model.AssetType == AssetType.AT_FILL) ? new ApplyFillToSelectionCmd(this) : null;
                    if ((cmd != null) && cmd.CanExecute(null))
                    {
                        cmd.Execute(null);
                    }
                    PopupHelper.IsSurpressingPopup = false;
                }
            }
        }

        private void OnProgressChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.SendOrPostCallback(delegate (object d)
            {
                // Runs on the UI thread. If the search was cleared in the meantime, progress reads
                // as 100.
                Progress = (CurrentSearch != null) ? CurrentSearch.Progress : 100d;
                // Stays true after the search reaches 100 until the timer's StopSearch sets it
                // false, about 200 ms later.
                IsSearching = (Progress > 0d);

                if ((CurrentSearch != null) && (CurrentSearch.Progress >= 100d))
                {
                    if (resultsList.Items.Count == 0)
                    {
                        IProvider provider = SearchProviders.Instance.CyrofenContentSearchProvider;
                        // An empty result counts as the service being unavailable when there is no
                        // internet connection, internet use is not allowed, or there is no content
                        // provider; otherwise it counts as no matches.
                        if (!(InternetMonitor.GetInstance().IsInternetConnected && AppBoxInfo.GetInstance().CanUseInternet) || (provider == null))
                        {
                            NoResultsText = Connect.Properties.Resources.ServiceUnavailable;
                        }
                        else
                        {
                            NoResultsText = Connect.Properties.Resources.NoResultsFound;
                        }
                        ShowNoResults = true;
                    }

                    string keywords = string.IsNullOrEmpty(searchTextBox.Text) ? "*.*" : searchTextBox.Text;
                    Logger.Log("HUD Search - End - " + treeView.SelectedItem.ToString() + ", " + keywords);

                    Progress = 100d;
                    m_Timer.Interval = TimeSpan.FromMilliseconds(200);
                    // Removing the handler before adding it keeps a single subscription across
                    // repeated completion events.
                    m_Timer.Tick -= OnTimerElapsed;
                    m_Timer.Tick += OnTimerElapsed;
                    m_Timer.Start();
                }
            }), null);
        }
        
        /// <summary>
        /// One-shot: the timer is stopped before the finished search is stopped and unsubscribed.
        /// </summary>
        private void OnTimerElapsed(Object sender, EventArgs e)
        {
            m_Timer.Stop();
            StopSearch();
        }

        private void StopSearch()
        {
            // A stop still pending from a finished search must not stop the next one.
            m_Timer.Stop();
            if (CurrentSearch != null)
            {
                // Unsubscribing first means a late progress event from the stopped search no
                // longer reaches OnProgressChanged.
                CurrentSearch.ProgressChanged -= OnProgressChanged;
                CurrentSearch.StopSearch();
                Progress = 100d;
                IsSearching = false;
            }
        }

        /// <summary>
        /// An outside search request replaces the keywords and searches the selected folder with
        /// them.
        /// </summary>
        public void SearchEventHandler(object sender, SearchEventArgs e)
        {
            searchTextBox.Text = e.SearchKeyword;
            StartSearch();
        }

        /// <summary>
        /// An outside browse request clears the keywords, so the selected folder is searched with
        /// "*.*".
        /// </summary>
        public void BrowseEventHandler(object sender, BrowseEventArgs e)
        {
            searchTextBox.Text = null;
            StartSearch();
        }
    }
}
