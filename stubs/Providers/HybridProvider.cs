// Stands in for the search-provider library (Providers): virtual folders that gather folders of
// other providers, and the provider that searches them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Providers.Helpers;

namespace Providers
{
    /// <summary>What the user did to an online item (the favourites and likes folders).</summary>
    public enum UserAction
    {
        USER_FAVORITE, USER_LIKE
    }

    /// <summary>
    /// A folder of its own title that stands for a folder of another provider (BaseProvider,
    /// BaseFolder), for several of its folders (MultipleSearchFolders), or only holds children.
    /// </summary>
    public class VirtualFolder : ISearchFolder
    {
        private readonly string m_title;
        private readonly List<ISearchFolder> m_children = new List<ISearchFolder>();
        private string m_fullDisplayName;

        public VirtualFolder(string title, IProvider baseProvider, ISearchFolder baseFolder, UserAction? userAction, string searchFilter)
        {
            m_title = title;
            BaseProvider = baseProvider;
            BaseFolder = baseFolder;
            UserAction = userAction;
            SearchFilter = searchFilter;
        }

        public IProvider BaseProvider { get; set; }
        public ISearchFolder BaseFolder { get; set; }
        public UserAction? UserAction { get; private set; }
        /// <summary>A query term added to every search of this folder, e.g. "owner_nickname:x".</summary>
        public string SearchFilter { get; set; }
        public List<ISearchFolder> MultipleSearchFolders { get; set; }

        public string Title { get { return m_title; } }

        public string FullDisplayName
        {
            get { return m_fullDisplayName ?? m_title; }
            set { m_fullDisplayName = value; }
        }

        public string Path
        {
            get { return (BaseFolder != null) ? BaseFolder.Path : FullDisplayName; }
        }

        public bool HasChildren { get { return m_children.Count > 0; } }

        public ISearchResultItem SearchResultItem { get { return (BaseFolder != null) ? BaseFolder.SearchResultItem : null; } }

        public ISearchFolderManipulator Manipulator { get { return null; } }

        public IEnumerable<ISearchFolder> Subfolders { get { return m_children; } }

        public ISearchFolder FindSubfolder(string relativePath)
        {
            return m_children.FirstOrDefault(child => string.Equals(child.Title, relativePath, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Adds folder as a child; a folder of another provider is searched through provider.</summary>
        public void AddChild(IProvider provider, ISearchFolder folder)
        {
            m_children.Add(folder as VirtualFolder ?? new VirtualFolder(folder.Title, provider, folder, null, null));
        }
    }

    /// <summary>
    /// Searches virtual folders through the providers behind them; its results keep those providers.
    /// </summary>
    public class HybridProvider : IProvider
    {
        private static readonly Guid kGuid = new Guid("5e0d7c3a-8f4b-4b0c-a1f2-9d3e6b7c8a10");

        /// <summary>The user interface thread's dispatcher, set by the view that owns the provider.</summary>
        public Dispatcher UIThread { get; set; }

        public Guid Guid { get { return kGuid; } }
        public string Title { get { return ""; } }
        public ISearchFolder RootFolder { get { return null; } }
        public bool IsAvailable { get { return true; } }
        public bool IsCheckingAvailability { get { return false; } }
        public string LandingPageTitle { get { return Title; } }
        public string FeatureID { get { return null; } }
        public bool AllowItemsModification { get { return false; } }
        public ISignInController SignInController { get; set; }
        public IFeatureManager FeatureManager { get; set; }
        /// <summary>No item of this provider carries a badge.</summary>
        public object Badge(int badge) { return null; }
        public bool ShowProgressDialog { get { return false; } }
        public string UserNickname { get { return null; } }

        public void InitializeRootPath(string path)
        {
        }

        public ISearchFolder GetFolder(string path)
        {
            return null;
        }

        public ISearch NewSearch(ISearchFolder folder, bool bKeywordSearch)
        {
            return new HybridSearch(folder as VirtualFolder, bKeywordSearch);
        }

        public string GetLocalPath(ISearchResultViewModel item, bool bDownload)
        {
            return item.Provider.GetLocalPath(item, bDownload);
        }

        public string GetLocalPath(ISearchResultViewModel item, bool bDownload, Func<long, long, bool> progress)
        {
            return item.Provider.GetLocalPath(item, bDownload, progress);
        }

        public bool GetLocalPaths(SearchList<ISearchResultViewModel> items)
        {
            return items.All(item => GetLocalPath(item, true) != null);
        }

        public bool Download(ISearchResultViewModel item)
        {
            return item.Provider.Download(item);
        }

        // Its results keep their own providers, which answer these.
        public bool SupportsFlag { get { return false; } }
        public bool SupportsSharing { get { return false; } }
        public bool SupportsRating { get { return false; } }
        public bool SupportsHide { get { return false; } }
        public bool SupportsFavorites { get { return false; } }
    }

    /// <summary>
    /// Runs, one after another, a search of the base provider over each folder the virtual folder
    /// stands for, and gathers their results.
    /// </summary>
    public class HybridSearch : ThreadedSearch
    {
        private readonly VirtualFolder m_folder;
        private readonly bool m_bKeywordSearch;

        public HybridSearch(VirtualFolder folder, bool bKeywordSearch)
        {
            m_folder = folder;
            m_bKeywordSearch = bKeywordSearch;
        }

        public override void OnSearch(object sender, DoWorkEventArgs e)
        {
            if (m_folder == null || m_folder.BaseProvider == null)
                return;
            IEnumerable<ISearchFolder> folders = m_folder.MultipleSearchFolders ?? new List<ISearchFolder> { m_folder.BaseFolder ?? m_folder.BaseProvider.RootFolder };
            string keywords = (Keywords == null || Keywords == "*.*") ? m_folder.SearchFilter : (m_folder.SearchFilter + " " + Keywords).Trim();
            foreach (ISearchFolder folder in folders.Where(f => f != null))
            {
                ISearch search = m_folder.BaseProvider.NewSearch(folder, m_bKeywordSearch || m_folder.SearchFilter != null);
                search.Keywords = keywords ?? Keywords;
                search.Recursive = Recursive;
                search.IncludeFolders = IncludeFolders;
                search.IncludeNonBrowsable = IncludeNonBrowsable;
                search.MaxNumResultsToGet = MaxNumResultsToGet;
                search.AssetFilterList = AssetFilterList;
                search.SubTypeFilterList = SubTypeFilterList;
                using (ManualResetEvent done = new ManualResetEvent(false))
                {
                    search.SearchCompleted += (s, args) => done.Set();
                    search.StartSearch(true);
                    while (!done.WaitOne(100))
                    {
                        if (IsCancelled)
                        {
                            search.StopSearch();
                            return;
                        }
                    }
                }
                foreach (ISearchResultViewModel result in search.Results.ToList())
                    AddResult(result, 0);
            }
        }
    }
}
