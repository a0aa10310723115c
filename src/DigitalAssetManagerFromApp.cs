using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.ComponentModel;
using Providers;

namespace Connect
{
    /// <summary>
    ///  This class provides digital asset manager implementation from Application side.
    ///  Use this class in Application 
    /// </summary>
    public class DigitalAssetManagerFromApp : IDigitalAssetManager
    {
        /// <summary>
        /// Stays null until first read, so the tree is fetched lazily on demand.
        /// </summary>
        XmlDocument m_CategoryTree = null;
        
        /// <summary>
        /// Constructs an instance of a DigitalAssetManager
        /// </summary>
        public DigitalAssetManagerFromApp()
        {
            // The provider is linked and the subscription handler is attached only when the
            // provider exists. Otherwise subscription changes never refresh the cache.
            ICyrofenContentProvider cyrofenProvider = SearchProviders.Instance.CyrofenContentSearchProvider as ICyrofenContentProvider;

            if (cyrofenProvider != null)
            {
                cyrofenProvider.DigitalAssetManager = this;

                // Register for changes    
                BaseServices.Subscription.PropertyChanged += new PropertyChangedEventHandler(SubscriptionPropertyChanged);                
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
                // The tree is built once and cached until RefreshInterface. A load that fails on
                // malformed XML is not cached, so the next call asks again.
                if (m_CategoryTree == null)
                {
                    m_CategoryTree = new XmlDocument();
                    int nSize = 0;
                    // First call with a null buffer only asks for the required size in nSize. The
                    // second call fills a buffer of that capacity.
                    if (PeldavelFrmWkAPI.IPMGetCategoryTree(null, out nSize))
                    {
                        System.Text.StringBuilder strBuilder = new System.Text.StringBuilder(nSize);
                        if (PeldavelFrmWkAPI.IPMGetCategoryTree(strBuilder, out nSize))
                        {
                            try
                            {
                                m_CategoryTree.LoadXml(strBuilder.ToString());
                            }
                            catch (Exception)
                            {
                                // Malformed XML gives an empty document this time only.
                                m_CategoryTree = null;
                                return new XmlDocument();
                            }
                        }
                    }
                }

                return m_CategoryTree;
            }
        }

        /// <summary>
        /// Invoked when a property changes on the Subscription instance; refreshes the interface.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SubscriptionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on Subscription clears the provider cache, whatever the property
            // name.
            RefreshInterface();
        }

        /// <summary>
        /// Method for reinitializing every resource which depends on the IPM
        /// This allows the user to clear the cache without leaving the docker.
        /// </summary>        
        public void RefreshInterface()
        {
            // Clear the provider's cached data
            ICyrofenContentProvider cyrofenProvider = SearchProviders.Instance.CyrofenContentSearchProvider as ICyrofenContentProvider;

            if (cyrofenProvider != null)
            {
                cyrofenProvider.ClearCachedData();
            }
            // The category tree is read again on its next use.
            m_CategoryTree = null;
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
            nTotalCount = 0;
            try
            {
                int length = 0;

                // Two-pass call: the null buffer returns the needed length, then a buffer of that
                // size receives the XML.
                if (PeldavelFrmWkAPI.IPMSearch(searchCriteria, entitlement, nStartIndex, nCount, out nTotalCount, null, out length))
                {
                    // A zero length means no data, and an empty document is returned.
                    if (length > 0)
                    {
                        System.Text.StringBuilder strBuilder = new System.Text.StringBuilder(length);

                        if (PeldavelFrmWkAPI.IPMSearch(searchCriteria, entitlement, nStartIndex, nCount, out nTotalCount, strBuilder, out length))
                        {
                            // XML is only parsed when the total count is positive, so an empty
                            // result set gives an empty document.
                            if (nTotalCount > 0 && strBuilder.Length > 0)
                            {
                                xmlDocument.LoadXml(strBuilder.ToString());
                            }
                        }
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
                int length = 0;

                // Slashes are normalised the same way in both passes, so the size query matches
                // the data query.
                if (PeldavelFrmWkAPI.IPMBrowse(path.Replace("\\", "/"), entitlement, nStartIndex, nCount, out nTotalCount, null, out length))
                {
                    if (length > 0)
                    {
                        System.Text.StringBuilder strBuilder = new System.Text.StringBuilder(length);

                        if (PeldavelFrmWkAPI.IPMBrowse(path.Replace("\\", "/"), entitlement, nStartIndex, nCount, out nTotalCount, strBuilder, out length))
                        {
                            // Same rule as Search: nothing is loaded when no records are found.
                            if (nTotalCount > 0 && strBuilder.Length > 0)
                            {
                                xmlDocument.LoadXml(strBuilder.ToString());
                            }
                        }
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
                int length = 0;

                if (PeldavelFrmWkAPI.IPMSearchByAssetID(assetID, null, out length))
                {
                    if (length > 0)
                    {
                        System.Text.StringBuilder strBuilder = new System.Text.StringBuilder(length);

                        if (PeldavelFrmWkAPI.IPMSearchByAssetID(assetID, strBuilder, out length))
                        {
                            // Unlike Search and Browse, there is no count check; the buffer
                            // contents alone decide whether anything is loaded.
                            if (strBuilder.Length > 0)
                            {
                                xmlDocument.LoadXml(strBuilder.ToString());
                            }
                        }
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
                // Any exception from the native call is reported as false.
                return PeldavelFrmWkAPI.IPMDownloadFile(fileURL, bSilent, strDestinationPath, false);
            }
            catch 
            { 
            }

            return false;
        }

        /// <summary>
        /// Method to download a file.
        /// </summary>                
        /// <param name="fileIdList">comma-delimited list of fileURL to download in a group.</param>        
        /// <param name="bSilent">if true then there will be no ui</param>
        /// <param name="strDestinationPath">Destination folder name</param>        
        public bool DownloadAssets(string fileIdList, bool bSilent, string strDestinationPath)
        {
            try
            {
                // The list is passed through as one string; a single exception fails the whole
                // group.
                return PeldavelFrmWkAPI.IPMDownloadFiles(fileIdList, bSilent, strDestinationPath, false);
            }
            catch
            {
            }

            return false;
        }
    }
}
