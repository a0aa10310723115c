using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Providers;

namespace Connect
{
    /// <summary>
    /// A folder of a provider as the trees, the address bar and the results show it. Its
    /// sub-folders are listed through the provider on demand.
    /// </summary>
    public class Folder : Library
    {
        private ISearchFolder m_searchFolder;
        private string m_path;
        private string m_storedTitle;
        private Folder m_parent;
        private SearchableCollection m_children;
        private bool m_bChildrenLoaded = false;
        private bool m_bIsExpanded = false;

        public Folder()
        {
        }

        public Folder(IProvider provider, ISearchFolder searchFolder)
            : base(provider)
        {
            m_searchFolder = searchFolder;
        }

        /// <summary>
        /// The provider's folder; a folder read back from the preferences finds it from its path.
        /// </summary>
        public ISearchFolder SearchFolder
        {
            get
            {
                if (m_searchFolder == null && m_path != null && Provider != null)
                    m_searchFolder = Provider.GetFolder(m_path);
                return m_searchFolder;
            }
        }

        public string Path
        {
            get { return (m_searchFolder != null) ? m_searchFolder.Path : m_path; }
            set
            {
                m_path = value;
                m_searchFolder = null;
                NotifyPropertyChanged("Path");
            }
        }

        /// <summary>
        /// The title the user gave the folder, or null.
        /// </summary>
        public string StoredTitle
        {
            get { return m_storedTitle; }
            set
            {
                m_storedTitle = value;
                NotifyPropertyChanged("Title");
            }
        }

        public override string Title
        {
            get
            {
                if (m_storedTitle != null)
                    return m_storedTitle;
                return (SearchFolder != null) ? SearchFolder.Title : m_path;
            }
        }

        public string FullDisplayName
        {
            get { return (SearchFolder != null) ? SearchFolder.FullDisplayName : m_path; }
        }

        public override bool IsAvailable
        {
            get { return base.IsAvailable && SearchFolder != null; }
        }

        public ImageSource Icon
        {
            get { return new BitmapImage(new Uri("pack://application:,,,/Connect;component/Resources/Folder.png", UriKind.Absolute)); }
        }

        /// <summary>
        /// The icon is the stock folder image, which a dark theme may invert.
        /// </summary>
        public bool CanInvert
        {
            get { return true; }
        }

        public Folder Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        /// <summary>
        /// True for a folder at the top of its tree.
        /// </summary>
        public bool IsRoot
        {
            get { return m_parent == null; }
        }

        /// <summary>
        /// Whether a tree shows the folder opened; opening it lists its sub-folders.
        /// </summary>
        public bool IsExpanded
        {
            get { return m_bIsExpanded; }
            set
            {
                m_bIsExpanded = value;
                if (value)
                    LoadChildren();
                NotifyPropertyChanged("IsExpanded");
            }
        }

        public bool IsUNC
        {
            get { return Path != null && Path.StartsWith(@"\\"); }
        }

        /// <summary>
        /// True for the network itself or one server on it (\\ or \\server), which hold no files.
        /// </summary>
        public bool IsRootNetworkPath
        {
            get { return IsUNC && Path.Substring(2).TrimEnd('\\').IndexOf('\\') < 0; }
        }

        /// <summary>
        /// True for the local provider's root, the computer that holds the drives.
        /// </summary>
        public bool IsMyComputerPath
        {
            get { return SearchFolder is MyComputerFolder; }
        }

        /// <summary>
        /// The same folder: of the same provider, at the same path (a folder read back from the
        /// preferences and one of a tree are then one).
        /// </summary>
        public override bool Equals(object obj)
        {
            Folder other = obj as Folder;
            return other != null && other.GetType() == GetType() && other.Guid == Guid &&
                string.Equals(other.Path, Path, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return Guid.GetHashCode() ^ StringComparer.OrdinalIgnoreCase.GetHashCode(Path ?? "");
        }

        /// <summary>
        /// True when strPath is this folder or lies inside it.
        /// </summary>
        public bool IsEqualOrChildPath(string strPath)
        {
            string path = Path;
            if (strPath == null || path == null)
                return false;
            if (path.Length == 0 || string.Compare(strPath, path, StringComparison.OrdinalIgnoreCase) == 0)
                return true;
            string parent = path.EndsWith(@"\") || path.EndsWith("/") ? path : path + System.IO.Path.DirectorySeparatorChar;
            return strPath.StartsWith(parent, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The sub-folders. Until they are loaded a folder that has some holds one placeholder, so
        /// that a tree shows it as expandable.
        /// </summary>
        public SearchableCollection Children
        {
            get
            {
                if (m_children == null)
                {
                    m_children = new SearchableCollection();
                    InitializeChildren();
                }
                return m_children;
            }
        }

        protected virtual void InitializeChildren()
        {
            if (SearchFolder != null && SearchFolder.HasChildren)
                m_children.Add(new PlaceHolderFolder());
        }

        /// <summary>
        /// Lists the sub-folders through the provider, once.
        /// </summary>
        public void LoadChildren()
        {
            if (!m_bChildrenLoaded)
                SetChildren(ListChildren());
        }

        /// <summary>
        /// Lists the sub-folders on a background thread, then fills Children and calls handler
        /// with this folder as the result. The wait cursor shows meanwhile; handler clears it.
        /// </summary>
        public void LoadChildrenAsynchronously(RunWorkerCompletedEventHandler handler)
        {
            BackgroundWorker worker = new BackgroundWorker();
            List<ISearchFolder> found = null;
            worker.DoWork += (sender, e) =>
            {
                found = ListChildren();
                e.Result = this;
            };
            worker.RunWorkerCompleted += (sender, e) =>
            {
                if (e.Error == null)
                    SetChildren(found);
            };
            worker.RunWorkerCompleted += handler;
            Mouse.OverrideCursor = Cursors.Wait;
            worker.RunWorkerAsync();
        }

        private List<ISearchFolder> ListChildren()
        {
            List<ISearchFolder> found = new List<ISearchFolder>();
            if (SearchFolder != null)
                found.AddRange(SearchFolder.Subfolders);
            return found;
        }

        private void SetChildren(List<ISearchFolder> found)
        {
            if (m_bChildrenLoaded)
                return;
            Children.Clear();
            foreach (ISearchFolder child in found)
            {
                Folder folder = new Folder(Provider, child);
                folder.Parent = this;
                m_children.Add(folder);
            }
            m_bChildrenLoaded = true;
        }
    }
}
