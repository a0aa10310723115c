/*
 * Declares what a list view model exposes: all shown search results, two selections (one with
 * folders, one without), the current folder, browsing and load flags, a native owner window
 * handle, commands that act on items, and ways to refresh one item or the whole view, with
 * ViewUpdated raised for view changes.
 */
namespace Connect
{
    using Providers;
    using System;
    using System.Windows.Input;

    public interface IItemListViewModel
    {
        /// <summary>
        /// The Selected items, this EXCLUDES any selected folders.
        /// </summary>
        Providers.SearchList<Providers.ISearchResultViewModel> SelectedItems { get; }
        
        /// <summary>
        /// This is all selected items, this INCLUDES any folders.
        /// </summary>
        Providers.SearchList<Providers.ISearchResultViewModel> SelectedFolderItems { get; }

        /// <summary>
        /// Every item the list shows.
        /// </summary>
        Providers.SearchList<Providers.ISearchResultViewModel> Items { get; }
        
        Folder          SelectedFolder      { get; }
        bool            IsBrowsingReadOnly  { get; }
        bool            IsLoaded            { get; }
        /// <summary>
        /// This is a raw IntPtr rather than a WPF Window object, so consumers receive a native
        /// handle.
        /// </summary>
        IntPtr          OwningWindow        { get; }

        /// <summary>
        /// These are exposed as ICommand, so bindings can both invoke each action and query
        /// CanExecute.
        /// </summary>
        ICommand        OpenCommand                     { get; }
        ICommand        OpenInDrawCommand               { get; }
        ICommand        OpenInDesignerCommand           { get; }
        ICommand        OpenInPaintCommand              { get; }
        ICommand        ImportCommand                   { get; }
        ICommand        ImportAtOriginalPositionCommand { get; }
        ICommand        ImportAndLinkCommand            { get; }
        ICommand        OpenFileLocationCommand         { get; }

        /// <summary>
        /// This takes a single result, so callers can update one entry without refreshing the whole
        /// view through RefreshView.
        /// </summary>
        void RefreshItem(Providers.ISearchResultViewModel item);
        void RefreshView();

        /// <summary>
        /// This uses plain EventArgs, so handlers get no detail about what changed.
        /// </summary>
        event EventHandler<EventArgs> ViewUpdated;
    }
}
