// Stand-in for the online asset service's enumerations: the reasons a user may flag an asset for,
// the purchase actions it records and the orders it sorts results in.
namespace CrlInterop
{
    /// <summary>
    /// Why an asset is flagged; FlagAssetDialog offers these in order.
    /// </summary>
    public enum FlagReason
    {
        Inappropriate,
        Copyright,
        Spam,
        Other
    }

    public enum IPPAction
    {
        IppBuy
    }

    /// <summary>
    /// The order a search lists its results in; the fill picker's sort list offers these in order.
    /// </summary>
    public enum SortOrder
    {
        Relevance,
        Newest,
        Name
    }
}
