namespace Connect
{
    /// <summary>
    /// Imports the selection into the hosting docker's document at the position the files hold.
    /// </summary>
    public class ImportAtOriginalPositionCmd : ImportCmd
    {
        public ImportAtOriginalPositionCmd(IItemListViewModel viewModel)
            : base(viewModel, (vm, strFiles) => vm.ImportAtOriginalPosition(strFiles))
        {
            Text = Connect.Properties.Resources.ImportAtOriginalPosition;
        }
    }
}
