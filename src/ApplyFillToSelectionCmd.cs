using System.Windows;
using Cyrofen.Utilities;
using Providers;

namespace Connect
{
    /// <summary>
    /// Applies the selected item as a fill to the selection of the document that the list's
    /// host (an IApplyFill among its ancestors) edits.
    /// </summary>
    public class ApplyFillToSelectionCmd : RelayCommand
    {
        public ApplyFillToSelectionCmd(IItemListViewModel1 viewModel)
            : base(
            // execute
            executeParam =>
            {
                IApplyFill target = CommonOperation.FindAncestor(typeof(IApplyFill), viewModel as UIElement) as IApplyFill;
                ISearchResultViewModel item = viewModel.SelectedItems[0];
                string strPath = item.Provider.GetLocalPath(item, true);
                if (target != null && !string.IsNullOrEmpty(strPath))
                    target.ApplyFillToSelection(strPath);
            },
            // can execute
            canExecuteParam =>
            {
                IApplyFill target = CommonOperation.FindAncestor(typeof(IApplyFill), viewModel as UIElement) as IApplyFill;
                return viewModel.IsLoaded && viewModel.SelectedItems.Count == 1 && target != null && target.IsDocumentActive;
            },
            // isDynamic
            true)
        {
            Text = Connect.Properties.Resources.ApplyFill;
        }
    }
}
