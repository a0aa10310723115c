namespace Connect
{
    using Providers;
    using System;

    /// <summary>
    /// Contract for a list of found items that the local file commands (copy, cut, favourites,
    /// properties) and the buy command act on.
    /// </summary>
    public interface IItemListViewModel2
    {
        /// <summary>
        /// The selected items the commands act on.
        /// </summary>
        SearchList<ISearchResultViewModel> SelectedItems { get; }

        /// <summary>
        /// This is all selected items, this INCLUDES any folders.
        /// </summary>
        SearchList<ISearchResultViewModel> SelectedFolderItems { get; }

        Folder SelectedFolder { get; }
        bool IsLoaded { get; }

        /// <summary>
        /// Native window handle that dialogs opened from this list can use as their owner.
        /// </summary>
        IntPtr OwningWindowHandle { get; }
    }
}
