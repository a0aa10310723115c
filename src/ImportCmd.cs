/*
 * Builds the command that imports the selected list items into the active document of the
 * enclosing docker. Execution makes remote items local through CommandUtils.EnsureFilesAreLocal,
 * joins each local path, optionally prefixed with composition or watermark data, into one
 * semicolon-separated string and hands it to an import delegate. The public constructor's delegate
 * calls IDockerViewModel.Import, and the protected constructor lets a subclass supply another. The
 * command is enabled only for a loaded list inside a docker with an active document.
 */
using System;
using System.Windows;
using Cyrofen.Utilities;
using Providers;

namespace Connect
{
    public class ImportCmd : RelayCommand
    {
        public ImportCmd(IItemListViewModel viewModel)
            : this(viewModel, (vm, strFiles) => vm.Import(strFiles))
        {
        }

        /// <param name="import">Hands the files to the docker: placed, at their original position, or linked.</param>
        protected ImportCmd(IItemListViewModel viewModel, Action<IDockerViewModel, string> import)
            : base(
            // execute
            executeParam =>
            {
                // A false result, from items of several remote providers or a failed download,
                // ends execution here, so nothing is imported.
                if (!CommandUtils.EnsureFilesAreLocal(viewModel, viewModel.SelectedItems))
                {
                    // we could not get the files, this button should have been disabled by now
                    return;
                }

                // The cast throws if the view model is not a UIElement, since the docker is found
                // by walking up the element tree.
                IDockerViewModel vm = CommonOperation.FindAncestor(typeof(IDockerViewModel), (UIElement)viewModel) as IDockerViewModel;

                string strImportToDraw = "";
                foreach (ISearchResultViewModel item in viewModel.SelectedItems)
                {
                    string strPath = item.Provider.GetLocalPath(item);
                    if (String.IsNullOrEmpty(strPath))
                        continue;

                    string strFile = strPath;
                    if (item.Model.IsComp && !String.IsNullOrEmpty(item.Model.WebsiteUrl))
                    {
                        // Example: website U and local path P give "COMPSOURCE=U;P".
                        strFile = "COMPSOURCE=" + item.Model.WebsiteUrl + ";" + strPath;
                    }

                    if (!String.IsNullOrEmpty(item.TargetPath) &&
                        item.Provider.Guid == SearchProviders.kCyrofenContentGuid)
                    {
                        // This replaces any COMPSOURCE prefix built above. Target T with badge 3
                        // and path P gives "WATERMARK=T#3;P", and a non-composition item gives
                        // "WATERMARK=T#-1;P".
                        strFile = "WATERMARK=" + item.TargetPath + "#";
                        if (item.Model.IsComp)
                            strFile += item.Model.Badge.ToString();
                        else
                            strFile += "-1";

                        strFile += ";" + strPath;
                    }

                    // Two plain paths A and B give "A;B". If no item has a local path, the
                    // delegate receives an empty string.
                    if (strImportToDraw != "")
                        strImportToDraw += ";";
                    strImportToDraw += strFile;
                }

                AppPrefs.GetInstance().TrackFeature("Import");
                import(vm, strImportToDraw);
            },
            // can execute
            canExecuteParam =>
            {
                if (!viewModel.IsLoaded)
                    return false;

                // Get docker view model
                IDockerViewModel vm = CommonOperation.FindAncestor(typeof(IDockerViewModel), (UIElement)viewModel) as IDockerViewModel;
                if (null == vm) return false;

                if (!vm.IsDocumentActive) return false;

                bool bCanExecute = viewModel.SelectedItems.Count > 0;

                foreach (ISearchResultViewModel item in viewModel.SelectedItems)
                {
                    // Each item must be a file from an available provider and not a font or
                    // collection, so one failing item disables the command for the whole
                    // selection.
                    bCanExecute &= (item.Provider.IsAvailable && CommandUtils.IsFile(item)) &&
                        (item.Model.AssetType != AssetType.eFont) &&
                        !(item.Model.AssetType == AssetType.eCollection);
                    if (!bCanExecute)
                    {
                        break;
                    }
                }

                return bCanExecute;
            },
            // isDynamic
            true)
        {
            Text = Connect.Properties.Resources.Import;
            IconPath = "pack://application:,,,/Connect;component/Resources/import.ico";
        }
    }
}
