/*
 * A command that opens, through the app launcher, the directory that contains the one selected
 * file or folder.
 */
using System.IO;
using Cyrofen.Utilities;
using Providers;

namespace Connect
{
    /// <summary>
    /// Opens the folder that holds the selected file or folder.
    /// </summary>
    public class OpenFileLocationCmd : RelayCommand
    {
        public OpenFileLocationCmd(IItemListViewModel viewModel)
            : base(
            // execute
            executeParam =>
            {
                AppLauncher.GetInstance().Open(Path.GetDirectoryName(viewModel.SelectedFolderItems[0].TargetPath));
            },
            // can execute
            canExecuteParam =>
            {
                // Exactly one item must be selected, folders included, because execute reads only
                // index 0.
                if (!viewModel.IsLoaded || viewModel.SelectedFolderItems.Count != 1)
                    return false;

                string strPath = viewModel.SelectedFolderItems[0].TargetPath;
                // The path must exist on disk and have a parent. GetDirectoryName returns null for
                // a root such as C:\, so selecting a drive root disables the command.
                return (File.Exists(strPath) || Directory.Exists(strPath)) && Path.GetDirectoryName(strPath) != null;
            },
            // isDynamic
            true)
        {
            Text = Connect.Properties.Resources.OpenFileLocation;
        }
    }
}
