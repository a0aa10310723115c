// Stands in for the search-provider library (Providers): the contracts its callers use.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Providers
{
    /// <summary>A source of searchable content (the file system, online content...).</summary>
    public interface IProvider
    {
        Guid Guid { get; }
        string Title { get; }
        ISearchFolder RootFolder { get; }
        bool IsAvailable { get; }
        bool IsCheckingAvailability { get; }
        ISearchFolder GetFolder(string path);
        ISearch NewSearch(ISearchFolder folder, bool bKeywordSearch);
        /// <summary>The title of the landing page group the provider's content shows under.</summary>
        string LandingPageTitle { get; }
        /// <summary>Moves the provider's root to path (installed content found elsewhere).</summary>
        void InitializeRootPath(string path);
        string FeatureID { get; }
        bool AllowItemsModification { get; }
        /// <summary>Signs the user in to the provider's service; null when it needs none.</summary>
        ISignInController SignInController { get; set; }
        /// <summary>Answers which features the program offers; null until the program hands it over.</summary>
        IFeatureManager FeatureManager { get; set; }
        /// <summary>The image shown over an item for its badge number; null for none.</summary>
        object Badge(int badge);
        /// <summary>True when fetching items is slow enough to show a progress dialog.</summary>
        bool ShowProgressDialog { get; }
        /// <summary>The signed-in user's nickname, or null.</summary>
        string UserNickname { get; }
        /// <summary>The item's local file, fetched first when bDownload; null when there is none.</summary>
        string GetLocalPath(ISearchResultViewModel item, bool bDownload = false);
        string GetLocalPath(ISearchResultViewModel item, bool bDownload, Func<long, long, bool> progress);
        bool GetLocalPaths(SearchList<ISearchResultViewModel> items);
        /// <summary>Fetches the item again into its local path; true when it is there.</summary>
        bool Download(ISearchResultViewModel item);
        bool SupportsFlag { get; }
        bool SupportsSharing { get; }
        bool SupportsRating { get; }
        bool SupportsHide { get; }
        bool SupportsFavorites { get; }
    }

    /// <summary>A folder of a provider.</summary>
    public interface ISearchFolder
    {
        string Path { get; }
        string Title { get; }
        string FullDisplayName { get; }
        bool HasChildren { get; }
        /// <summary>The folders directly under this one.</summary>
        IEnumerable<ISearchFolder> Subfolders { get; }
        /// <summary>The folder at relativePath below this one, or null.</summary>
        ISearchFolder FindSubfolder(string relativePath);
        /// <summary>The item behind the folder, or null.</summary>
        ISearchResultItem SearchResultItem { get; }
        /// <summary>What changes the folder's content, or null when it cannot be changed.</summary>
        ISearchFolderManipulator Manipulator { get; }
    }

    /// <summary>The model of a folder of online content listed among found items.</summary>
    public interface WebItemFolder : ISearchResult, ISearchFolder
    {
    }

    /// <summary>One search over a folder, run in the background.</summary>
    public interface ISearch
    {
        string Keywords { get; set; }
        CrlInterop.SortOrder SortOrder { get; set; }
        bool Recursive { get; set; }
        bool IncludeFolders { get; set; }
        bool IncludeNonBrowsable { get; set; }
        int MaxNumResultsToGet { get; set; }
        List<AssetType> AssetFilterList { get; set; }
        List<AssetSubType> SubTypeFilterList { get; set; }
        bool Running { get; }
        double Progress { get; }
        SearchList<ISearchResultViewModel> Results { get; }
        event EventHandler<EventArgs> ProgressChanged;
        event EventHandler<EventArgs> SearchCompleted;
        void StartSearch(bool bClearResults);
        void StopSearch();
        /// <summary>While on, changes in the searched folder run the search again.</summary>
        void ListenForChanges(bool bListen);
    }

    /// <summary>The data of one found item.</summary>
    public interface ISearchResult
    {
        string Title { get; }
        string URI { get; }
        string FileName { get; }
        long FileSize { get; }
        Guid ProviderID { get; }
        /// <summary>True for a watermarked preview (comp) of content not bought.</summary>
        bool IsComp { get; }
        int Badge { get; }
        string WebsiteUrl { get; }
        IDictionary<string, object> Metadata { get; }
        bool IsFolder { get; }
        AssetType AssetType { get; }
        AssetSubType AssetSubType { get; }
        /// <summary>The item's id with the service that provides it.</summary>
        string ProviderItemID { get; }
        string AssetClass { get; }
        string Description { get; }
        string List_Price_Formatted { get; }
        /// <summary>The user's vote: 1 up, -1 down, 0 none.</summary>
        int UserVote { get; set; }
        int TotalNumberVotes { get; set; }
        /// <summary>Sets TotalNumberVotes back to the total the provider reported.</summary>
        void ResetTotalNumberVotes();
        bool IsUserFavorite { get; set; }
        int TotalNumberFavorites { get; set; }
        bool IsDownloaded { get; set; }
        bool ShowNewIcon { get; set; }
        bool IsPurchased { get; set; }
        void GetProperties(out ItemProperties props);
        /// <summary>Applies the edited properties (a new name); true when the item changed.</summary>
        bool ModifyProperties(ItemProperties props);
    }

    /// <summary>The item behind a folder: a found item under its older name.</summary>
    public interface ISearchResultItem : ISearchResult
    {
    }

    /// <summary>What changes a folder's content.</summary>
    public interface ISearchFolderManipulator
    {
    }

    /// <summary>A found item as the result lists show it.</summary>
    public interface ISearchResultViewModel : INotifyPropertyChanged
    {
        IProvider Provider { get; }
        ISearchResult Model { get; }
        string Title { get; }
        string URI { get; }
        /// <summary>The item that the commands act on (the item itself, or the one it stands for).</summary>
        ISearchResultViewModel ItemForSCI { get; }
        /// <summary>The item's local file, or null when it has none yet.</summary>
        string TargetPath { get; }
        /// <summary>For a shortcut, the path it points at; otherwise null.</summary>
        string ShortCutTargetPath { get; }
        bool CanNavigateTo { get; }
        bool CanAddToFavorites { get; }
        bool AllowModification { get; }
        bool SupportsActionPopup { get; }
        bool IsBeingCut { get; set; }
    }

    /// <summary>The list a search fills.</summary>
    public class SearchList<T> : System.Collections.ObjectModel.ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items)
                Add(item);
        }
    }

    /// <summary>The cloud sync service (absent here): the sync state of a tray folder.</summary>
    public interface ISyncManager
    {
        SyncStatus GetSyncStatus(string path);
    }
}
