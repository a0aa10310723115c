using Providers;

namespace Connect
{
    /// <summary>
    /// What a store command acts on: the item and the view that shows it.
    /// </summary>
    public interface IAssetCommandData
    {
        ISearchResultViewModel ItemViewModel { get; set; }

        IBuyAndInstallAssetView BuyAndInstallAssetView { get; set; }
    }
}
