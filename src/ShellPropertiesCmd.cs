using Cyrofen.Utilities;

namespace Connect
{
    /// <summary>
    /// Shows the properties dialog of the selected items, folders included.
    /// </summary>
    public class ShellPropertiesCmd : RelayCommand
    {
        public ShellPropertiesCmd(IItemListViewModel2 viewModel)
            : base(
            // execute
            executeParam =>
            {
                PropertiesDialogUtils.Show(viewModel.SelectedFolderItems);
            },
            // can execute
            canExecuteParam =>
            {
                return viewModel.IsLoaded && viewModel.SelectedFolderItems.Count > 0;
            },
            // isDynamic
            true)
        {
            Text = Connect.Properties.Resources.ItemProperties;
        }
    }
}
