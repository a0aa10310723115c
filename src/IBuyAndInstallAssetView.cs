using System;
using Providers;

namespace Connect
{
    /// <summary>
    /// A store view showing one asset at a time, for the buy, install and plan commands.
    /// </summary>
    public interface IBuyAndInstallAssetView
    {
        ISearchResultViewModel CurrentItem { get; }

        bool IsLoaded { get; }

        IntPtr OwningWindowHandle { get; }
    }
}
