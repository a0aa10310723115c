using System;
using System.Data.SqlClient;
using MSXML2;
using System.Xml;
using IXNOZO;
using Providers;


namespace Connect
{
    /// <summary>
    /// Contains the DAM calls necessary for interacting with the DAM Service
    /// </summary>
    public class DigitalAssetManager : IDigitalAssetManager
    {
        /// <summary>
        /// Set once in the constructor and reused by RefreshInterface; must not be null.
        /// </summary>
        private IPMAppComponent m_IPMAppComponent = null;
        /// <summary>
        /// Stays an empty document if loading the tree fails, so CategoryTree never returns null.
        /// </summary>
        XmlDocument m_CategoryTree = new XmlDocument();
        //this is the reference to the IPM utility object
        CDam m_DAM = new IXNOZO.CDam();

        /// <summary>
        /// Constructs an instance of a DigitalAssetManager
        /// </summary>
        /// <param name="ipmComponent">The IPAppComponent, already initialized and ready for DAM operations</param>
        public DigitalAssetManager(IPMAppComponent ipmComponent)
        {
            m_IPMAppComponent = ipmComponent;
            // The DAM interface is requested before the tree is read, because
            // InitializeCategoryTree calls into m_DAM.
            m_IPMAppComponent.GetDAMInterface();
            // Also registers this instance with the content provider, but only when the tree loads
            // successfully.
            InitializeCategoryTree();
        }

