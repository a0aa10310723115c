/*
 * Copies one search result from its provider's local path into a folder chosen by asset kind and
 * tells the caller or user where it landed. Execute works in a fixed order: GetDownloadDir picks
 * and creates the folder, and the provider supplies the source file. DeleteIfAlreadyExists then
 * clears the way with a Yes/No prompt, and File.Copy runs. UpdateMap appends an XML entry and
 * NotifyComplete reports the path. Each step can end the run early, and only the copy can throw
 * out of Execute.
 */
using Providers;
using System;
using System.IO;
using System.Windows;
using System.Xml;
using Cyrofen.Utilities;

namespace Connect
{
    /// <summary>
    /// Fetches the selected result into the local folder of its kind, records it in the file map
    /// and reports the local path.
    /// </summary>
    public class DownloadCmd : RelayCommand
    {
        /// <summary>
        /// Supplies IsLoaded and SelectedItems to both CanExecute and Execute; it is dereferenced
        /// without a null check.
        /// </summary>
        private IItemListViewModel1 m_viewModel = null;
        /// <summary>
        /// May be null, in which case NotifyComplete falls back to a message box for some asset
        /// kinds.
        /// </summary>
        private NotifyDownloadComplete m_notifyDownloadComplete;

        public DownloadCmd(IItemListViewModel1 viewModel, NotifyDownloadComplete notifyDownloadComplete)
            : base(null, null, true)
        {
            m_viewModel = viewModel;
            m_notifyDownloadComplete = notifyDownloadComplete;
        }

