/*
 * Cut command: it clears any existing cut marking on the selected folder items and places the
 * selection on the clipboard as a cut. It marks the selected items as being cut only if the
 * clipboard accepted the cut, and it is enabled only when the transfer manager reports that the
 * selection can be cut.
 */
using Providers;
using Transfers;

namespace Connect
{
    public class CutCmd : Cyrofen.Utilities.RelayCommand
    {
        public CutCmd(IItemListViewModel2 viewModel)
            : base(executeParam =>
            {
                CommandUtils.UpdateItemsIsBeingCutState(viewModel.SelectedFolderItems, false);

                if (Clipboard.Cut(CommandUtils.GetISearchFolder(viewModel.SelectedFolder), viewModel.SelectedItems))
                {
                    CommandUtils.UpdateItemsIsBeingCutState(viewModel.SelectedItems, true);
                }

            },
            canExecuteParam =>
            {
                return Manager.CreateSourceData(viewModel.SelectedItems).CanBeCut;
            }, true)
        {
            Text = Properties.Resources.CutCommandLabel;
        }
    }
}
