using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Cyrofen.Utilities;
using Providers;

namespace Connect
{
    /// <summary>
    /// The user's preferences, read from and written to an XML file in the user's settings folder.
    /// Libraries and folders are written through LibraryIO/FolderIO.
    /// </summary>
    [XmlRoot("AppPrefs")]
    public class AppPrefs : INotifyPropertyChanged
    {
        private static AppPrefs s_instance;

        private LibraryCollection m_libraries = new LibraryCollection();
        private LibraryCollection m_folders;
        private LibraryCollection m_favorites = new LibraryCollection();
        private SearchableCollection m_addressMRU = new SearchableCollection();
        private object m_applicationFrame;

        public static string FileName
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Connect", "AppPrefs.xml");
            }
        }

        /// <summary>
        /// The preferences, read from the file on first use (defaults when there is none yet).
        /// </summary>
        public static AppPrefs GetInstance()
        {
            if (s_instance == null)
                s_instance = Load(FileName);
            return s_instance;
        }

        /// <summary>
        /// Reads the preferences from file; a missing or unreadable file gives the defaults.
        /// </summary>
        public static AppPrefs Load(string file)
        {
            if (File.Exists(file))
            {
                try
                {
                    XmlSerializer serializer = MultiThreadedInitializer.AppPrefsSerializer ?? new XmlSerializer(typeof(AppPrefs));
                    using (FileStream stream = File.OpenRead(file))
                    {
                        AppPrefs prefs = (AppPrefs)serializer.Deserialize(stream);
                        foreach (InstalledLocation location in prefs.ContentInstalledLocations)
                            location.Provider = SearchProviders.Instance.FindProviderById(location.Guid);
                        return prefs;
                    }
                }
                catch (InvalidOperationException)
                {
                }
            }
            return new AppPrefs();
        }

        /// <summary>
        /// Reports the use of a feature to the licensing system's usage statistics, once it runs.
        /// </summary>
        public void TrackFeature(string feature)
        {
            if (BaseServices.FeatureManager != null)
                BaseServices.FeatureManager.TrackFeature = feature;
        }

        /// <summary>
        /// The event form (category, action, label) of a use: the feature is reported as by
        /// TrackFeature(feature).
        /// </summary>
        public void TrackFeature(string feature, string category, string action, string label)
        {
            TrackFeature(feature);
        }

        public void Save()
        {
            Save(FileName);
        }

        public void Save(string file)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            XmlSerializer serializer = MultiThreadedInitializer.AppPrefsSerializer ?? new XmlSerializer(typeof(AppPrefs));
            using (FileStream stream = File.Create(file))
            {
                serializer.Serialize(stream, this);
            }
        }

        #region Libraries and folders

        /// <summary>
        /// The libraries; when the preferences hold none, the online content's.
        /// </summary>
        [XmlIgnore]
        public LibraryCollection Libraries
        {
            get
            {
                if (m_libraries.Count == 0)
                    m_libraries.Add(new Library(SearchProviders.Instance.CyrofenContentSearchProvider));
                return m_libraries;
            }
        }

        /// <summary>
        /// The folders tree; at first the local provider's root (the computer).
        /// </summary>
        [XmlIgnore]
        public LibraryCollection Folders
        {
            get
            {
                if (m_folders == null)
                {
                    m_folders = new LibraryCollection();
                    IProvider local = SearchProviders.Instance.LocalSearchProvider;
                    m_folders.Add(new Folder(local, local.RootFolder));
                }
                return m_folders;
            }
        }

        [XmlIgnore]
        public LibraryCollection Favorites
        {
            get { return m_favorites; }
        }

        /// <summary>
        /// The installed content folders, as the library tree lists them.
        /// </summary>
        [XmlIgnore]
        public IEnumerable<Folder> ContentFolders
        {
            get
            {
                IProvider local = SearchProviders.Instance.LocalSearchProvider;
                return ContentInstalledLocations.Where(location => location.Path != null)
                    .Select(location => new Folder(local, local.GetFolder(location.Path))).ToList();
            }
        }

        public InstalledLocationCollection ContentInstalledLocations { get; set; } = new InstalledLocationCollection();

        [XmlIgnore]
        public SearchableCollection AddressMRU
        {
            get { return m_addressMRU; }
        }

        public ObservableCollection<string> SearchMRU { get; set; } = new ObservableCollection<string>();

        [XmlArray("Libraries")]
        public LibraryIO[] LibrariesIO
        {
            get { return m_libraries.OfType<Library>().Select(library => new LibraryIO(library)).ToArray(); }
            set
            {
                m_libraries.Clear();
                foreach (LibraryIO library in value)
                    m_libraries.Add(library.ToLibrary());
            }
        }

        [XmlArray("Folders")]
        public FolderIO[] FoldersIO
        {
            get { return ToFolderIO(Folders); }
            set { m_folders = (LibraryCollection)ToFolders(value, new LibraryCollection()); }
        }

        [XmlArray("Favorites")]
        public FolderIO[] FavoritesIO
        {
            get { return ToFolderIO(m_favorites); }
            set { m_favorites = (LibraryCollection)ToFolders(value, new LibraryCollection()); }
        }

        [XmlArray("AddressMRU")]
        public FolderIO[] AddressMRUIO
        {
            get { return ToFolderIO(m_addressMRU); }
            set { m_addressMRU = ToFolders(value, new SearchableCollection()); }
        }

        private static FolderIO[] ToFolderIO(SearchableCollection folders)
        {
            return folders.OfType<Folder>().Select(folder => new FolderIO(folder)).ToArray();
        }

        private static SearchableCollection ToFolders(FolderIO[] folders, SearchableCollection list)
        {
            foreach (FolderIO folder in folders)
                list.Add(folder.ToFolder());
            return list;
        }

        /// <summary>
        /// The folder of provider providerGuid at searchFolder's path in folders or below them;
        /// null when there is none.
        /// </summary>
        public Folder FindFolder(SearchableCollection folders, Guid providerGuid, ISearchFolder searchFolder)
        {
            return (searchFolder == null) ? null : AppPrefsVM.FindFolderViewModelHelper(folders, providerGuid, searchFolder.Path);
        }

        #endregion

        #region Trays

        private TraysViewModel m_trays;

        /// <summary>
        /// The tray list in its order, saved apart from the preferences because a tray's saved path
        /// is read through the loaded preferences' TrayRootDirectory.
        /// </summary>
        public static string TrayOrderFileName
        {
            get { return Path.Combine(Path.GetDirectoryName(FileName), "Trays.xml"); }
        }

        [XmlIgnore]
        public TraysViewModel TrayOrder
        {
            get
            {
                LoadTrays(false);
                return m_trays;
            }
        }

        [XmlIgnore]
        public Tray ActiveTray { get; set; }

        /// <summary>
        /// Reads the saved tray list (once, or again when bReload), drops the trays whose file is gone
        /// and adds the .Tray files of the tray root that are not listed yet.
        /// </summary>
        public void LoadTrays(bool bReload)
        {
            if (m_trays == null)
            {
                m_trays = new TraysViewModel();
                if (File.Exists(TrayOrderFileName))
                {
                    try
                    {
                        using (FileStream stream = File.OpenRead(TrayOrderFileName))
                        {
                            m_trays = (TraysViewModel)new XmlSerializer(typeof(TraysViewModel)).Deserialize(stream);
                        }
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
            }
            else if (!bReload)
                return;

            foreach (Tray tray in m_trays.Where(tray => !File.Exists(tray.FullPath)).ToList())
            {
                m_trays.Remove(tray);
                tray.Dispose();
            }
            if (Directory.Exists(TrayRootDirectory))
            {
                foreach (string file in Directory.GetFiles(TrayRootDirectory, "*.Tray"))
                {
                    if (LocateTray(file) == -1)
                        m_trays.Add(new Tray(file, true));
                }
            }
            if (ActiveTray != null && !m_trays.Contains(ActiveTray))
            {
                ActiveTray = m_trays.FirstOrDefault();
                NotifyPropertyChanged("SelectedTray");
            }
        }

        public void SaveTrayOrder()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(TrayOrderFileName));
            using (FileStream stream = File.Create(TrayOrderFileName))
            {
                new XmlSerializer(typeof(TraysViewModel)).Serialize(stream, TrayOrder);
            }
        }

        /// <summary>
        /// The index of the tray at path in TrayOrder, -1 when it is not listed.
        /// </summary>
        public int LocateTray(string path)
        {
            for (int i = 0; i < TrayOrder.Count; i++)
            {
                if (string.Compare(TrayOrder[i].FullPath, path, StringComparison.OrdinalIgnoreCase) == 0)
                    return i;
            }
            return -1;
        }

        #endregion

        #region Application

        /// <summary>
        /// Whether online content is offered; set from the feature manager at start.
        /// </summary>
        [XmlIgnore]
        public bool ContentOnlineAvail { get; set; }

        [XmlIgnore]
        public bool IsDrawAvailable
        {
            get { return File.Exists(FileUtils.DrawAppPath); }
        }

        [XmlIgnore]
        public bool IsDesignerAvailable
        {
            get { return File.Exists(FileUtils.DesignerAppPath); }
        }

        [XmlIgnore]
        public bool IsPaintAvailable
        {
            get { return File.Exists(FileUtils.PaintAppPath); }
        }

        [XmlIgnore]
        public bool IsAfterShotAvailable
        {
            get { return File.Exists(FileUtils.AfterShotAppPath); }
        }

        /// <summary>
        /// The folder that holds the trays.
        /// </summary>
        public string TrayRootDirectory { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Trays");

        #endregion

        #region Settings groups

        public SearchWindowPrefs SearchWindow { get; set; } = new SearchWindowPrefs();

        public AppFramePrefs AppFramePrefs { get; set; } = new AppFramePrefs();

        /// <summary>
        /// The standalone main window's content once it is shown (null when hosted); not saved.
        /// Held as an object so that loading the preferences loads no WPF type.
        /// </summary>
        [XmlIgnore]
        public System.Windows.Media.Visual ApplicationFrame
        {
            get { return (System.Windows.Media.Visual)m_applicationFrame; }
            set { m_applicationFrame = value; }
        }

        public GeneralSettings GeneralSettings { get; set; } = new GeneralSettings();

        public GenericResultsPrefs GenericResultsPrefs { get; set; } = new GenericResultsPrefs();

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string strProperty)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(strProperty));
        }

        #endregion
    }

    /// <summary>
    /// The browser window: flip grip and the provider panel's sections.
    /// </summary>
    public class SearchWindowPrefs
    {
        public FlipStates FlipGripState { get; set; }

        public PanelPrefs Panel { get; set; } = new PanelPrefs();
    }

    /// <summary>
    /// Heights and collapsed flags of the provider panel's three sections.
    /// </summary>
    public class PanelPrefs
    {
        public double LibrarySize { get; set; } = 150d;
        public double FavoritesSize { get; set; } = 150d;
        public double FoldersSize { get; set; } = 150d;
        public bool LibraryCollapsed { get; set; }
        public bool FavoritesCollapsed { get; set; }
        public bool FoldersCollapsed { get; set; }
    }

    /// <summary>
    /// The application frame: tray grip, colour scheme and window border colour.
    /// </summary>
    public class AppFramePrefs
    {
        public FlipStates FlipGripState { get; set; }
        public string ColorScheme { get; set; }
        public string WindowBorderColor { get; set; }
    }

    public class GeneralSettings
    {
        /// <summary>
        /// Set once the user has added or removed a favourite.
        /// </summary>
        public bool FavoritesCustomized { get; set; }

        public bool HighlightPremiumFeatures { get; set; }

        public bool ShowTeaserFeatures { get; set; }
    }

    /// <summary>
    /// The hosted results dialog: its last search text ("*.*" is all).
    /// </summary>
    public class GenericResultsPrefs
    {
        public string SearchText { get; set; } = "*.*";
    }
}
