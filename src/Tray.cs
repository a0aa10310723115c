using System;
using System.Xml.Serialization;
using System.IO;
using Cyrofen.Utilities;

namespace Connect
{
    /// <summary>
    /// Object to store the contents of Trays. 
    /// </summary>
    public class Tray : PropertyChangeNotifier
    {
        /// <summary>
        /// Serialized; decides whether the tray appears in the UI list.
        /// </summary>
        bool m_Visible = false;
        string m_RenamingName;

        [XmlIgnore]
        bool m_IsRenaming = false;

        /// <summary>
        /// One-shot timer: it is stopped on its first tick.
        /// </summary>
        [XmlIgnore]
        System.Windows.Threading.DispatcherTimer m_TrayReloadTimer = new System.Windows.Threading.DispatcherTimer();

        [XmlIgnore]
        private System.IO.FileSystemWatcher m_TrayFileWatcher = new System.IO.FileSystemWatcher();

        [XmlIgnore]
        private String m_Path = null;

        /// <summary>
        /// Null means "not yet read from disk"; change events reset it to force a re-read.
        /// </summary>
        [XmlIgnore]
        private bool? m_IsReadOnly = null;


        /// <summary>
        /// Constructor used by XML serializer.
        /// </summary>
        public Tray()
        {
            m_TrayReloadTimer.Tick += new EventHandler(OnTrayReloadTimer);
            m_TrayReloadTimer.Interval = TimeSpan.FromMilliseconds(1000.0);
        }

        /// <summary>
        /// Constructor for in memory Tray.
        /// </summary>
        /// <param name="path">The absolute path of the Tray.</param>
        /// <param name="bVisible">True will add the Tray to the UI list of trays.</param>
        public Tray(string path, bool bVisible) : this()
        {
            FullPath = path;
            Visible = bVisible;

            // Starts watching only if the file already exists; otherwise no events are raised.
            ListenForChanges(true);
        }
        protected override void OnDispose()
        {
            // Stop listening for modifications to the file on disk
            ListenForChanges(false);
            // Nulling the watcher makes later ListenForChanges calls do nothing.
            m_TrayFileWatcher = null;
            m_TrayReloadTimer.Tick -= new EventHandler(OnTrayReloadTimer);
        }


