/*
 * A command that installs the selected font assets. It first makes sure every selected item's file
 * is on disk, then opens each item's local path with the shell's "install" verb. It is enabled
 * only while the list is loaded, something is selected, and every selected item is a font type
 * from an available provider.
 */
using System.Diagnostics;
using System.Linq;
using Cyrofen.Utilities;
using Providers;

namespace Connect
{
    /// <summary>
    /// Fetches the selected fonts and installs them through the system's font installer.
    /// </summary>
    public class InstallFontCmd : RelayCommand
    {
        public InstallFontCmd(IItemListViewModel1 viewModel)
            : base(
            // execute
            executeParam =>
            {
                // The list is passed through an as cast, which gives null when it is not an
                // IItemListViewModel; a false result ends the command before any install starts.
                if (!CommandUtils.EnsureFilesAreLocal(viewModel as IItemListViewModel, viewModel.SelectedItems))
                    return;

                foreach (ISearchResultViewModel item in viewModel.SelectedItems)
                {
                    string strPath = item.Provider.GetLocalPath(item);
                    // An item without a local path is skipped, and the rest are still installed.
                    if (!string.IsNullOrEmpty(strPath))
                        Process.Start(new ProcessStartInfo(strPath) { Verb = "install", UseShellExecute = true });
                }
            },
            // can execute
            canExecuteParam =>
            {
                // All() is true for an empty selection, so the Count check is what disables the
                // command when nothing is selected.
                return viewModel.IsLoaded && viewModel.SelectedItems.Count > 0 &&
                    viewModel.SelectedItems.All(item => item.Provider.IsAvailable &&
                        (item.Model.AssetType == AssetType.Fonts || item.Model.AssetType == AssetType.eFont));
            },
            // isDynamic
            true)
        {
            Text = Connect.Properties.Resources.InstallFont;
        }
    }
}
