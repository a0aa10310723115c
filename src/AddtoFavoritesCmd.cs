/*
 * Adds the selected folder items to the favorite folders kept in the app preferences. For each
 * selected item whose model is an ISearchFolder, it looks up the matching folder entry by provider
 * Guid and full display name. It searches the library list first and then the general folder list,
 * and adds the entry unless it is already a favorite. Preferences are saved and a change
 * notification is raised only when at least one folder was added. The command is enabled only when
 * the view model is loaded, something is selected, and every selected item allows adding to
 * favorites.
 */
using Cyrofen.Utilities;
using Providers;
using System;
using System.Linq;

namespace Connect
{
    public class AddtoFavoritesCmd : RelayCommand
    {
        public AddtoFavoritesCmd(IItemListViewModel2 viewModel)
            : base(executeParam =>
            {
                bool filesAdded = false;
                foreach (ISearchResultViewModel item in viewModel.SelectedFolderItems)
                {
                    ISearchFolder searchFolder = item.Model as ISearchFolder;
                    if (searchFolder != null)
                    {
                        Folder folderViewModel = AppPrefsVM.GetInstance().FindFolderViewModel(AppPrefsVM.GetInstance().LibraryListViewModel, item.Provider.Guid, searchFolder.FullDisplayName);
                        if (folderViewModel == null)
                        {
                            folderViewModel = AppPrefsVM.GetInstance().FindFolderViewModel(AppPrefsVM.GetInstance().Folders, item.Provider.Guid, searchFolder.FullDisplayName);
                        }
                        if (folderViewModel != null && !AppPrefsVM.GetInstance().FavoriteFolders.Contains(folderViewModel))
                        {
                            AppPrefsVM.GetInstance().FavoriteFolders.Add(folderViewModel);
                            filesAdded = true;
                        }
                    }

                    // Feature tracking runs once per selected item, including items that are not
                    // search folders or were already favorites.
                    AppPrefs.GetInstance().TrackFeature("AddtoFavourites");
                }

                if (filesAdded)
                {
                    AppPrefsVM.GetInstance().SavePrefs(false);

                    // we will manually trigger a notify property changed event for favorite folders. We can't intercept the event on the source folder.
                    AppPrefs.GetInstance().GeneralSettings.FavoritesCustomized = true;
                    AppPrefs.GetInstance().NotifyPropertyChanged("GeneralSettings");
                }
            }, canExecuteParam =>
            {
                if (!viewModel.IsLoaded || !(viewModel.SelectedFolderItems.Count > 0))
                {
                    return false;
                }
                return viewModel.SelectedFolderItems.All(item => item.CanAddToFavorites);
            }, true)
        {
            Text = Properties.Resources.AddToFavorites;
        }
    }
}
