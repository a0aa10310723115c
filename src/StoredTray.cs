using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Cyrofen.Utilities;
using Providers;
using PackageTrayIO = Cyrofen.Utilities.FileUtils.PackageTrayIO;

/*
 *   Connect: Trays are saved as package trays. In order to preserve backward compatibility
 *   with earlier versions, this class keeps "legacy" Trays with favorites in sync
 *   with the package trays.
 */

namespace Connect
{
    /// <summary>
    /// This class uses a background worker to keep the legacy Tray synchronized with the PackageTray.
    /// </summary>
    public class StoredTray : PropertyChangeNotifier
    {
        string name;
        string path;
        /// <summary>
        /// Serialized as the Version attribute. The constructor sets it to 1.0.
        /// </summary>
        double m_Version = 0;

        /// <summary>
        /// Each favourite is serialized as a repeated Favorite element.
        /// </summary>
        [XmlElement("Favorite")]
        public ObservableCollection<SearchResultItem> favorites;

        /// <summary>
        /// One worker per tray, so only one thumbnail download can run at a time.
        /// </summary>
        private BackgroundWorker DownloadImageWorker = new BackgroundWorker();

        public StoredTray()
        {
            Version = 1.0;
            name = null;
            path = "";
            favorites = new ObservableCollection<SearchResultItem>();

            DownloadImageWorker.DoWork += new DoWorkEventHandler(DownloadThumbnailsInBackground);
        }

        /// <summary>
        /// Detaches the worker handler so the worker no longer holds this tray.
        /// </summary>
        protected override void OnDispose()
        {
            DownloadImageWorker.DoWork -= new DoWorkEventHandler(DownloadThumbnailsInBackground);
        }


        /// <summary>
        /// The version attribute of the legacy Tray format
        /// </summary>
        [XmlAttribute]
        public double Version
        {
            get { return m_Version; }
            set { m_Version = value; }
        }


        /// <summary>
        /// The name of the legacy Tray (without the extension)
        /// </summary>
        [XmlIgnore]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// The full path for the legacy Tray
        /// </summary>
        [XmlIgnore]
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                if (path != value)
                {
                    // Values that are not existing directories are silently ignored, and the old
                    // path is kept.
                    if (Directory.Exists(value))
                    {
                        path = value;
                        this.NotifyPropertyChanged("Path");
                    }
                }
            }
        }

        /// <summary>
        /// The full filename of the legacy Tray
        /// </summary>
        [XmlIgnore]
        public string Filename
        {
            get
            {
                // Example: path "C:\\T" and name "A" give "C:\\T\\A.Tray". A null name gives
                // ".Tray".
                return System.IO.Path.Combine(path, name + ".Tray");
            }
        }

        /// <summary>
        /// Call to launch a background thread to download the thumbnails for this legacy Tray
        /// </summary>
        public void DownloadThumbnails()
        {
            // A request made while a run is in progress is dropped, not queued.
            if (!DownloadImageWorker.IsBusy)
            {
                DownloadImageWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Legacy Trays only contain the thumbnails. The worker thread adds them to
        /// the Package Tray
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownloadThumbnailsInBackground(object sender, DoWorkEventArgs e)
        {
            if (!File.Exists(Filename)) return;

            // -1 means the tray is not in the preferences' list, so no watcher is paused.
            int index = AppPrefs.GetInstance().LocateTray(Filename);
            Tray tray = (index == -1) ? null : AppPrefs.GetInstance().TrayOrder[index];

            foreach (SearchResultItem item in favorites)
            {
                try
                {
                    // Falls back to the file name of the thumbnail URI when there is no unique
                    // name. A null result skips the item.
                    string uniqueID = item.UniqueName != null ? item.UniqueName : System.IO.Path.GetFileName(item.ThumbnailURI);
                    if (uniqueID == null) continue;

                    if (!PackageTrayIO.Exists(Filename, uniqueID))
                    {
                        // Notify the Tray it will be seeing some auto updates
                        if (tray != null)
                        {
                            // The file watcher is off during the write, so the tray's own download
                            // does not raise change events.
                            tray.ListenForChanges(false);
                        }

                        try
                        {
                            // The returned ID is the one used inside the package; it may differ from
                            // the requested one.
                            uniqueID = PackageTrayIO.DownloadFileToTray(item.ThumbnailURI, uniqueID, Filename);
                        }
                        finally
                        {
                            // Listen again now that the Tray has been auto updated.
                            if (tray != null)
                            {
                                tray.ListenForChanges(true);
                            }
                        }
                    }

                    // Set even when the thumbnail already existed, so every processed item points
                    // at this tray.
                    item.CachedThumbnailTray = Filename;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Called after legacy Tray has been edited. Missing assets of the favorites
        /// are downloaded here.
        /// </summary>
        public void DownloadAssets()
        {
            try
            {
                // There must be a Tray at this path
                if (!File.Exists(Filename)) return;

                // Only favourites from this provider ID get their assets downloaded.
                Guid id = new Guid("964c5adf-6062-4225-ab93-0b883a5543e2");

                SearchList<ISearchResultViewModel> results = new SearchList<ISearchResultViewModel>();

                foreach (SearchResultItem item in favorites)
                {
                    if (item.Provider == id)
                    {
                        // Comp items are stored as the watermarked preview, for example "X"
                        // becomes "X.Watermark.jpg".
                        string filename = (!item.IsComp) ? item.UniqueName : item.UniqueName + ".Watermark.jpg";

                        if (!PackageTrayIO.Exists(Filename, "Files/" + filename))
                        {
                            var result = SearchProviders.Instance.ConstructSearchResult(item);

                            if (result != null)
                            {
                                results.Add(result);
                            }
                        }
                    }
                }

                if (results.Count > 0)
                {
                    // Assumes every collected result shares the first result's provider, which
                    // holds because all items were filtered by one ID.
                    IProvider provider = results[0].Provider;

                    if (provider.GetLocalPaths(results))
                    {
                        foreach (ISearchResultViewModel result in results)
                        {
                            string localpath = provider.GetLocalPath(result, true);
                            // Files are added only if the provider resolved all local paths in one
                            // batch.
                            PackageTrayIO.AddFile(Filename, localpath, "Files");
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This could be called after edits to the legacy Tray. 
        /// Every file in the PackageTray that no favorite of the legacy Tray refers to
        /// is removed, both assets and thumbnails.
        /// </summary>
        public void RemoveOldAssets()
        {
            try
            {
                if (!File.Exists(Filename)) return;

                List<string> files = PackageTrayIO.GetFiles(Filename);
                // The package's own tray.xml is kept out of the delete list.
                files.Remove("tray.xml");

                foreach (SearchResultItem item in favorites)
                {
                    string localname = (!item.IsComp) ? item.UniqueName : item.UniqueName + ".Watermark.jpg";
                    // Both the asset under "Files/" and the thumbnail stored under the bare unique
                    // name (or, without one, the thumbnail URI's file name) are kept.
                    files.Remove("Files/" + localname);
                    files.Remove(item.UniqueName != null ? item.UniqueName : System.IO.Path.GetFileName(item.ThumbnailURI));
                }

                foreach (string file in files)
                {
                    // Whatever remains is referenced by no favourite and gets deleted.
                    PackageTrayIO.DeleteFile(Filename, file);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
