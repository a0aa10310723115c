// Stands in for the search-provider library (Providers): the found items.
using System.ComponentModel;
using System.IO;

namespace Providers
{
    /// <summary>A file or folder found on disk.</summary>
    public class FileSystemResult : ISearchResult
    {
        private readonly string m_path;

        public FileSystemResult(string path)
        {
            m_path = path;
        }

        public string Title { get { return Path.GetFileName(m_path); } }
        public string URI { get { return m_path; } }
        public bool IsFolder { get { return Directory.Exists(m_path); } }
        public AssetType AssetType { get { return AssetType.Unknown; } }
        public AssetSubType AssetSubType { get { return AssetSubType.None; } }

        public long FileSize
        {
            get { return File.Exists(m_path) ? new FileInfo(m_path).Length : 0; }
        }
    }

    /// <summary>A found item with the provider that found it.</summary>
    public class SearchResultViewModel : ISearchResultViewModel
    {
        private readonly IProvider m_provider;
        private readonly ISearchResult m_model;

        public SearchResultViewModel(IProvider provider, ISearchResult model)
        {
            m_provider = provider;
            m_model = model;
        }

        public IProvider Provider { get { return m_provider; } }
        public ISearchResult Model { get { return m_model; } }
        public string Title { get { return m_model.Title; } }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
