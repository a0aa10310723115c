/*
 * Declares the digital asset operations (category XML, paged search, category-node search, single
 * and multiple file downloads, asset lookup and release). Every member except Release reports its
 * outcome as an ePCU_FUNCTIONS_RETURN and returns any data through out parameters.
 */
namespace IXNOZO
{
    /// <summary>
    /// Digital asset manager API
    /// </summary>
    public interface IDAM
    {
        ePCU_FUNCTIONS_RETURN GetCategoryXML(out string strXMLBuffer, out int n);

        ePCU_FUNCTIONS_RETURN Search(string search, int eSortOrder, int ePCUExclude, string entitlement, int nStartIndex, int nCount, out int nTotalRecords, out MSXML2.IXMLDOMDocument2 assets);

        ePCU_FUNCTIONS_RETURN SearchCategoryNode(string categoryNodePath, int eSortOrder, string entitlement, int nStartIndex, int nCount, out int nTotalRecords, out MSXML2.IXMLDOMDocument2 assets);

        ePCU_FUNCTIONS_RETURN DownloadFile(string fileURL, bool bSilent, string strDestinationPath, bool bAsync);

        ePCU_FUNCTIONS_RETURN DownloadFiles(string filesURLList, bool bSilent, string strDestinationPath, bool bAsync);

        ePCU_FUNCTIONS_RETURN GetAssetData(string assetId, out MSXML2.IXMLDOMDocument assets);

        void Release(bool bNoUse);
    }
}
