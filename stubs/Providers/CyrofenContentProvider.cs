// Stands in for the search-provider library (Providers): the online content provider. It browses,
// searches and downloads through the IDigitalAssetManager the program hands it, whose answers are
// category-tree XML (category elements with name and path) and result XML (Asset elements with id,
// name, category, url and size).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using Providers.Helpers;

namespace Providers
{
    public class CyrofenContentProvider : IProvider, ICyrofenContentProvider, INotifyPropertyChanged
    {
        private const int kPageSize = 50;
        private IDigitalAssetManager m_dam;

        public Guid Guid { get { return SearchProviders.kCyrofenContentGuid; } }
        public string Title { get { return "Content"; } }
        public ISearchFolder RootFolder { get { return new ContentFolder(this, null); } }

        /// <summary>True once the program has handed over its digital asset manager.</summary>
        public bool IsAvailable { get { return m_dam != null; } }
        public bool IsCheckingAvailability { get { return false; } }
        public string LandingPageTitle { get { return Title; } }
        public string FeatureID { get { return null; } }
        public bool AllowItemsModification { get { return false; } }
        public ISignInController SignInController { get; set; }
        public IFeatureManager FeatureManager { get; set; }
        /// <summary>No item of this provider carries a badge.</summary>
        public object Badge(int badge) { return null; }
        public bool ShowProgressDialog { get { return true; } }
        /// <summary>Nobody is signed in to the content service here.</summary>
        public string UserNickname { get { return null; } }

        public IDigitalAssetManager DigitalAssetManager
        {
            set
            {
                m_dam = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsAvailable"));
            }
        }

        /// <summary>Raised for IsAvailable when the digital asset manager is handed over.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Where downloaded assets are kept, one sub-folder per category.</summary>
        public string CacheFolder
        {
            get { return s_cacheFolder; }
        }

        internal static readonly string s_cacheFolder = Path.Combine(Path.GetTempPath(), "ConnectContent");

        /// <summary>The content is the service's; its root does not move.</summary>
        public void InitializeRootPath(string path)
        {
        }

        /// <summary>The category at path ("" the root), or null when the tree has none.</summary>
        public ISearchFolder GetFolder(string path)
        {
            if (path == null || m_dam == null)
                return null;
            if (path.Length == 0)
                return RootFolder;
            XmlElement category = m_dam.CategoryTree.SelectNodes("//category").Cast<XmlElement>()
                .FirstOrDefault(c => string.Equals(c.GetAttribute("path"), path.Replace('\\', '/'), StringComparison.OrdinalIgnoreCase));
            return category == null ? null : new ContentFolder(this, category);
        }

        /// <summary>A keyword search over all content, or the listing of the folder's category.</summary>
        public ISearch NewSearch(ISearchFolder folder, bool bKeywordSearch)
        {
            return new ContentSearch(this, bKeywordSearch ? null : folder);
        }

        /// <summary>The downloaded copy of the item; downloads it first when asked to.</summary>
        public string GetLocalPath(ISearchResultViewModel item, bool bDownload)
        {
            string path = ((ContentResult)item.Model).LocalCopy;
            if (!File.Exists(path) && bDownload && m_dam != null)
                m_dam.DownloadAsset(item.Model.URI, true, Path.GetDirectoryName(path));
            return File.Exists(path) ? path : null;
        }

        /// <summary>The downloaded copy of the item, fetched when it is not there yet; progress hears of it once it is in.</summary>
        public string GetLocalPath(ISearchResultViewModel item, bool bDownload, Func<long, long, bool> progress)
        {
            string path = GetLocalPath(item, true);
            if (path != null && progress != null)
                progress(item.Model.FileSize, item.Model.FileSize);
            return path;
        }

        public bool Download(ISearchResultViewModel item)
        {
            return GetLocalPath(item, true) != null;
        }

        // The online asset commands (flag, stop sharing, vote, hide, favourite) are the service's.
        public bool SupportsFlag { get { return true; } }
        public bool SupportsSharing { get { return true; } }
        public bool SupportsRating { get { return true; } }
        public bool SupportsHide { get { return true; } }
        public bool SupportsFavorites { get { return true; } }

