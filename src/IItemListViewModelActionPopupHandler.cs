namespace Connect
{
    /// <summary>
    /// A result list that shows an action popup for its selected item.
    /// </summary>
    public interface IItemListViewModelActionPopupHandler
    {
        ActionPopupListHelper PopupHelper { get; }
    }
}
