// Stands in for the search-provider library (Providers): the found items.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Cyrofen.Utilities;

namespace Providers
{
    /// <summary>A file or folder found on disk.</summary>
    public class FileSystemResult : ISearchResultItem
    {
        private static readonly Dictionary<string, object> s_noMetadata = new Dictionary<string, object>();
        private readonly string m_path;
        private readonly Guid m_providerID;

        public FileSystemResult(string path, Guid providerID)
        {
            m_path = path;
            m_providerID = providerID;
        }

        /// <summary>The file name; a drive's is its path.</summary>
        public string Title
        {
            get
            {
                string name = Path.GetFileName(m_path);
                return name.Length > 0 ? name : m_path;
            }
        }
        public string URI { get { return m_path; } }
        public string FileName { get { return Path.GetFileName(m_path); } }
        public Guid ProviderID { get { return m_providerID; } }
        public bool IsComp { get { return false; } }
        public int Badge { get { return 0; } }
        public string WebsiteUrl { get { return null; } }
        public IDictionary<string, object> Metadata { get { return s_noMetadata; } }
        public bool IsFolder { get { return Directory.Exists(m_path); } }
        /// <summary>The kind its extension names: a font, a bitmap image or a vector drawing, else Unknown.</summary>
        public AssetType AssetType
        {
            get
            {
                string extension = Path.GetExtension(m_path).ToLowerInvariant();
                if (FontUtils.SupportedFontTypes.Contains(extension, StringComparer.OrdinalIgnoreCase))
                    return AssetType.Font;
                if (s_imageExtensions.Contains(extension))
                    return AssetType.Bitmap;
                return s_vectorExtensions.Contains(extension) ? AssetType.Vector : AssetType.Unknown;
            }
        }
        public AssetSubType AssetSubType { get { return AssetSubType.None; } }
        public string ProviderItemID { get { return m_path; } }
        public string AssetClass { get { return ""; } }
        public string Description { get { return ""; } }
        public string List_Price_Formatted { get { return ""; } }

        // A file has no votes or favourites but the user's own.
        public int UserVote { get; set; }
        public int TotalNumberVotes { get; set; }
        public void ResetTotalNumberVotes()
        {
            TotalNumberVotes = 0;
        }
        public bool IsUserFavorite { get; set; }
        public int TotalNumberFavorites { get; set; }
        public bool IsDownloaded { get; set; } = true;
        public bool ShowNewIcon { get; set; }
        public bool IsPurchased { get; set; }

        public long FileSize
        {
            get { return File.Exists(m_path) ? new FileInfo(m_path).Length : 0; }
        }

        /// <summary>
        /// An image is its own thumbnail; another file shows its associated icon, saved as a picture
        /// in the temporary folder; a folder shows the program's folder picture.
        /// </summary>
        internal static string GetThumbnailUri(string path)
        {
            if (Directory.Exists(path))
                return "pack://application:,,,/Connect;component/Resources/Folder.png";
            if (s_imageExtensions.Contains(Path.GetExtension(path).ToLowerInvariant()))
                return new Uri(path).AbsoluteUri;
            string iconPath = Path.Combine(Path.GetTempPath(), "ConnectIcons", Path.GetExtension(path).TrimStart('.') + ".png");
            Directory.CreateDirectory(Path.GetDirectoryName(iconPath));
            using (System.Drawing.Icon icon = System.Drawing.Icon.ExtractAssociatedIcon(path))
            using (System.Drawing.Bitmap bitmap = icon.ToBitmap())
            {
                bitmap.Save(iconPath, System.Drawing.Imaging.ImageFormat.Png);
            }
            return new Uri(iconPath).AbsoluteUri;
        }

        private static readonly HashSet<string> s_imageExtensions = new HashSet<string> { ".png", ".jpg", ".jpeg", ".bmp", ".gif", ".tif", ".tiff", ".ico" };
        private static readonly HashSet<string> s_vectorExtensions = new HashSet<string> { ".cdr", ".cmx", ".ai", ".svg", ".eps", ".wmf", ".emf", ".des" };

