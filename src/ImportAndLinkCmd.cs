namespace Connect
{
    /// <summary>
    /// Imports the selection into the hosting docker's document as links to the files.
    /// </summary>
    public class ImportAndLinkCmd : ImportCmd
    {
        public ImportAndLinkCmd(IItemListViewModel viewModel)
            : base(viewModel, (vm, strFiles) => vm.ImportAndLink(strFiles))
        {
            Text = Connect.Properties.Resources.ImportAndLink;
        }
    }
}
