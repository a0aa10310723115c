/*
 * Toggles the favourite flag on each selected item after an access check. The flag and count
 * change locally at once, and the new flag goes to the service on a separate background task per
 * item. The command is enabled only when the list is loaded, the manager is not multi-seat, the
 * internet is connected and every selected provider supports favourites.
 */
using System;
using System.Threading.Tasks;
using CrlInterop;
using Providers;

#pragma warning disable 618

namespace Connect
{
    public class SetAssetFavoriteCmd : Cyrofen.Utilities.RelayCommand
    {
        public SetAssetFavoriteCmd(IItemListViewModel1 viewModel)
            : base(
                executeParam =>
                {
                    SearchList<ISearchResultViewModel> selectedItems = viewModel.SelectedItems;
                    if (!SignInHelper.CheckAccessToAssetCommands())
                        return;

                    foreach (ISearchResultViewModel item in selectedItems)
                    {
                        // This is a plain toggle, unlike the vote commands. Example: an item with
                        // 4 favourites that is not a favourite goes to 5 and true, and a second
                        // run brings it back to 4 and false.
                        if (!item.ItemForSCI.Model.IsUserFavorite)
                        {
                            item.ItemForSCI.Model.TotalNumberFavorites += 1;
                            item.ItemForSCI.Model.IsUserFavorite = true;
                        }
                        else
                        {
                            item.ItemForSCI.Model.TotalNumberFavorites -= 1;
                            item.ItemForSCI.Model.IsUserFavorite = false;
                        }

                        // Recorded once per selected item.
                        AppPrefs.GetInstance().TrackFeature("Favourite");

                        ISearchResultViewModel current = item;
                        // Nothing waits for this task. It reads IsUserFavorite when it runs, so
                        // the service gets the flag's value at that moment.
                        Task.Factory.StartNew(() =>
                        {
                            CrlInterop.DigitalAssetManager manager = new CrlInterop.DigitalAssetManager();
                            manager.SetAssetFavorite(Convert.ToInt32(current.ItemForSCI.Model.ProviderItemID), current.ItemForSCI.Model.IsUserFavorite);
                        });
                    }
                },
                canExecuteParam =>
                {
                    CrlInterop.DigitalAssetManager manager = new CrlInterop.DigitalAssetManager();
                    if (!viewModel.IsLoaded || manager.IsMultiSeat || !Cyrofen.Utilities.InternetMonitor.GetInstance().IsInternetConnected)
                        return false;

                    // An empty selection stays false, and the loop stops at the first provider
                    // without favourite support.
                    bool canExecute = viewModel.SelectedItems.Count > 0;
                    foreach (ISearchResultViewModel item in viewModel.SelectedItems)
                    {
                        canExecute &= item.ItemForSCI.Provider.SupportsFavorites;
                        if (!canExecute)
                            break;
                    }
                    return canExecute;
                })
        {
        }
    }
}
