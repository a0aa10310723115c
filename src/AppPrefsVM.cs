using System;
using System.IO;
using System.Linq;
using Providers;

namespace Connect
{
    /// <summary>
    /// The view-model the newer views use over the preferences: the same AppPrefs data under the
    /// names those views bind.
    /// </summary>
    public class AppPrefsVM
    {
        private static readonly AppPrefsVM s_instance = new AppPrefsVM();

        public static AppPrefsVM GetInstance()
        {
            return s_instance;
        }

        public LibraryCollection LibraryListViewModel
        {
            get { return AppPrefs.GetInstance().Libraries; }
        }

        public LibraryCollection Folders
        {
            get { return AppPrefs.GetInstance().Folders; }
        }

        public LibraryCollection FavoriteFolders
        {
            get { return AppPrefs.GetInstance().Favorites; }
        }

        public Folder FindFolderViewModel(SearchableCollection folders, Guid providerGuid, string path)
        {
            return FindFolderViewModelHelper(folders, providerGuid, path);
        }

        /// <summary>
        /// The folder named path (its path or full display name) of provider providerGuid (any
        /// provider for Guid.Empty) in folders or, through the folders that hold it, below them;
        /// null when there is none.
        /// </summary>
        public static Folder FindFolderViewModelHelper(SearchableCollection folders, Guid providerGuid, string path)
        {
            if (folders == null || path == null)
                return null;
            foreach (Folder folder in folders.OfType<Folder>())
            {
                if (folder is PlaceHolderFolder || (providerGuid != Guid.Empty && folder.Guid != providerGuid))
                    continue;
                string name = folder.FullDisplayName;
                if (string.Compare(folder.Path, path, StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(name, path, StringComparison.OrdinalIgnoreCase) == 0)
                    return folder;
                if (folder.IsEqualOrChildPath(path) || (name != null && path.StartsWith(name + @"\", StringComparison.OrdinalIgnoreCase)))
                {
                    folder.LoadChildren();
                    Folder found = FindFolderViewModelHelper(folder.Children, providerGuid, path);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        #region Trays

        private readonly TrayOrder m_trayOrder = new TrayOrder();

        /// <summary>
        /// The cloud sync service; null when there is none, and trays are then not synced.
        /// </summary>
        public ISyncManager SyncManager { get; set; }

        /// <summary>
        /// The folder trays: the tray root's sub-folders.
        /// </summary>
        public TrayOrder TrayOrder
        {
            get { return m_trayOrder; }
        }

        public TrayViewModel ActiveTray { get; set; }

        /// <summary>
        /// Lists the tray root's sub-folders again as the trays, by name; no tray is active then.
        /// </summary>
        public void LoadTrays()
        {
            foreach (TrayViewModel tray in m_trayOrder)
                tray.Dispose();
            m_trayOrder.Clear();
            ActiveTray = null;
            string root = AppPrefs.GetInstance().TrayRootDirectory;
            if (Directory.Exists(root))
            {
                foreach (string folder in Directory.GetDirectories(root).OrderBy(folder => folder, StringComparer.OrdinalIgnoreCase))
                    m_trayOrder.Add(new TrayViewModel(folder, true));
            }
            NotifyPropertyChanged("ActiveTray");
        }

        /// <summary>
        /// The trays follow their folders' names, so the preferences are all there is to save.
        /// </summary>
        public void SaveTrayOrder()
        {
            SavePrefs(false);
        }

        #endregion

        public void SavePrefs(bool bAsync)
        {
            AppPrefs.GetInstance().Save();
        }

        public void NotifyPropertyChanged(string strProperty)
        {
            AppPrefs.GetInstance().NotifyPropertyChanged(strProperty);
        }

        /// <summary>
        /// A library's tray sync was switched: it is saved, and the views that list libraries told.
        /// </summary>
        public void NotifyLibraryTraySyncChanged(Library library)
        {
            AppPrefs.GetInstance().Save();
            AppPrefs.GetInstance().NotifyPropertyChanged("Libraries");
        }
    }
}
