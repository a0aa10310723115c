using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using Cyrofen.Utilities;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace Connect
{
    /// <summary>
    /// Serializable copy of a Library's settings. Being a DispatcherObject ties each instance to
    /// the thread that created it.
    /// </summary>
    public class LibraryIO : System.Windows.Threading.DispatcherObject, INotifyPropertyChanged
    {
        public LibraryIO() { }
        
        //Constructor that copies the new Library to its IO class
        public LibraryIO(Library lib)
        {
            // Only these seven values are carried over. A new persisted field must also be added
            // to ToLibrary and FolderIO.ToFolder.
            this.Guid = lib.Guid;
            this.LanguageIndex = lib.LanguageIndex;
            this.DisplayContentIndex = lib.DisplayContentIndex;
            this.NumResultsIndex = lib.NumResultsIndex;

            this.IsSearched = lib.IsSearched;
            this.IsActivated = lib.IsActivated;
            this.IsTraySync = lib.IsTraySync;
        }

        //to Library object
        public Library ToLibrary()
        {
            Library lib = new Library();

            lib.Guid = this.Guid;
            lib.LanguageIndex = this.LanguageIndex;
            lib.DisplayContentIndex = this.DisplayContentIndex;
            lib.NumResultsIndex = this.NumResultsIndex;
           
            lib.IsSearched = this.IsSearched;
            lib.IsActivated = this.IsActivated;
            lib.IsTraySync = this.IsTraySync;

            return lib;
        }

        //Guid to store library or folder, implement in the base class for _Providers.xml, _Customs.xml and _Saved.xml
        [System.Xml.Serialization.XmlAttribute("Provider")]
        public Guid Guid { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        // Language Index to store LanguageCombo index store into AppSetting.
        public int LanguageIndex { get; set; }

        /// <summary>
        /// DisplayContentIndex is the only one of the three indexes that raises PropertyChanged.
        /// </summary>
        private int m_DisplayContentIndex = 0;
        [System.Xml.Serialization.XmlAttribute()]
        // DisplayContent Index to store DisplayContent Combo index store into AppSetting.
        public int DisplayContentIndex
        {
            get { return m_DisplayContentIndex; }
            set
            {
                m_DisplayContentIndex = value;
                NotifyPropChanged("DisplayContentIndex");
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        // NumResults Index to store NumResults Combo index store into AppSetting.
        public int NumResultsIndex { get; set; }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropChanged(string strProperty)
        {
            // With no subscribers nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(strProperty));
        }

        /// <summary>
        /// Enable/Disable the checkbox when search initiated
        /// </summary>
        private bool? m_IsSearched = null;
        /// <summary>
        /// Null means the state is not known yet. XmlSerializer cannot write the nullable flag, so
        /// it goes through SerializableIsSearched below.
        /// </summary>
        [XmlIgnore]
        public virtual bool? IsSearched
        {
            get { return m_IsSearched; }
            set
            {
                this.m_IsSearched = value;
                NotifyPropChanged("IsSearched");
            }
        }

        /// <summary>
        /// Enable/Disable the checkbox when library is connected or not
        /// </summary>
        private bool? m_IsActivated = null;
        [XmlIgnore]
        public virtual bool? IsActivated
        {
            get { return m_IsActivated; }
            set
            {
                this.m_IsActivated = value;
                // These notifications are also raised so that bindings on IsAvailable and
                // TooltipStatus refresh whenever the activation changes.
                NotifyPropChanged("IsActivated");
                NotifyPropChanged("IsAvailable");
                NotifyPropChanged("TooltipStatus");
            }
        }

        /// <summary>
        /// Enable/Disable the header button of tray asset
        /// </summary>
        private bool? m_IsTraySync = null;
        [XmlIgnore]
        public virtual bool? IsTraySync
        {
            get { return m_IsTraySync; }
            set
            {
                this.m_IsTraySync = value;
                NotifyPropChanged("IsTraySync");
            }
        }
        #endregion //INotifyPropertyChanged Members

        /**
         * XmlSerializer doesn't know how to serialize a nullable type,
         * It need a deserializable type with customized serializable attribute/specified
         **/

        [XmlAttribute("IsSearched")]
        public bool SerializableIsSearched
        {
            // A null flag reads as false here, but the Specified property then returns false, so
            // the attribute is left out of the file. If the attribute is missing on load, the
            // setter never runs and the flag stays null.
            get { return this.IsSearched.HasValue ? this.IsSearched.Value : false; }
            set { this.IsSearched = value; }
        }

        /// <summary>
        /// XmlSerializer pairs this with SerializableIsSearched by the "Specified" suffix, so both
        /// names must change together.
        /// </summary>
        [XmlIgnore]
        public bool SerializableIsSearchedSpecified
        {
            get { return this.IsSearched.HasValue; }
        }

        [XmlAttribute("IsTraySync")]
        public bool SerializableIsTraySync
        {
            get { return this.IsTraySync.HasValue ? this.IsTraySync.Value : false; }
            set { this.IsTraySync = value; }
        }

        [XmlIgnore]
        public bool SerializableIsTraySyncSpecified
        {
            get { return this.IsTraySync.HasValue; }
        }

        [XmlAttribute("IsActivated")]
        public bool SerializableIsActivated
        {
            get { return this.IsActivated.HasValue ? this.IsActivated.Value : false; }
            set { this.IsActivated = value; }
        }

        [XmlIgnore]
        public bool SerializableIsActivatedSpecified
        {
            get { return this.IsActivated.HasValue; }
        }
    }

    /// <summary>
    /// Observable list of entries, so bound views see additions and removals.
    /// </summary>
    public class LibraryIOCollection : ObservableCollection<LibraryIO>
    {
        public LibraryIOCollection() { }
    }

    public class FolderIO : LibraryIO
    {
        public FolderIO() { }

        //Constructor that copies the new Library to its IO class
        public FolderIO(Folder folder)
            : base(folder)
        {
            this.StoredTitle = folder.StoredTitle;
            this.Path = folder.Path;
            this.FullDisplayName = folder.FullDisplayName;
        }

        //to Library object
        public Folder ToFolder()
        {
            // Copies the base values plus StoredTitle and Path.
            Folder folder = new Folder();

            folder.Guid = this.Guid;
            folder.LanguageIndex = this.LanguageIndex;
            folder.DisplayContentIndex = this.DisplayContentIndex;
            folder.NumResultsIndex = this.NumResultsIndex;

            folder.IsSearched = this.IsSearched;
            folder.IsActivated = this.IsActivated;
            folder.IsTraySync = this.IsTraySync;

            folder.StoredTitle = this.StoredTitle;
            folder.Path = this.Path;

            return folder;
        }

        [System.Xml.Serialization.XmlAttribute()]
        // Stored title(user defined title)
        public String StoredTitle { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        // Folder path(user defined path)
        public String Path { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        // Display Name(user defined or folder name)
        public String FullDisplayName { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        //Return true if the path is a UNC path
        public bool IsUNC
        {
            // True for "\\server\share\x". False for "C:\x" and for a null path.
            get { return Path != null && Path.StartsWith(@"\\"); }
        }
    }
}
