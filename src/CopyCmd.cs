/*
 * Copy command: it clears any cut marking on the selected folder items, then copies the selection
 * from the current folder to the clipboard. It is enabled only when the transfer manager reports
 * that the selection can be copied.
 */
using Transfers;

namespace Connect
{
    public class CopyCmd : Cyrofen.Utilities.RelayCommand
    {
        public CopyCmd(IItemListViewModel2 viewModel)
            : base(executeParam =>
            {
                CommandUtils.UpdateItemsIsBeingCutState(viewModel.SelectedFolderItems, false);

                Clipboard.Copy(CommandUtils.GetISearchFolder(viewModel.SelectedFolder), viewModel.SelectedItems);
            }, canExecuteParam =>
            {
                return Manager.CreateSourceData(viewModel.SelectedItems).CanBeCopied;

            }, true)
        {
            Text = Properties.Resources.CopyCommandLabel;
        }
    }
}
