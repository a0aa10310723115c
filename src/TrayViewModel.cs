using System;
using System.Windows.Controls;
using System.IO;
using Cyrofen.Utilities;
using CrlInterop;

namespace Connect
{
    /// <summary>
    /// This class encapsulates the business logic for the Library, adding notification changes for the View
    /// </summary>
    public class TrayViewModel : PropertyChangeNotifier
    {
        private bool m_IsRenaming = false;
        private bool m_bVisible;
        private Providers.SyncStatus syncStatus;

        /// <summary>
        /// A watcher on the tray folder cannot report the tray's own rename, so a second watcher on
        /// the parent folder filters for this tray's name.
        /// </summary>
        private FileSystemWatcher m_TrayFolderWatcher = new FileSystemWatcher();
        private FileSystemWatcher m_ParentFolderWatcher = new FileSystemWatcher();

        /// <summary>
        /// Starts watching at once. The sync status is asked of the sync manager only for trays
        /// under the tray root; other trays get NotSynced. With no sync manager, the status keeps
        /// its default value.
        /// </summary>
        public TrayViewModel(string trayFolderPath, bool bVisible)
        {
            Model = new CrlInterop.Tray(trayFolderPath);
            Visible = bVisible;
            ListenForChanges(true);
            if (AppPrefsVM.GetInstance().SyncManager != null)
            {
                if (IsSyncEnabled)
                {
                    syncStatus = AppPrefsVM.GetInstance().SyncManager.GetSyncStatus(trayFolderPath);
                }
                else
                {
                    syncStatus = Providers.SyncStatus.NotSynced;
                }
            }
        }

        /// <summary>
        /// Stops and unhooks both watchers, then drops them. ListenForChanges returns early once
        /// the tray watcher is null, so later calls do nothing.
        /// </summary>
        protected override void OnDispose()
        {
            ListenForChanges(false);
            m_TrayFolderWatcher = null;
            m_ParentFolderWatcher = null;             
        }


        ///Model
        public CrlInterop.Tray Model
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this library is visible or not.
        /// Used by the shell tray expander for a menu item in the context pop-up.
        /// </summary>
        public bool Visible
        {
            get
            {
                return m_bVisible;
            }

            set
            {
                m_bVisible = value;
                NotifyPropertyChanged("Visible");
            }
        }

        /// <summary>
        /// The name of the underlying tray
        /// </summary>
        public string Name
        {
            get { return Model.Name; }
        }

        public Providers.SyncStatus SyncStatus
        {
            get
            {
                return syncStatus;
            }
            set
            {
                // Trays outside the tray root always store NotSynced, whatever is assigned. Only
                // CloudSyncStatusIcon is notified.
                syncStatus = IsSyncEnabled ? value : Providers.SyncStatus.NotSynced;
                NotifyPropertyChanged("CloudSyncStatusIcon");
            }
        }

        /// <summary>
        /// Stores the new name for the tray that is in the middle of being renamed.
        /// </summary>
        public String RenamingName { get; set; }

        /// <summary>
        /// Can it be synced?  Refers to whether it is in the TrayRootDirectory
        /// </summary>
        public bool IsSyncEnabled
        {
            get
            {
                // This is a case-sensitive prefix test on the path string. With a root of
                // C:\Trays, C:\Trays\Work counts but c:\trays\Work does not.
                return (AppPrefsVM.GetInstance().SyncManager != null &&
                   Model.Path.StartsWith(AppPrefs.GetInstance().TrayRootDirectory));
            }
        }

