/*
 * Handles upvoting for the list's selected items. After an access check, each item's vote and
 * total change locally at once, and the new vote goes to the service on its own background task.
 * The command is enabled only when the list is loaded, the manager is not multi-seat, the internet
 * is connected and every selected provider supports rating.
 */
using System;
using System.Threading.Tasks;
using CrlInterop;
using Providers;

#pragma warning disable 618

namespace Connect
{
    public class UpVoteAssetCmd : Cyrofen.Utilities.RelayCommand
    {
        public UpVoteAssetCmd(IItemListViewModel1 viewModel)
            : base(
                executeParam =>
                {
                    SearchList<ISearchResultViewModel> selectedItems = viewModel.SelectedItems;
                    if (!SignInHelper.CheckAccessToAssetCommands())
                        return;

                    foreach (ISearchResultViewModel item in selectedItems)
                    {
                        // Only an item with no vote becomes an upvote; any other vote is cleared.
                        // Example: UserVote 0 with 10 votes gives 11 and 1, but UserVote -1 resets
                        // the total and gives 0, not an upvote.
                        if (item.ItemForSCI.Model.UserVote == 0)
                        {
                            item.ItemForSCI.Model.TotalNumberVotes += 1;
                            item.ItemForSCI.Model.UserVote = 1;
                        }
                        else
                        {
                            item.ItemForSCI.Model.ResetTotalNumberVotes();
                            item.ItemForSCI.Model.UserVote = 0;
                        }

                        // Recorded once per selected item, not once per command.
                        AppPrefs.GetInstance().TrackFeature("Upvote");

                        ISearchResultViewModel current = item;
                        // Nothing waits for this task. It reads UserVote when it runs, so the
                        // service gets the model's value at that moment.
                        Task.Factory.StartNew(() =>
                        {
                            CrlInterop.DigitalAssetManager manager = new CrlInterop.DigitalAssetManager();
                            manager.RateAsset(Convert.ToInt32(current.ItemForSCI.Model.ProviderItemID), current.ItemForSCI.Model.UserVote);
                        });
                    }
                },
                canExecuteParam =>
                {
                    CrlInterop.DigitalAssetManager manager = new CrlInterop.DigitalAssetManager();
                    if (!viewModel.IsLoaded || manager.IsMultiSeat || !Cyrofen.Utilities.InternetMonitor.GetInstance().IsInternetConnected)
                        return false;

                    // An empty selection stays false, and the loop stops at the first provider
                    // without rating support.
                    bool canExecute = viewModel.SelectedItems.Count > 0;
                    foreach (ISearchResultViewModel item in viewModel.SelectedItems)
                    {
                        canExecute &= item.ItemForSCI.Provider.SupportsRating;
                        if (!canExecute)
                            break;
                    }
                    return canExecute;
                })
        {
        }
    }
}
