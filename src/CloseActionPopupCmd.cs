using Cyrofen.Utilities;

namespace Connect
{
    /// <summary>
    /// Closes the action popup of a result list (bound to Escape); enabled while it shows.
    /// </summary>
    public class CloseActionPopupCmd : RelayCommand
    {
        public CloseActionPopupCmd(ActionPopupListHelper popupHelper)
            : base(
            executeParam => popupHelper.IsShowingActionPopup = false,
            canExecuteParam => popupHelper.IsShowingActionPopup,
            true)
        {
        }
    }
}
