using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Providers;
using Cyrofen.Utilities;

namespace Connect
{
    /// <summary>
    /// Static helpers shared by the open, import and open-in-application commands; every method
    /// takes the list view model or items explicitly and keeps no state.
    /// </summary>
    public class CommandUtils
    {
        private static CommandUtils s_CommandUtils = new CommandUtils();

        static CommandUtils()
        {

        }

        /// <summary>
        /// Returns true when every item already has a usable local copy or was fetched; false when
        /// no remote owner is found or the items span more than one remote provider.
        /// </summary>
        static public bool EnsureFilesAreLocal(IItemListViewModel viewModel, SearchList<ISearchResultViewModel> items, AssetType assetType = AssetType.eAllAssets)
        {
            IProvider singleOwner = null;
            bool allItemsFromSameProvider = true;
            bool containComposition = false;
            bool allLocalItems = true;

            IProvider localSearchProvider = SearchProviders.Instance.LocalSearchProvider;

            foreach (ISearchResultViewModel item in items)
            {
                // Items from the local search provider are already on disk and never decide the
                // owner, so a mix of local items and one remote provider is still accepted.
                if (item.Provider == localSearchProvider)
                    continue;

                allLocalItems = false;

                if (singleOwner == null)
                {
                    singleOwner = item.Provider;
                }
                else if (item.Provider != singleOwner)
                {
                    // A second remote provider ends the scan at once, and the method returns false
                    // without downloading anything.
                    allItemsFromSameProvider = false;

                    // we can do only 1 item provider
                    containComposition = false;

                    break;
                }
                // Only collected for items of the single owner; it is not read further in this
                // method.
                containComposition |= item.Model.IsComp;
            }

            // An empty list also lands here, since no item clears the flag, so nothing is
            // downloaded and the call succeeds.
            if (allLocalItems)
                return true;

            // Unreachable once some item is remote, because that item sets the owner; kept as a
            // guard before the owner is used below.
            if (singleOwner == null)
                return false;

            if (!allItemsFromSameProvider)
                return false;

            // We should show progress if we have to download file(s) & update DB
            if (singleOwner.ShowProgressDialog)
                return Connect.ProgressDialog.Utils.DownloadFiles(items, null);
            else
                return singleOwner.GetLocalPaths(items);
        }