        public String CloudSyncStatusIcon
        {
            get
            {
                // Returns null when there is no sync manager. Any status without its own icon
                // falls back to the error icon.
                if (AppPrefsVM.GetInstance().SyncManager != null)
                {
                    switch (SyncStatus)
                    {
                        case Providers.SyncStatus.NotSynced:
                            return "pack://application:,,,/Connect;component/Resources/NotSynced.ico";
                        case Providers.SyncStatus.Synced:
                            return "pack://application:,,,/Connect;component/Resources/Synced.ico";
                        case Providers.SyncStatus.Syncing:
                            return "pack://application:,,,/Connect;component/Resources/Syncing.ico";
                        case Providers.SyncStatus.SyncError:
                            return "pack://application:,,,/Connect;component/Resources/SyncError.ico";
                        default:
                            return "pack://application:,,,/Connect;component/Resources/SyncError.ico";
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // needed for databinding, but the value doesn't get set here.  it's a readonlyproperty
            }
        }

        /// <summary>
        /// The tray is read only (if it can't write to model.path)
        /// </summary>
        public bool IsReadOnly
        {
            get { return Model.IsReadOnly; }
        }

        public bool IsRenaming
        {
            get
            {
                return m_IsRenaming;
            }

            set
            {
                if (!m_IsRenaming && value)
                {
                    // just starting the rename mode
                    RenamingName = Name;
                    NotifyPropertyChanged("RenamingName");
                }
                if (m_IsRenaming && !value)
                {
                    // check if it's a real rename, i.e. not just cancel
                    if (RenamingName != null && RenamingName != Name)
                    {
                        // The watchers are stopped around the rename so the folder change is not
                        // handled as an outside change. They are then set up again on whatever
                        // path the model reports afterwards.
                        ListenForChanges(false);
                        try
                        {
                            Model.Rename(RenamingName);
                        }
                        finally
                        {
                            ListenForChanges(true);
                        }
                        RenamingName = null;
                        NotifyPropertyChanged("Name");                        
                        AppPrefsVM.GetInstance().SaveTrayOrder();
                    }
                }
                // The flag changes only after the rename, so if Rename throws, IsRenaming stays
                // true.
                m_IsRenaming = value;
                NotifyPropertyChanged("IsRenaming");
            }
        }

        public void ListenForChanges(bool bListen)
        {
            // The watcher is null only after OnDispose.
            if (m_TrayFolderWatcher == null) return;

            // Checking EnableRaisingEvents keeps the handlers from being added twice while
            // listening.
            if (bListen)
            {
                // make sure the watchers aren't already watching
                if (!m_TrayFolderWatcher.EnableRaisingEvents)
                {
                    try
                    {
                        // If the tray folder is missing, both watchers stay off; a later call with
                        // true tries again.
                        if (Model.Exists)
                        {
                            // setup our tray watcher.  Will not receive events for renames, since the the folder path changes
                            m_TrayFolderWatcher.Path = Model.Path;
                            // An empty filter watches every file in the tray folder.
                            m_TrayFolderWatcher.Filter = "";
                            m_TrayFolderWatcher.NotifyFilter = NotifyFilters.FileName |
                                NotifyFilters.Attributes |
                                NotifyFilters.LastWrite;
                            m_TrayFolderWatcher.Changed += OnChanged;
                            m_TrayFolderWatcher.Deleted += OnChanged;
                            m_TrayFolderWatcher.EnableRaisingEvents = true;

                            // setup our tray parent folder watcher, to watch for renames of this tray
                            m_ParentFolderWatcher.Path = Path.GetDirectoryName(Model.Path);
                            m_ParentFolderWatcher.Filter = Path.GetFileName(Model.Name);
                            m_ParentFolderWatcher.NotifyFilter = NotifyFilters.FileName
                                | NotifyFilters.DirectoryName;
                            m_ParentFolderWatcher.Renamed += OnTrayRenamed;
                            m_ParentFolderWatcher.EnableRaisingEvents = true;
                        }
                    }
                    catch (Exception)
                    {
                        // directory doesn't exist (sub-directories)
                    }
                }
            }
            else
            {
                // Removing handlers that were never added has no effect, so stopping is harmless
                // even if listening never started.
                m_TrayFolderWatcher.Changed -= OnChanged;
                m_TrayFolderWatcher.Deleted -= OnChanged;
                m_TrayFolderWatcher.EnableRaisingEvents = false;

                m_ParentFolderWatcher.Renamed -= OnTrayRenamed;
                m_ParentFolderWatcher.EnableRaisingEvents = false;
            }
        }

        private void OnChanged(object source, FileSystemEventArgs e)
        {
            // The extension is empty for names without one; for example, "notes" gives "" and
            // passes both tests. The ~ test applies only to the extension, so "a.txt~" is skipped.
            string sLowerFile = Path.GetExtension(e.Name).ToLower();
            if (string.Compare(sLowerFile, ".tmp", true) == 0 || sLowerFile.EndsWith("~"))
            {
                // ignore tmp files.  We don't use it anyway, and can get changed notifications for
                // temporary files during zipping or unzipping.
            }
            else
            {
                // A change to a .tray file may change write access, so IsReadOnly is read again.
                if (string.Compare(sLowerFile, ".tray", true) == 0)
                {
                    NotifyPropertyChanged("IsReadOnly");
                }

                // need to update if its the updated tray is the active one
                if (this == AppPrefsVM.GetInstance().ActiveTray)
                {
                    AppPrefsVM.GetInstance().NotifyPropertyChanged("ActiveTray");
                }
            }
        }


        private void OnTrayRenamed(object source, RenamedEventArgs e)
        {
            // The paths are compared case-insensitively. Renames of other entries in the parent
            // folder are ignored.
            if (string.Compare(Model.Path, e.OldFullPath, true) == 0)
            {
                ListenForChanges(false);
                Model = new CrlInterop.Tray(e.FullPath);
                ListenForChanges(true);
                NotifyPropertyChanged("Name");
            }
        }
    }


    public class TrayOrder : System.Collections.ObjectModel.ObservableCollection<TrayViewModel>
    {
    }
}