        public void GetProperties(out ItemProperties props)
        {
            props = new ItemProperties();
            props.Name = Title;
            props.Path = m_path;
            props.thumbnailUri = GetThumbnailUri(m_path);
            if (IsFolder)
            {
                DirectoryInfo dir = new DirectoryInfo(m_path);
                props.objType = ItemProperties.ObjectType.otFolder;
                props.Created = dir.CreationTime;
                props.Modified = dir.LastWriteTime;
                try
                {
                    props.SubFilesCount = dir.GetFiles().Length;
                    props.SubFoldersCount = dir.GetDirectories().Length;
                }
                catch (Exception)
                {
                    // unreadable: no counts
                }
            }
            else
            {
                FileInfo file = new FileInfo(m_path);
                props.objType = ItemProperties.ObjectType.otFile;
                props.Type = file.Extension;
                if (file.Exists)
                {
                    props.Size = file.Length;
                    props.Created = file.CreationTime;
                    props.Modified = file.LastWriteTime;
                }
            }
        }

        /// <summary>Renames the file or folder to props.Name.</summary>
        public bool ModifyProperties(ItemProperties props)
        {
            if (props == null || string.IsNullOrEmpty(props.Name) || props.Name == Title)
                return false;
            string target = Path.Combine(Path.GetDirectoryName(m_path), props.Name);
            if (IsFolder)
                Directory.Move(m_path, target);
            else
                File.Move(m_path, target);
            return true;
        }
    }

    /// <summary>A folder found on disk: also the folder itself, so that opening it browses it.</summary>
    public class FileSystemFolderResult : FileSystemResult, ISearchFolder
    {
        private readonly FileSystemFolder m_folder;

        public FileSystemFolderResult(string path, Guid providerID)
            : base(path, providerID)
        {
            m_folder = new FileSystemFolder(path, false);
        }

        public string Path { get { return m_folder.Path; } }
        public string FullDisplayName { get { return m_folder.FullDisplayName; } }
        public bool HasChildren { get { return m_folder.HasChildren; } }
        public IEnumerable<ISearchFolder> Subfolders { get { return m_folder.Subfolders; } }
        public ISearchFolderManipulator Manipulator { get { return m_folder; } }
        public ISearchResultItem SearchResultItem { get { return this; } }

        public ISearchFolder FindSubfolder(string relativePath)
        {
            return m_folder.FindSubfolder(relativePath);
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
        private bool m_bIsBeingCut;

        public string Title { get { return m_model.Title; } }
        public string URI { get { return m_model.URI; } }
        public ISearchResultViewModel ItemForSCI { get { return this; } }
        public string TargetPath { get { return m_provider.GetLocalPath(this, false); } }
        /// <summary>Shortcuts are not resolved here.</summary>
        public string ShortCutTargetPath { get { return null; } }
        /// <summary>Open browses a folder, opens a file on disk and fetches an online asset first.</summary>
        public bool CanNavigateTo { get { return m_model.IsFolder || m_model is ContentResult || File.Exists(m_model.URI); } }
        public bool CanAddToFavorites { get { return m_model.IsFolder; } }
        public bool AllowModification { get { return m_provider.AllowItemsModification; } }
        public bool SupportsActionPopup { get { return true; } }

        public bool IsBeingCut
        {
            get { return m_bIsBeingCut; }
            set
            {
                m_bIsBeingCut = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsBeingCut"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>A file or folder found on disk, with the provider that found it.</summary>
    public class FileSystemItemViewModel : SearchResultViewModel
    {
        public FileSystemItemViewModel(IProvider provider, FileSystemResult model)
            : base(provider, model)
        {
        }
    }

    /// <summary>A found item of an online content provider.</summary>
    public class WebItemViewModel : SearchResultViewModel
    {
        public WebItemViewModel(IProvider provider, ISearchResult model)
            : base(provider, model)
        {
        }
    }
}
