namespace Connect
{
    using Providers;
    using System.Windows;

    /// <summary>
    /// Contract for a list of found items that the online asset commands and the action popup
    /// act on.
    /// </summary>
    public interface IItemListViewModel1
    {
        /// <summary>
        /// The selected items the commands act on.
        /// </summary>
        SearchList<ISearchResultViewModel> SelectedItems { get; }

        bool IsLoaded { get; }

        /// <summary>
        /// The window that dialogs opened from this list take as their owner.
        /// </summary>
        Window HostWindow { get; }

        void RemoveSelectedItems();
    }
}
