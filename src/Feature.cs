/*
 * Declares a parameterless delegate type that returns a Providers.AssetType value.
 */
using System.Runtime.Serialization.Json;

namespace Connect
{
    public delegate Providers.AssetType GetAssetType();
}
