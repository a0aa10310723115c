using System.IO;
using System.Linq;
using Cyrofen.Utilities;
using Microsoft.VisualBasic.FileIO;
using Providers;

namespace Connect
{
    /// <summary>
    /// Sends the selected local files to the Recycle Bin and takes them out of the list.
    /// </summary>
    public class DeleteItemCmd : RelayCommand
    {
        public DeleteItemCmd(IItemListViewModel1 viewModel)
            : base(
            // execute
            executeParam =>
            {
                foreach (ISearchResultViewModel item in viewModel.SelectedItems)
                {
                    FileSystem.DeleteFile(item.TargetPath, UIOption.AllDialogs, RecycleOption.SendToRecycleBin, UICancelOption.DoNothing);
                }

                // Items the user chose to keep stay listed.
                if (viewModel.SelectedItems.All(item => !File.Exists(item.TargetPath)))
                    viewModel.RemoveSelectedItems();
            },
            // can execute
            canExecuteParam =>
            {
                return viewModel.IsLoaded && viewModel.SelectedItems.Count > 0 &&
                    viewModel.SelectedItems.All(item => item.AllowModification && File.Exists(item.TargetPath));
            },
            // isDynamic
            true)
        {
            Text = Connect.Properties.Resources.Delete;
        }
    }
}
