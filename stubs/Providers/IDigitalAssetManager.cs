// Stand-in for the providers library's content-access contracts: the program hands the online
// content provider an IDigitalAssetManager, through which the provider reads the content service.
using System.Xml;

namespace Providers
{
    public interface IDigitalAssetManager
    {
        XmlDocument CategoryTree { get; }

        void RefreshInterface();

        XmlDocument Search(string searchCriteria, string entitlement, int nStartIndex, int nCount, out int nTotalCount);

        XmlDocument Browse(string path, string entitlement, int nStartIndex, int nCount, out int nTotalCount);

        XmlDocument SearchByAssetID(string assetID);

        bool DownloadAsset(string fileURL, bool bSilent, string strDestinationPath);

        bool DownloadAssets(string filesURLList, bool bSilent, string strDestinationPath);
    }

    /// <summary>
    /// The online content provider as the program configures it.
    /// </summary>
    public interface ICyrofenContentProvider
    {
        IDigitalAssetManager DigitalAssetManager { set; }

        void ClearCachedData();

        void ClearThumbnailCache();
    }
}