        /// <summary>
        /// Expands the selection to whole font families: for each selected font, every listed font
        /// whose name starts with that family is collected, and only families with two or more
        /// fonts are returned.
        /// </summary>
        static public SearchList<ISearchResultViewModel> GetSelectedFontFamilies(IItemListViewModel viewModel)
        {
            Dictionary<string, SearchList<ISearchResultViewModel>> fontFamiliesPair = new Dictionary<string, SearchList<ISearchResultViewModel>>();

            foreach (ISearchResultViewModel selectedItem in viewModel.SelectedItems)
            {
                string strFontPath = selectedItem.Provider.GetLocalPath(selectedItem);
                // Items with no local copy cannot be read for a font name, so they add no family.
                if (String.IsNullOrEmpty(strFontPath))
                    continue;

                // Get selected font family name 
                if (selectedItem.Model.AssetType == AssetType.eFont)
                {
                    string strFontFamily = null;
                    string strFontName = Cyrofen.Utilities.FontUtils.GetFontName(strFontPath);
                    if (strFontName != null)
                    {
                        // if we face one of the font names see examples in comments bellow
                        // we have to pick the first part of the name before the first found space or dash

                        // Arial MT Condensed Light
                        // Berlin Sans FB 
                        // Consolas Bold Italic 
                        // Corbel-Bold 
                        // GoodDog-BoldOblique 
                        // JasmineUPC-BoldOblique 
                        // MalgunGothic-Semilight
                        int separatorIndex = strFontName.IndexOfAny(new char[] { '-', ' ' });

                        // Some font names does not have space nor dash
                        if (separatorIndex > 0)
                            strFontFamily = strFontName.Remove(separatorIndex);
                        else
                            strFontFamily = System.IO.Path.GetFileNameWithoutExtension(strFontName);

                        if (strFontFamily != null)
                        {
                            SearchList<ISearchResultViewModel> familyFonts;
                            // A family already gathered for an earlier selected font is not
                            // scanned again, so duplicates in the result come only from
                            // overlapping prefixes.
                            if (!fontFamiliesPair.TryGetValue(strFontFamily, out familyFonts))
                                familyFonts = new SearchList<ISearchResultViewModel>();
                            else
                                continue;

                            foreach (ISearchResultViewModel item in viewModel.Items)
                            {
                                string strCurrentFontPath = item.Provider.GetLocalPath(item);
                                bool bIsFont = item.Model.AssetType == AssetType.eFont;
                                if (!String.IsNullOrEmpty(strCurrentFontPath) && bIsFont)
                                {
                                    // We need to get the actual name
                                    string curFontName = Cyrofen.Utilities.FontUtils.GetFontName(strCurrentFontPath);
                                    // Plain prefix match, so family "Arial" also collects
                                    // "ArialNarrow"; the match is culture-sensitive and
                                    // case-sensitive.
                                    if (curFontName != null && curFontName.StartsWith(strFontFamily))
                                    {
                                        familyFonts.Add(item);
                                    }
                                }
                            }

                            if (familyFonts.Count > 0)
                            {
                                fontFamiliesPair.Add(strFontFamily, familyFonts);
                            }
                        }
                    }
                }
            }

            // If family has single font that does not choose it
            SearchList<ISearchResultViewModel> newFonts = new SearchList<ISearchResultViewModel>();
            foreach (KeyValuePair<string, SearchList<ISearchResultViewModel>> pair in fontFamiliesPair)
            {
                // Families with one font add nothing; a single selected font with no siblings
                // therefore yields an empty list.
                if (pair.Value.Count > 1)
                    newFonts.AddRange(pair.Value);
            }

            return newFonts;
        }