        /// <summary>
        /// Initializes get the ipm category tree
        /// </summary>
        private void InitializeCategoryTree()
        {
            // Any failure is swallowed and leaves the category tree empty or unchanged.
            try
            {
                int length = 0;
                string tree = null;
                //get the category tree returns.. The tree is in XML format
                ePCU_FUNCTIONS_RETURN rResult = m_DAM.GetCategoryXML(out tree, out length);
                // Only the "more data" reply is handled. Any other first result, including
                // success, leaves the tree unloaded and the provider unregistered.
                if (rResult == ePCU_FUNCTIONS_RETURN.ePCU_ErrorMoreData)
                {
                    //if the XML string is greater than the size provided then allocate the required space but + 1 char for the null terminator
                    ++length;
                    // The buffer is pre-sized to the reported length plus one, for example 500
                    // chars reported gives a 501-char buffer.
                    tree = new String(' ', length);
                    rResult = m_DAM.GetCategoryXML(out tree, out length);
                    if (rResult == ePCU_FUNCTIONS_RETURN.ePCU_SUCCESS)
                    {
                        m_CategoryTree.LoadXml(tree);

                        // The provider is only linked to this manager after a successful load, so
                        // a failed load leaves it pointing at any earlier manager.
                        ICyrofenContentProvider cyrofenProvider = SearchProviders.Instance.CyrofenContentSearchProvider as ICyrofenContentProvider;
                            
                        if (cyrofenProvider != null)
                        {
                            cyrofenProvider.DigitalAssetManager = this;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Provider interface object property.
        /// Returns XML xmlDocument of categories tree of DAM service.
        /// </summary>
        public XmlDocument CategoryTree
        {
            get
            {
                return m_CategoryTree;
            }
        }

        /// <summary>
        /// Method for reinitializing every resource which depends on the IPM
        /// This allows the user to clear the cache without leaving the docker.
        /// </summary>        
        public void RefreshInterface()
        {
            // Re-acquires the DAM interface before reloading, in the same order as the
            // constructor. LoadXml replaces the previous tree contents.
            m_IPMAppComponent.GetDAMInterface();
            InitializeCategoryTree();
        }

        /// <summary>
        /// Method to perform a search. Returns xmlDocument of search result with Assets under the searchResult node
        /// </summary>
        /// <param name="searchCriteria">Search string</param>        
        /// <param name="entitlement">Subscriber tier that assets belong to</param>
        /// <param name="nStartIndex">Zero based index indicating starting record</param>
        /// <param name="nCount">Desired amount of records to retrieve.</param>
        /// <param name="nTotalCount">Total amount of records found.</param>                        
        /// <returns></returns>  
        public XmlDocument Search(string searchCriteria, string entitlement, int nStartIndex, int nCount, out int nTotalCount)
        {
            XmlDocument xmlDocument = new System.Xml.XmlDocument();            
            // Set before the call so callers always get 0 when the call throws.
            nTotalCount = 0;
            try
            {
                IXMLDOMDocument2 searchResult = null;
                // Failure, a null result or malformed XML all return an empty document, never
                // null.
                if (m_DAM.Search(searchCriteria, eSortOrder: 0, ePCUExclude: 0, entitlement, nStartIndex, nCount, out nTotalCount, out searchResult) == ePCU_FUNCTIONS_RETURN.ePCU_SUCCESS)
                {
                    if (searchResult != null)
                    {
                        xmlDocument.LoadXml(searchResult.xml);
                    }
                }
                
            }
            catch (Exception)
            {
            }

            return xmlDocument;
        }

        /// <summary>
        /// Method to retrieve list of catiegories.
        /// </summary>                
        /// <param name="path">Category path or categoryID</param>        
        /// <param name="entitlement">Subscriber tier that asets belong to</param>
        /// <param name="nStartIndex">Zero based index indicating starting record</param>
        /// <param name="nCount">Desired amount of records to retrieve.</param>
        /// <param name="nTotalCount">Total amount of records found.</param>                                
        public XmlDocument Browse(string path, string entitlement, int nStartIndex, int nCount, out int nTotalCount)
        {
            XmlDocument xmlDocument = new System.Xml.XmlDocument();
            nTotalCount = 0;
            try
            {
                IXMLDOMDocument2 assets = null;
                // Backslashes become forward slashes, so "A\\B" and "A/B" browse the same
                // category.
                if (m_DAM.SearchCategoryNode(path.Replace("\\", "/"), eSortOrder: 0, entitlement, nStartIndex, nCount, out nTotalCount, out assets) == ePCU_FUNCTIONS_RETURN.ePCU_SUCCESS)
                {
                    if (assets != null)
                    {
                        xmlDocument.LoadXml(assets.xml);
                    }
                }
            }
            catch (Exception)
            {
            }

            return xmlDocument;
        }

        /// <summary>
        /// Method to retrieve asset by assetID. Returns asset xml xmlDocument 
        /// </summary>                
        /// <param name="assetID">assetID</param>        
        public XmlDocument SearchByAssetID(string assetID)
        {
            XmlDocument xmlDocument = new System.Xml.XmlDocument();
            try
            {
                IXMLDOMDocument asset = null;
                // Returns an empty document when the asset is not found or the call fails.
                if (m_DAM.GetAssetData(assetID, out asset) == ePCU_FUNCTIONS_RETURN.ePCU_SUCCESS)
                {
                    if (asset != null)
                    {
                        xmlDocument.LoadXml(asset.xml);
                    }
                }
            }
            catch (Exception)
            {
            }

            return xmlDocument;
        }

        /// <summary>
        /// Method to download a file.
        /// </summary>                
        /// <param name="fileURL">fileURL to download.</param>        
        /// <param name="bSilent">if true then there will be no ui</param>
        /// <param name="strDestinationPath">Destination folder name</param>        
        public bool DownloadAsset(string fileURL, bool bSilent, string strDestinationPath)
        {
            try
            {
                // Passes false as the fixed fourth argument. Any exception is reported as false.
                return m_DAM.DownloadFile(fileURL, bSilent, strDestinationPath, false) == ePCU_FUNCTIONS_RETURN.ePCU_SUCCESS;
            }
            catch 
            { 
            }
            return false;
        }


        /// <summary>
        /// Method to download a file.
        /// </summary>                
        /// <param name="filesURLList">comma-delimited list of fileURL to download in a group.</param>        
        /// <param name="bSilent">if true then there will be no ui</param>
        /// <param name="strDestinationPath">Destination folder name</param>        
        public bool DownloadAssets(string filesURLList, bool bSilent, string strDestinationPath)
        {
            try
            {
                // The whole comma-delimited list is handed over in one call; there is a single
                // success or failure for the group.
                return m_DAM.DownloadFiles(filesURLList, bSilent, strDestinationPath, false) == ePCU_FUNCTIONS_RETURN.ePCU_SUCCESS;
            }
            catch 
            { 
            }
            return false;
        }
    }
}
