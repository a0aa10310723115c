// Stand-in for the providers library's feature contract: feature and premium queries that the
// program's licensing component answers and hands to the providers.
namespace Providers
{
    /// <summary>
    /// Checks and tracks features by name string.
    /// </summary>
    public interface IFeatureManager
    {
        bool IsFeatureAvailable(string strFeature, bool bSublicense = true);

        bool IsFeatureUnavailableTeaser(string strFeature);

        bool IsPremiumMembershipAvailable { get; }

        string TrackFeature { set; }
    }
}