        /// <summary>
        /// The absolute path of the Tray object.
        /// </summary>
        [XmlIgnore]
        public string FullPath
        {
            get
            {
                return m_Path;
            }
            set
            {
                if (m_Path != value)
                {
                    // The watcher is stopped before the path changes and restarted after, so it
                    // always watches the current file.
                    ListenForChanges(false);
                    m_Path = value;
                    ListenForChanges(true);

                    NotifyPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Path name attribute of the Tray for xml serialization.
        /// </summary>
        [XmlAttribute]
        public string Path
        {
            get
            {
                // Look at the directory.  If it's within the root Tray directory,
                // we don't want to store the entire path.  Instead, we want to
                // store it with a * for the root directory, since we don't know where
                // the root directory will be installed on the destination machine.  
                // the action of loading the path will replace the * with the install
                // location of the application.
                string dir = System.IO.Path.GetDirectoryName(m_Path);
                // Paths under the tray root are stored with "*" in place of the root. For example,
                // with root "C:\\R", "C:\\R\\a.Tray" is stored as "*\\a.Tray".
                if (dir.StartsWith(AppPrefs.GetInstance().TrayRootDirectory))
                {
                    string relative = m_Path.Replace(AppPrefs.GetInstance().TrayRootDirectory, "*");
                    return relative;
                }
                else
                    return m_Path;
            }
            set
            {
                if (m_Path != value)
                {
                    ListenForChanges(false);
                    // Look for the * that indicates a path relative to the root install directory
                    if (value.StartsWith("*"))
                    {
                        // Replace the * with the apps real install path
                        string full = value.Replace("*", AppPrefs.GetInstance().TrayRootDirectory);
                        m_Path = full;
                    }
                    else
                        m_Path = value;
                    ListenForChanges(true);

                    NotifyPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Whether to Tray is active for the View and attribute value of serialization.
        /// </summary>
        [XmlAttribute]
        public bool Visible
        {
            get { return m_Visible; }
            set { m_Visible = value; }
        }

        /// <summary>
        /// Name without extension. It is read only, use renaming name to rename a Tray
        /// </summary>
        [XmlIgnore]
        public string Name
        {
            get
            {
                return System.IO.Path.GetFileNameWithoutExtension(m_Path);
            }
            // Setter does nothing so bindings can write without error. Renaming goes through
            // IsRenaming.
            set
            {
            }
        }

        /// <summary>
        /// Inline renaming name.
        /// </summary>
        [XmlIgnore]
        public string RenamingName
        {
            get { return m_RenamingName; }
            set { m_RenamingName = value; }
        }

        /// <summary>
        /// Access to the read-only bit in the attributes of the file on disk
        /// </summary>
        [XmlIgnore]
        public bool IsReadOnly
        {
            get
            {
                if (m_IsReadOnly == null)
                {
                    // Defaults to true when the attributes cannot be read, for example when the
                    // file is missing.
                    m_IsReadOnly = true;

                    try
                    {
                        System.IO.FileAttributes attr = System.IO.File.GetAttributes(m_Path);
                        m_IsReadOnly = (attr & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly;
                    }
                    catch (Exception)
                    {
                    }
                }

                return (bool)m_IsReadOnly;
            }
            set
            {
                if (m_IsReadOnly != value)
                {
                    m_IsReadOnly = value;
                }
            }
        }

        /// <summary>
        /// Turns on/off inline renaming. Turn on to pre-fill renaming name to be the same as Name.
        /// Turn off to rename file to renaming name.
        /// </summary>
        [XmlIgnore]
        public bool IsRenaming
        {
            get { return m_IsRenaming; }
            set
            {
                // Entering rename mode pre-fills the edit box with the current name.
                if (m_IsRenaming == false && value == true)
                {
                    RenamingName = Name;

                    NotifyPropertyChanged("RenamingName");
                }

                if (m_IsRenaming == true && value == false)
                {
                    // Inline renaming was turned off.
                    // Rename file based on user's typed name
                    if (RenamingName != null && RenamingName != Name)
                    {
                        // The new file keeps the same directory, with ".Tray" appended to the
                        // typed name.
                        string newPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(m_Path), RenamingName + ".Tray");

                        // Watching is paused so the move is not also handled as an external
                        // rename.
                        ListenForChanges(false);
                        try
                        {
                            // Throws if the target exists; m_Path, the typed name and rename mode
                            // are then left unchanged, so the name can be corrected.
                            System.IO.File.Move(m_Path, newPath);
                            m_Path = newPath;
                        }
                        finally
                        {
                            ListenForChanges(true);
                        }

                        RenamingName = null;
                        NotifyPropertyChanged("Name");
                        // Save new tray order
                        AppPrefs.GetInstance().SaveTrayOrder();
                    }
                }

                m_IsRenaming = value;
                NotifyPropertyChanged("IsRenaming");
            }
        }

        /// <summary>
        /// One can turn off listening for changes to a Tray file in order
        /// to do a bunch of modifications before turning it back on again
        /// </summary>
        public void ListenForChanges(bool bListen)
        {
            if (m_TrayFileWatcher == null) return;

            if (bListen)
            {
                // Guards against subscribing the handlers twice, which would double every event.
                if (!m_TrayFileWatcher.EnableRaisingEvents)
                {
                    try
                    {
                        // Make sure the file exists, because if it doesn't FileSystemWatcher 
                        // will throw an exception.
                        if (File.Exists(m_Path))
                        {
                            m_TrayFileWatcher.Path = System.IO.Path.GetDirectoryName(m_Path);
                            // Only watch 1 file
                            m_TrayFileWatcher.Filter = System.IO.Path.GetFileName(m_Path);
                            // Watch file name, attribute and last write changes
                            m_TrayFileWatcher.NotifyFilter = System.IO.NotifyFilters.FileName | System.IO.NotifyFilters.Attributes | System.IO.NotifyFilters.LastWrite;
                            // Add event handlers
                            m_TrayFileWatcher.Changed += new System.IO.FileSystemEventHandler(OnTrayFileChanged);
                            m_TrayFileWatcher.Renamed += new System.IO.RenamedEventHandler(OnTrayFileRenamed);
                            m_TrayFileWatcher.Deleted += new System.IO.FileSystemEventHandler(OnTrayFileDeleted);

                            // Activate the FileSystemWatcher
                            m_TrayFileWatcher.EnableRaisingEvents = true;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                // Removing handlers that were never added has no effect, so this is safe to call
                // repeatedly.
                m_TrayFileWatcher.Changed -= new System.IO.FileSystemEventHandler(OnTrayFileChanged);
                m_TrayFileWatcher.Renamed -= new System.IO.RenamedEventHandler(OnTrayFileRenamed);
                m_TrayFileWatcher.Deleted -= new System.IO.FileSystemEventHandler(OnTrayFileDeleted);

                m_TrayFileWatcher.EnableRaisingEvents = false;
            }
        }

        /// <summary>
        /// Start the Tray reload timer. This is used because when we detect the Tray was deleted,
        /// there's a good chance we are about to write it again in a few seconds. So we wait a few
        /// seconds before reloading all the trays to see if we have been able to write this Tray again.
        /// </summary>
        private void StartTrayReloadTimer()
        {
            m_TrayReloadTimer.Start();
        }

        /// <summary>
        /// Tray has been deleted while the app was running. If it has not been
        /// written back once the timer elapses, all trays are reloaded.
        /// </summary>
        private void OnTrayReloadTimer(Object sender, EventArgs e)
        {
            // Stopped first so the check runs once per deletion.
            m_TrayReloadTimer.Stop();
            if (!File.Exists(FullPath))
            {
                // Reload Trays from disk
                AppPrefs.GetInstance().LoadTrays(true);
            }
        }

        /// <summary>
        /// Called when the Tray gets modified. We then update the lock status.
        /// </summary>
        private void OnTrayFileChanged(object source, System.IO.FileSystemEventArgs e)
        {
            // Clears the cached flag so the next read re-checks the attributes on disk.
            m_IsReadOnly = null;
            NotifyPropertyChanged("IsReadOnly");

            // If the active tray changed then notify the prefs that the selected tray changed
            if (this == AppPrefs.GetInstance().ActiveTray)
            {
                AppPrefs.GetInstance().NotifyPropertyChanged("SelectedTray");
            }
        }

        /// <summary>
        /// Called when user or app renames Tray .Tray file outside of inline renaming UI.
        /// </summary>
        private void OnTrayFileRenamed(object source, System.IO.RenamedEventArgs e)
        {
            // Goes through FullPath, so the watcher is re-pointed at the new file name.
            this.FullPath = e.FullPath;
        }

        /// <summary>
        /// Called when user deletes a Tray outside of app tray management controls.
        /// </summary>
        private void OnTrayFileDeleted(object source, System.IO.FileSystemEventArgs e)
        {
            // A reload is delayed because the file is often rewritten right after a delete.
            StartTrayReloadTimer();
        }
    }
}
