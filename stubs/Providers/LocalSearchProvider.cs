// Stands in for the search-provider library (Providers): the provider over the local file system.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Providers
{
    /// <summary>
    /// Browses and searches the folders of this computer. Its root is the computer (the drives).
    /// </summary>
    public class LocalSearchProvider : IProvider, IWindowsDesktopSearch
    {
        internal static readonly Guid kGuid = new Guid("a3c5b1f2-5b7e-4f0e-9d61-2f6c0e8b7d41");
        private readonly ISearchFolder m_rootFolder = new MyComputerFolder();

        public Guid Guid { get { return kGuid; } }
        public string Title { get { return "Folders"; } }
        public ISearchFolder RootFolder { get { return m_rootFolder; } }
        public bool IsAvailable { get { return true; } }
        public bool IsCheckingAvailability { get { return false; } }
        public string LandingPageTitle { get { return Title; } }
        public string FeatureID { get { return null; } }
        public bool AllowItemsModification { get { return true; } }
        public ISignInController SignInController { get; set; }
        public IFeatureManager FeatureManager { get; set; }
        /// <summary>No item of this provider carries a badge.</summary>
        public object Badge(int badge) { return null; }
        public bool ShowProgressDialog { get { return false; } }
        public string UserNickname { get { return null; } }

        /// <summary>The computer is the root; it does not move.</summary>
        public void InitializeRootPath(string path)
        {
        }

        /// <summary>The folder at path (which need not exist), or null for no path.</summary>
        public ISearchFolder GetFolder(string path)
        {
            if (path == null)
                return null;
            if (path.Length == 0)
                return m_rootFolder;
            return new FileSystemFolder(path, false);
        }

        public ISearch NewSearch(ISearchFolder folder, bool bKeywordSearch)
        {
            return new FileSystemSearch(this, folder);
        }

        /// <summary>Local items already are files: their path, or null when the file is gone.</summary>
        public string GetLocalPath(ISearchResultViewModel item, bool bDownload)
        {
            string path = item.Model.URI;
            return (File.Exists(path) || Directory.Exists(path)) ? path : null;
        }

        public string GetLocalPath(ISearchResultViewModel item, bool bDownload, Func<long, long, bool> progress)
        {
            return GetLocalPath(item, bDownload);
        }

        public bool GetLocalPaths(SearchList<ISearchResultViewModel> items)
        {
            return items.All(item => GetLocalPath(item, true) != null);
        }

        /// <summary>A local item is its own file: there when it still exists.</summary>
        public bool Download(ISearchResultViewModel item)
        {
            return GetLocalPath(item, true) != null;
        }

        // Local files are not shared, rated or flagged.
        public bool SupportsFlag { get { return false; } }
        public bool SupportsSharing { get { return false; } }
        public bool SupportsRating { get { return false; } }
        public bool SupportsHide { get { return false; } }
        public bool SupportsFavorites { get { return false; } }

        #region IWindowsDesktopSearch

        /// <summary>The desktop search service is not here: nothing to configure.</summary>
        public void Configure()
        {
        }

        /// <summary>The desktop search service is not here: nothing to download.</summary>
        public void Download(string langDir)
        {
        }

        #endregion
    }

    /// <summary>The desktop-search service the folders landing page offers to set up.</summary>
    public interface IWindowsDesktopSearch
    {
        void Configure();
        void Download(string langDir);
    }

    /// <summary>A folder of the file system.</summary>
    public class FileSystemFolder : ISearchFolder, ISearchFolderManipulator
    {
        private readonly string m_path;

        public FileSystemFolder(string path, bool bIsRoot)
        {
            m_path = path;
        }

        public virtual string Path { get { return m_path; } }

        public virtual string Title
        {
            get
            {
                string name = System.IO.Path.GetFileName(m_path.TrimEnd('\\', '/'));
                return string.IsNullOrEmpty(name) ? m_path : name;
            }
        }

        public virtual string FullDisplayName { get { return m_path; } }

        public virtual bool HasChildren
        {
            get { return Subfolders.Any(); }
        }

        public ISearchResultItem SearchResultItem
        {
            get { return string.IsNullOrEmpty(m_path) ? null : new FileSystemResult(m_path, LocalSearchProvider.kGuid); }
        }

        public ISearchFolderManipulator Manipulator
        {
            get { return this; }
        }

        public ISearchFolder FindSubfolder(string relativePath)
        {
            string path = System.IO.Path.Combine(Path, relativePath);
            return Directory.Exists(path) ? new FileSystemFolder(path, false) : null;
        }

        public virtual IEnumerable<ISearchFolder> Subfolders
        {
            get
            {
                string[] dirs;
                try
                {
                    dirs = Directory.GetDirectories(m_path);
                }
                catch (Exception)
                {
                    // unreadable or missing: no sub-folders
                    return Enumerable.Empty<ISearchFolder>();
                }
                Array.Sort(dirs, StringComparer.OrdinalIgnoreCase);
                return dirs.Select(dir => (ISearchFolder)new FileSystemFolder(dir, false));
            }
        }
    }

    /// <summary>The computer: its children are the ready drives.</summary>
    public class MyComputerFolder : FileSystemFolder
    {
        public MyComputerFolder()
            : base("", true)
        {
        }

        public override string Title { get { return "Computer"; } }
        public override string FullDisplayName { get { return Title; } }

        public override IEnumerable<ISearchFolder> Subfolders
        {
            get
            {
                return DriveInfo.GetDrives().Where(d => d.IsReady)
                    .Select(d => (ISearchFolder)new FileSystemFolder(d.RootDirectory.FullName, false)).ToList();
            }
        }
    }

    /// <summary>The network root (\\). Servers are not enumerated here.</summary>
    public class NetworkFolder : FileSystemFolder
    {
        public NetworkFolder()
            : base(@"\\", true)
        {
        }

        public override string Title { get { return "Network"; } }

        public override IEnumerable<ISearchFolder> Subfolders
        {
            get { return Enumerable.Empty<ISearchFolder>(); }
        }
    }
}
