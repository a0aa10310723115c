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
        /// <summary>The title the libraries landing page groups the provider's content under.</summary>
        string LandingPageTitle { get; }
        ISearchFolder RootFolder { get; }
        bool IsAvailable { get; }
        bool IsCheckingAvailability { get; }
        ISearchFolder GetFolder(string path);
        /// <summary>Roots the provider at the folder (e.g. content found at another place).</summary>
        void InitializeRootPath(string path);
        ISearch NewSearch(ISearchFolder folder, bool bKeywordSearch);
        string GetLocalPath(ISearchResultViewModel item, bool bDownload);
        string GetLocalPath(ISearchResultViewModel item, bool bDownload, Func<long, long, bool> progress);
        bool GetLocalPaths(SearchList<ISearchResultViewModel> items);
    }

    /// <summary>A folder of a provider.</summary>
    public interface ISearchFolder
    {
        string Path { get; }
        string Title { get; }
        string FullDisplayName { get; }
        bool HasChildren { get; }
        /// <summary>The folders directly under this one.</summary>
        IEnumerable<ISearchFolder> GetChildren();
    }

    /// <summary>One search over a folder, run in the background.</summary>
    public interface ISearch
    {
        string Keywords { get; set; }
        bool Recursive { get; set; }
        bool IncludeFolders { get; set; }
        bool IncludeNonBrowsable { get; set; }
        int MaxNumResultsToGet { get; set; }
        List<AssetType> AssetFilterList { get; set; }
        double Progress { get; }
        SearchList<ISearchResultViewModel> Results { get; }
        event EventHandler<EventArgs> ProgressChanged;
        event EventHandler<EventArgs> SearchCompleted;
        void StartSearch(bool bClearResults);
        void StopSearch();
    }

    /// <summary>The data of one found item.</summary>
    public interface ISearchResult
    {
        string Title { get; }
        string URI { get; }
        long FileSize { get; }
        bool IsFolder { get; }
        AssetType AssetType { get; }
        AssetSubType AssetSubType { get; }
    }

    /// <summary>A found item as the result lists show it.</summary>
    public interface ISearchResultViewModel : INotifyPropertyChanged
    {
        IProvider Provider { get; }
        ISearchResult Model { get; }
        string Title { get; }
    }

    /// <summary>The list a search fills.</summary>
    public class SearchList<T> : System.Collections.ObjectModel.ObservableCollection<T>
    {
    }
}