        /// <summary>
        /// Open items in specified 3rd party application
        /// </summary>
        /// <param name="strAppPath">File name of the 3party ap[lication</param>
        /// <param name="strAdditionalParams">Additional command line parameters</param>
        /// <param name="bAddOnlyFileName">
        /// true if we need to add file names,
        /// false if we need additional info also, like fileName; compSource, watermark</param>
        /// <returns>True if all items was properly opened...</returns>
        static public bool OpenInApplication(IItemListViewModel viewModel,
            string strAppPath, string strAdditionalParams, bool bAddOnlyFileName = false)
        {
            // as we can not run multiple DRAW instances we need to make sure that all files are local
            // before even tryign to run DRAW
            if (!EnsureFilesAreLocal(viewModel, viewModel.SelectedItems))
                return false;

            // One dictionary per file, passed to the launcher in selection order; keys are
            // "fileName" and optionally "compSource" or "watermark".
            List<Dictionary<string, string>> listItemInfo = new List<Dictionary<string, string>>();

            foreach (ISearchResultViewModel item in viewModel.SelectedItems)
            {
                string filePath = item.Provider.GetLocalPath(item);
                // Items still without a local path after the download step are skipped rather than
                // failing the whole launch.
                if (String.IsNullOrEmpty(filePath))
                    continue;

                Dictionary<string, string> itemInfo = new Dictionary<string, string>();
                itemInfo.Add("fileName", filePath);

                if (bAddOnlyFileName == false)
                {
                    if (item.Model.IsComp && !String.IsNullOrEmpty(item.Model.WebsiteUrl))
                    {
                        itemInfo.Add("compSource", item.Model.WebsiteUrl);
                    }

                    // For Cyrofen content with a target path the watermark entry replaces
                    // compSource, so at most one of the two is sent per item. Example: target "x"
                    // with badge 3 gives "x#3"; a non-trial item gives "x#-1".
                    if (!String.IsNullOrEmpty(item.TargetPath) &&
                        item.Provider.Guid == SearchProviders.kCyrofenContentGuid)
                    {
                        if (item.Model.IsComp)
                            itemInfo.Add("watermark", item.TargetPath + "#" + item.Model.Badge.ToString());
                        else
                            itemInfo.Add("watermark", item.TargetPath + "#-1");

                        itemInfo.Remove("compSource");
                    }
                }
                listItemInfo.Add(itemInfo);
            }

            // False when no selected item had a local path, and the application is then not
            // launched.
            if (listItemInfo.Count > 0)
            {
                FileUtils.LaunchApp(strAppPath, listItemInfo, strAdditionalParams);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Navigates into the first folder or directory shortcut found and returns; only when none
        /// qualifies are the files made local and opened one by one.
        /// </summary>
        static public bool OpenSelectedItems(IItemListViewModel viewModel)
        {
            // Do not try to navigat into/download anything if contains folder - we can not navigate into multiple folders
            foreach (ISearchResultViewModel item in viewModel.SelectedItems)
            {
                // Items that cannot be navigated to are ignored both here and in the open loop
                // below.
                if (!item.CanNavigateTo) continue;

                ISearchFolder folder = item.Model as ISearchFolder;
                if (null != folder)
                {
                    // Get the folder path of the selected item
                    string strFolderPath = folder.FullDisplayName;

                    // Get the corresponding library folder
                    Folder library = AppPrefsVM.GetInstance().FindFolderViewModel(
                        AppPrefsVM.GetInstance().LibraryListViewModel, item.Model.ProviderID,
                        strFolderPath);

                    // If not found, look for the corresponding folder in the Folders category
                    if (null == library)
                    {
                        // Library folders are tried first under the item's own provider; the
                        // Folders category is searched only under the local provider.
                        library = AppPrefsVM.GetInstance().FindFolderViewModel(AppPrefsVM.GetInstance().Folders,
                            SearchProviders.Instance.LocalSearchProvider.Guid,
                            strFolderPath);
                    }

                    if (null != library)
                    {
                        UIElement vmElement = viewModel as UIElement;
                        if (null != vmElement)
                        {
                            // Navigate to the found library folder
                            vmElement.RaiseEvent(new BrowseEventArgs(vmElement, library, eProviderTree.Folders));
                            // Navigation only happens when the view model is also a UIElement;
                            // otherwise the scan goes on to later items.
                            return true;
                        }
                    }
                }
                else if (item.ShortCutTargetPath != null && item.ShortCutTargetPath != "")
                {
                    string targetPath = item.ShortCutTargetPath;

                    // Check if it is a network path
                    bool isNetworkRoot = targetPath.StartsWith(@"\\") &&
                                    targetPath.IndexOf(@"\", 2) == -1;

                    // Check if it is a data drive
                    bool isDataDrive = false;
                    if (!isNetworkRoot)
                    {
                        try
                        {
                            isDataDrive = (File.GetAttributes(targetPath) & FileAttributes.Directory)
                                              == FileAttributes.Directory;
                        }
                        catch (System.Exception)
                        {
                            UIElement vmElement = viewModel as UIElement;
                            if (null != vmElement)
                            {
                                vmElement.RaiseEvent(new NavigateEventArgs(vmElement, eLandingPage.eError));
                                // An unreadable shortcut target shows the error page and stops; no
                                // file of the selection is opened.
                                return true;
                            }
                            return false;
                        }
                    }

                    if (isDataDrive || isNetworkRoot)
                    {
                        Folder library = AppPrefsVM.GetInstance().FindFolderViewModel(
                            AppPrefsVM.GetInstance().Folders,
                            SearchProviders.Instance.LocalSearchProvider.Guid,
                            targetPath);

                        if (null == library)
                        {
                            // Falls back to a folder built from the item's URI when the target is
                            // not among the known Folders.
                            library = new Folder(SearchProviders.Instance.LocalSearchProvider,
                                SearchProviders.Instance.LocalSearchProvider.GetFolder(item.URI));
                        }

                        if (null != library)
                        {
                            UIElement vmElement = viewModel as UIElement;
                            if (null != vmElement)
                            {
                                // Navigate to the found library folder
                                vmElement.RaiseEvent(new BrowseEventArgs(vmElement, library, eProviderTree.Folders));
                                return true;
                            }
                        }
                    }
                }
            }

            // Only open files (folder has alrady been navigated into)
            if (!EnsureFilesAreLocal(viewModel, viewModel.SelectedItems))
            {
                // we could not get the files, this button should have been disabled by now
                return false;
            }

            // Finally we can open all the files
            foreach (ISearchResultViewModel item in viewModel.SelectedItems)
            {
                string strPath = null;
                if (item.CanNavigateTo)
                {
                    strPath = item.Provider.GetLocalPath(item);
                }
                if (null == strPath)
                {
                    continue;
                }

                // Tracked once per opened file, not once per command.
                AppPrefs.GetInstance().TrackFeature("Open");
                FileUtils.Open(strPath);
            }

            return true;
        }

        static public bool IsFile(ISearchResultViewModel item)
        {
            // Web items count as files unless they are web folders; file-system items only when
            // their target exists on disk now.
            bool isFileViewModel = item is WebItemViewModel && !(item.Model is WebItemFolder);
            bool isFile = item is FileSystemItemViewModel && File.Exists(item.TargetPath);

            return (isFile || isFileViewModel);
        }

        /// <summary>
        /// A null sequence is a no-op; each item gets the same flag.
        /// </summary>
        static public void UpdateItemsIsBeingCutState(System.Collections.Generic.IEnumerable<ISearchResultViewModel> items, bool bIsBeingCut)
        {
            if (items == null)
                return;

            foreach (ISearchResultViewModel item in items)
            {
                item.IsBeingCut = bIsBeingCut;
            }
        }

        static public ISearchFolder GetISearchFolder(Folder folder)
        {
            return (folder == null) ? null : folder.SearchFolder;
        }

        static public ISearchFolderManipulator GetISearchFolderManipulator(Folder folder)
        {
            ISearchFolder searchFolder = GetISearchFolder(folder);
            return (searchFolder == null) ? null : searchFolder.Manipulator;
        }

        static public ISearchResultItem GetISearchResultItem(Folder folder)
        {
            ISearchFolder searchFolder = GetISearchFolder(folder);
            return (searchFolder == null) ? null : searchFolder.SearchResultItem;
        }

        /// <summary>
        /// Builds where a font is stored in the fonts directory, named after its title plus the
        /// file's extension; non-font items keep their file name.
        /// </summary>
        static public void GetOldFontPaths(ISearchResultViewModel item,
            out string downloadFolder, out string downloadFileName, out string downloadFilePath)
        {
            downloadFolder = AppBoxInfo.GetInstance().GetFontsDir();

            // Let's get the name of the font from title
            string currentFontName = null;

            // Make sure we test this only for fonts
            if (item.Model.AssetType == AssetType.eFont)
            {
                if (!String.IsNullOrEmpty(item.Model.Title))
                {
                    currentFontName = item.Model.Title + Path.GetExtension(item.Model.FileName);
                }
                else
                {
                    currentFontName = item.Model.FileName;
                }

                // Characters not allowed in Windows file names are replaced with "_". Example:
                // title "A/B" with "x.ttf" gives "A_B.ttf".
                currentFontName = currentFontName.Replace('\\', '_')
                                      .Replace('/', '_')
                                      .Replace(':', '_')
                                      .Replace('*', '_')
                                      .Replace('?', '_')
                                      .Replace('<', '_')
                                      .Replace('>', '_')
                                      .Replace('"', '_')
                                      .Replace('|', '_');


                // Trial fonts are stored as a watermark preview image, so "A_B.ttf" becomes
                // "A_B.ttf.Watermark.jpg".
                if (item.Model.IsComp)
                    downloadFileName = currentFontName + ".Watermark.jpg";
                else
                    downloadFileName = currentFontName;
            }
            else
                downloadFileName = item.Model.FileName;

            downloadFilePath = Path.Combine(downloadFolder, downloadFileName);
        }
    }
}
