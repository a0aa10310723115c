/*
 * Sets each selected item's visibility to false on the service, one synchronous call per item, and
 * then has the view model drop the selection from the list. The command is enabled only when the
 * list is loaded, the manager is not multi-seat, the internet is connected and every selected
 * provider supports hiding.
 */
using System;
using CrlInterop;
using Providers;

#pragma warning disable 618

namespace Connect
{
    /// <summary>
    /// Hides the selected items on the service, then removes them from the list; without access
    /// nothing is hidden and the list stays as it is.
    /// </summary>
    public class HideAssetCmd : Cyrofen.Utilities.RelayCommand
    {
        public HideAssetCmd(IItemListViewModel1 viewModel)
            : base(
                executeParam =>
                {
                    SearchList<ISearchResultViewModel> selectedItems = viewModel.SelectedItems;
                    if (SignInHelper.CheckAccessToAssetCommands())
                    {
                        foreach (ISearchResultViewModel item in selectedItems)
                        {
                            CrlInterop.DigitalAssetManager manager = new CrlInterop.DigitalAssetManager();
                            manager.SetAssetVisibility(Convert.ToInt32(item.ItemForSCI.Model.ProviderItemID), false);
                        }
                        // This runs only after every visibility call has returned. If one call
                        // throws, no item is removed from the list, even those already hidden.
                        viewModel.RemoveSelectedItems();
                    }
                },
                canExecuteParam =>
                {
                    CrlInterop.DigitalAssetManager manager = new CrlInterop.DigitalAssetManager();
                    if (!viewModel.IsLoaded || manager.IsMultiSeat || !Cyrofen.Utilities.InternetMonitor.GetInstance().IsInternetConnected)
                        return false;

                    // An empty selection stays false, and the loop stops at the first provider
                    // without hide support.
                    bool canExecute = viewModel.SelectedItems.Count > 0;
                    foreach (ISearchResultViewModel item in viewModel.SelectedItems)
                    {
                        canExecute &= item.ItemForSCI.Provider.SupportsHide;
                        if (!canExecute)
                            break;
                    }
                    return canExecute;
                })
        {
        }
    }
}
