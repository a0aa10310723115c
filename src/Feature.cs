using System.Runtime.Serialization.Json;

namespace Connect
{
    public delegate Providers.AssetType GetAssetType();

    /// <summary>
    /// Checks and tracks features by name string.
    /// </summary>
    public interface IFeatureManager
    {
        bool IsFeatureAvailable(string strFeature);

        bool IsFeatureUnavailableTeaser(string strFeature);

        string TrackFeature { set; }
    }
}