        public override bool CanExecute(object parameter)
        {
            // The command is enabled only for a loaded view model with at least one selected item.
            return m_viewModel.IsLoaded && m_viewModel.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Downloads the first selected item. Nothing happens when its kind has no local folder, the
        /// provider cannot fetch it or the user keeps an existing file.
        /// </summary>
        public override void Execute(object parameter)
        {
            SearchList<ISearchResultViewModel> selectedItems = m_viewModel.SelectedItems;
            // Checked again because Execute can be invoked without a prior CanExecute call.
            if (selectedItems.Count == 0)
                return;

            // Only the first selected item is downloaded; any further selections are ignored.
            ISearchResultViewModel item = selectedItems[0];
            AssetType assetType = item.Model.AssetType;
            string strDownloadDir = GetDownloadDir(assetType);
            // The provider is asked for a path only when the kind has a download folder, so a null
            // folder also ends in the early return below.
            string strSourcePath = strDownloadDir == null ? null : item.Provider.GetLocalPath(item, true);
            if (string.IsNullOrEmpty(strSourcePath) || !File.Exists(strSourcePath))
                return;

            // The source file name is kept, e.g. source "C:\cache\a.pat" with fills folder
            // "D:\Fills" gives "D:\Fills\a.pat".
            string strLocalPath = Path.Combine(strDownloadDir, Path.GetFileName(strSourcePath));
            // Full paths are compared ignoring case so a file already in its download folder is
            // not copied onto itself; it skips the prompt and copy but is still mapped and
            // reported.
            if (!string.Equals(Path.GetFullPath(strSourcePath), Path.GetFullPath(strLocalPath), StringComparison.OrdinalIgnoreCase))
            {
                // A "No" answer stops before the copy, the map entry and the notification.
                if (!DeleteIfAlreadyExists(assetType, strLocalPath))
                    return;
                // Overwrite is allowed because a failed delete in DeleteIfAlreadyExists is
                // swallowed and the old file may still be there.
                File.Copy(strSourcePath, strLocalPath, true);
            }

            // Reached only after a successful copy or when no copy was needed, since File.Copy
            // exceptions leave Execute here.
            UpdateMap(assetType, item, strLocalPath);
            NotifyComplete(assetType, strLocalPath, m_notifyDownloadComplete);
        }

        /// <summary>
        /// Six fill-like kinds share the fills folder; any kind without a case gets null and no
        /// folder is touched.
        /// </summary>
        public static string GetDownloadDir(AssetType assetType)
        {
            string strDownloadDir = null;

            switch (assetType)
            {
                case AssetType.Fill:
                case AssetType.Bitmap:
                case AssetType.Vector:
                case AssetType.VectorPattern:
                case AssetType.BitmapPattern:
                case AssetType.Pattern:
                    strDownloadDir = AppBoxInfo.GetInstance().GetFillsDir();
                    break;

                case AssetType.ImageList:
                    strDownloadDir = AppBoxInfo.GetInstance().GetImageListsDir();
                    break;

                case AssetType.PhotoFrame:
                case AssetType.PictureFrameCPT:
                    strDownloadDir = AppBoxInfo.GetInstance().GetPhotoFramesDir();
                    break;

                case AssetType.Template:
                    strDownloadDir = AppBoxInfo.GetInstance().GetTemplatesDir();
                    break;

                default:
                    return null;
            }

            // Creation errors are swallowed, so the path is returned whether or not the folder now
            // exists.
            if (!Directory.Exists(strDownloadDir))                                            // If it doesn't exist, create one.
            {
                try
                {
                    Directory.CreateDirectory(strDownloadDir);
                }
                catch (Exception)
                {
                }
            }

            return strDownloadDir;
        }

        // If true, then we're good to go (no file to overwrite or overwrite was approved by user.)
        // If false, then user cancelled operation and wants to do something else.
        private static bool DeleteIfAlreadyExists(AssetType assetType, string destFileName)
        {
            // No prompt is shown when the destination is free.
            if (!File.Exists(destFileName))
            {
                return true;
            }

            string body = null;
            string title = null;

            // Every kind except Template uses one resource for both title and body; every kind
            // GetDownloadDir accepts has a case here.
            switch (assetType)
            {
                case AssetType.Vector:
                case AssetType.VectorPattern:
                    title = Properties.Resources.ReplaceExistingVectorPattern;
                    body = Properties.Resources.ReplaceExistingVectorPattern;
                    break;

                case AssetType.Bitmap:
                case AssetType.BitmapPattern:
                case AssetType.Pattern:
                    title = Properties.Resources.ReplaceExistingBitmapPattern;
                    body = Properties.Resources.ReplaceExistingBitmapPattern;
                    break;

                case AssetType.Fill:
                    title = Properties.Resources.ReplaceExistingFill;
                    body = Properties.Resources.ReplaceExistingFill;
                    break;

                case AssetType.ImageList:
                    title = Properties.Resources.ReplaceExistingImageList;
                    body = Properties.Resources.ReplaceExistingImageList;
                    break;


                case AssetType.PhotoFrame:
                case AssetType.PictureFrameCPT:
                    title = Properties.Resources.ReplaceExistingPhotoFrame;
                    body = Properties.Resources.ReplaceExistingPhotoFrame;
                    break;

                case AssetType.Template:
                    title = Properties.Resources.ReplaceExistingTemplateTitle;
                    body = Properties.Resources.ReplaceExistingTemplate;
                    break;
            }

            // The message is the body, a line break and the full destination path; No declines and
            // Yes deletes the old file.
            if (System.Windows.MessageBox.Show((body + System.Environment.NewLine + destFileName), title, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return false;
            }
            else
            {
                try
                {
                    // Delete failures are ignored and true is still returned, leaving the existing
                    // file to the overwrite in File.Copy.
                    File.Delete(destFileName);
                }
                catch (Exception)
                {
                }
                return true;
            }
        }

        /// <summary>
        /// A supplied callback receives the local path and no message is shown; without one, only
        /// Vector, Bitmap and Fill show the installed message and other kinds finish silently.
        /// </summary>
        private static void NotifyComplete(AssetType assetType, string destFileName, NotifyDownloadComplete notifyDownloadComplete)
        {
            // Send a message to the calling app.
            if (notifyDownloadComplete != null)
            {
                notifyDownloadComplete(destFileName);
            }
            else
            {
                // Let the user know it has been installed.
                switch (assetType)
                {
                    case AssetType.Vector:
                    case AssetType.Bitmap:
                    case AssetType.Fill:
                        System.Windows.MessageBox.Show(Properties.Resources.PatternInstalled, Properties.Resources.PatternInstalledTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                        break;
                }
            }
        }

        /// <summary>
        /// Appends a uri-to-path entry for Vector and Bitmap items from the Cyrofen content
        /// provider only. The uri is the target path plus "#" and the badge, or "#-1" when the item
        /// is not a comp, e.g. "x/y#-1".
        /// </summary>
        private static void UpdateMap(AssetType assetType, ISearchResultViewModel item, string strLocalPath)
        {
            if (assetType == AssetType.Vector || assetType == AssetType.Bitmap)
            {
                // Items without a target path, or from any other provider, get no map entry.
                if (!string.IsNullOrEmpty(item.TargetPath) && item.Provider.Guid == SearchProviders.kCyrofenContentGuid)
                {
                    // Update the file map.
                    string target = item.TargetPath + "#";
                    // For a comp with Badge 3 and target path "x/y" the uri becomes "x/y#3".
                    if (item.Model.IsComp)
                    {
                        target += item.Model.Badge.ToString();
                    }
                    else
                    {
                        target += "-1";
                    }

                    XmlDocument xmlDoc = new XmlDocument();
                    // Clearing the resolver stops external resources from being fetched while the
                    // map file loads.
                    xmlDoc.XmlResolver = null;
                    string strFileMap = AppBoxInfo.GetInstance().MapFile;
                    try
                    {
                        XmlElement root = null;
                        // An existing map file is appended to; otherwise a new document with a
                        // declaration and a Maps root is built.
                        if (File.Exists(strFileMap))
                        {
                            xmlDoc.Load(strFileMap);
                            root = xmlDoc.DocumentElement;
                        }
                        else
                        {
                            //Add the xmldeclaration.  Not really needed here, but will be good to have if 
                            //we open this document in an editor.
                            XmlDeclaration xmlDeclaration = xmlDoc.CreateXmlDeclaration("1.0", null, null);
                            xmlDoc.AppendChild(xmlDeclaration);

                            // Add root.
                            root = xmlDoc.CreateElement(@"Maps");
                            xmlDoc.AppendChild(root);
                        }

                        // A new Map element is added on every call, even when the same uri is
                        // already present, so repeated downloads leave repeated entries.
                        XmlElement map = xmlDoc.CreateElement(@"Map");
                        map.SetAttribute("uri", target);
                        map.SetAttribute("path", strLocalPath);
                        root.AppendChild(map);
                        // The whole document is written back; load or save errors are swallowed
                        // and Execute goes on to the notification.
                        xmlDoc.Save(strFileMap);
                    }
                    catch (System.Exception)
                    {
                        //May not be able to save this.
                    }
                }
            }
        }
    }
}
