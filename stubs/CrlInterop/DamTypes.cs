// Stand-in for the online asset service's enumerations: the reasons a user may flag an asset for,
// and the purchase actions it records.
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
}