        /// <summary>Downloads the items, one call per category; true when every item has its copy.</summary>
        public bool GetLocalPaths(SearchList<ISearchResultViewModel> items)
        {
            if (m_dam != null)
                foreach (IGrouping<string, ISearchResultViewModel> group in items.GroupBy(item => ((ContentResult)item.Model).Category))
                    m_dam.DownloadAssets(string.Join(",", group.Select(item => item.Model.URI)), true, Path.Combine(CacheFolder, group.Key));
            return items.All(item => GetLocalPath(item, false) != null);
        }

        /// <summary>Forgets the downloaded copies, so that they are fetched again.</summary>
        public void ClearCachedData()
        {
            if (Directory.Exists(CacheFolder))
                Directory.Delete(CacheFolder, true);
        }

        /// <summary>The content here has no thumbnails to clear.</summary>
        public void ClearThumbnailCache()
        {
        }

        internal XmlDocument Page(ISearchFolder folder, string keywords, int start, out int total)
        {
            total = 0;
            if (m_dam == null)
                return null;
            return folder == null ? m_dam.Search(keywords, "", start, kPageSize, out total) : m_dam.Browse(folder.Path, "", start, kPageSize, out total);
        }

        internal IEnumerable<XmlElement> Categories(XmlElement parent)
        {
            XmlNode node = parent ?? (m_dam == null ? null : m_dam.CategoryTree.DocumentElement);
            return node == null ? Enumerable.Empty<XmlElement>() : node.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "category");
        }
    }

    /// <summary>A category of the content.</summary>
    public class ContentFolder : ISearchFolder
    {
        private readonly CyrofenContentProvider m_provider;
        private readonly XmlElement m_category;

        public ContentFolder(CyrofenContentProvider provider, XmlElement category)
        {
            m_provider = provider;
            m_category = category;
        }

        public string Path { get { return m_category == null ? "" : m_category.GetAttribute("path"); } }
        public string Title { get { return m_category == null ? m_provider.Title : m_category.GetAttribute("name"); } }
        public string FullDisplayName { get { return m_category == null ? Title : m_provider.Title + "/" + Path; } }
        public bool HasChildren { get { return Subfolders.Any(); } }

        public IEnumerable<ISearchFolder> Subfolders
        {
            get { return m_provider.Categories(m_category).Select(c => (ISearchFolder)new ContentFolder(m_provider, c)).ToList(); }
        }

        public ISearchFolder FindSubfolder(string relativePath)
        {
            return m_provider.GetFolder(m_category == null ? relativePath : Path + "/" + relativePath);
        }

        // A category has no item behind it and is not changed from here.
        public ISearchResultItem SearchResultItem { get { return null; } }
        public ISearchFolderManipulator Manipulator { get { return null; } }
    }

    /// <summary>An asset of the content.</summary>
    public class ContentResult : ISearchResult
    {
        private readonly XmlElement m_asset;

        public ContentResult(XmlElement asset)
        {
            m_asset = asset;
        }

        public string Title { get { return m_asset.GetAttribute("name"); } }
        public string URI { get { return m_asset.GetAttribute("url"); } }
        public string FileName { get { return Title; } }
        public string Category { get { return m_asset.GetAttribute("category"); } }
        /// <summary>Where its downloaded copy is kept.</summary>
        internal string LocalCopy { get { return Path.Combine(CyrofenContentProvider.s_cacheFolder, Category, Title); } }
        public Guid ProviderID { get { return SearchProviders.kCyrofenContentGuid; } }
        public bool IsComp { get { return false; } }
        public int Badge { get { return 0; } }
        public string WebsiteUrl { get { return null; } }
        /// <summary>The service's data on the asset (its attributes), e.g. ipp_internal_name.</summary>
        public IDictionary<string, object> Metadata
        {
            get { return m_asset.Attributes.Cast<XmlAttribute>().ToDictionary(a => a.Name, a => (object)a.Value); }
        }
        public string ProviderItemID { get { return m_asset.GetAttribute("id"); } }
        public string AssetClass { get { return ""; } }
        public string Description { get { return ""; } }
        public string List_Price_Formatted { get { return ""; } }

        // The content folder keeps no votes, favourites or purchases: only the user's own, for this session.
        public int UserVote { get; set; }
        public int TotalNumberVotes { get; set; }
        public void ResetTotalNumberVotes()
        {
            TotalNumberVotes = 0;
        }
        public bool IsUserFavorite { get; set; }
        public int TotalNumberFavorites { get; set; }
        public bool IsDownloaded { get; set; }
        public bool ShowNewIcon { get; set; }
        public bool IsPurchased { get; set; }
        public bool IsFolder { get { return false; } }

        /// <summary>The picture is the downloaded copy's, as a file on disk gets one; until then the program's icon.</summary>
        public void GetProperties(out ItemProperties props)
        {
            props = new ItemProperties();
            props.Name = Title;
            props.Path = URI;
            props.Type = Category;
            props.thumbnailUri = File.Exists(LocalCopy) ? FileSystemResult.GetThumbnailUri(LocalCopy) : "pack://application:,,,/Connect;component/Resources/connect.ico";
        }

        /// <summary>Content items are not renamed.</summary>
        public bool ModifyProperties(ItemProperties props)
        {
            return false;
        }

        /// <summary>The kind its top category names in the plural ("Fills", "Image Lists"), else Unknown.</summary>
        public AssetType AssetType
        {
            get
            {
                string kind = Category.Split('/')[0].Replace(" ", "");
                string name = Enum.GetNames(typeof(AssetType)).FirstOrDefault(n => string.Equals(n + "s", kind, StringComparison.OrdinalIgnoreCase));
                return name == null ? AssetType.Unknown : (AssetType)Enum.Parse(typeof(AssetType), name);
            }
        }
        public AssetSubType AssetSubType { get { return AssetSubType.None; } }

        public long FileSize
        {
            get
            {
                long size;
                return long.TryParse(m_asset.GetAttribute("size"), out size) ? size : 0;
            }
        }
    }

    /// <summary>
    /// Pages through the search or the category listing until all results or the maximum are in,
    /// keeping the kinds in AssetFilterList (all when empty). Started again after stopping at the
    /// maximum with more to come, it goes on with the next ones.
    /// </summary>
    public class ContentSearch : ThreadedSearch
    {
        private readonly CyrofenContentProvider m_provider;
        private readonly ISearchFolder m_folder;
        private int m_next;

        public ContentSearch(CyrofenContentProvider provider, ISearchFolder folder)
        {
            m_provider = provider;
            m_folder = folder;
        }

        public override void OnSearch(object sender, DoWorkEventArgs e)
        {
            // "*.*" (the program's "everything") matches every name.
            string keywords = Keywords == null || Keywords.Trim() == "*.*" ? "" : Keywords;
            int read = m_next, found = 0, total = 0;
            m_next = 0;
            do
            {
                XmlDocument page = m_provider.Page(m_folder, keywords, read, out total);
                List<XmlElement> assets = page == null || page.DocumentElement == null ? new List<XmlElement>()
                    : page.DocumentElement.ChildNodes.OfType<XmlElement>().ToList();
                if (assets.Count == 0)
                    return;
                foreach (XmlElement asset in assets)
                {
                    read++;
                    if (IsCancelled)
                        return;
                    ContentResult result = new ContentResult(asset);
                    if (!Wanted(result.AssetType))
                        continue;
                    found++;
                    AddResult(new WebItemViewModel(m_provider, result), read * 100 / total);
                    if (found == MaxNumResultsToGet)
                    {
                        m_next = read < total ? read : 0;
                        return;
                    }
                }
            }
            while (read < total);
        }

        /// <summary>
        /// Whether AssetFilterList keeps the kind; a photo frame is the picture frame its chooser asks
        /// for (DownloadCmd takes them alike).
        /// </summary>
        private bool Wanted(AssetType type)
        {
            return AssetFilterList == null || AssetFilterList.Count == 0 || AssetFilterList.Contains(type)
                || (type == AssetType.PhotoFrame && AssetFilterList.Contains(AssetType.PictureFrameCPT));
        }
    }
}
