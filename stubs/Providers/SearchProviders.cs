// Stands in for the search-provider library (Providers): the registry of providers.
using System;

namespace Providers
{
    /// <summary>
    /// The providers the program searches, built once on first use.
    /// </summary>
    public class SearchProviders
    {
        private static readonly Lazy<SearchProviders> s_instance = new Lazy<SearchProviders>(() => new SearchProviders());

        /// <summary>The Guid of the online content provider.</summary>
        public static readonly Guid kCyrofenContentGuid = new Guid("6f0d2c1e-8a43-4b5e-b1a7-3d9c5e2f7a60");

        private readonly LocalSearchProvider m_localSearchProvider = new LocalSearchProvider();
        private readonly CyrofenContentProvider m_cyrofenContentSearchProvider = new CyrofenContentProvider();

        public static SearchProviders Instance
        {
            get { return s_instance.Value; }
        }

        /// <summary>The file system of this computer.</summary>
        public IProvider LocalSearchProvider
        {
            get { return m_localSearchProvider; }
        }

        /// <summary>The online content, available once the program hands it a digital asset manager.</summary>
        public IProvider CyrofenContentSearchProvider
        {
            get { return m_cyrofenContentSearchProvider; }
        }

        /// <summary>
        /// Readies the online content provider for a hosted component. The providers exist from
        /// first use; the content provider is available once it is handed a digital asset manager.
        /// </summary>
        public void InitializeCyrofenContentSearchProvider(bool bCanUseInternet, string strLangDir)
        {
        }

        /// <summary>
        /// Readies the providers a hosted picker searches; as above, nothing more is needed here.
        /// </summary>
        public void MinimalInitialize(Cyrofen.Utilities.AppBoxInfo appBoxInfo, bool bUseInternet)
        {
        }

        /// <summary>The provider with this Guid, or null.</summary>
        public IProvider FindProviderById(Guid guid)
        {
            if (guid == m_localSearchProvider.Guid)
                return m_localSearchProvider;
            if (guid == kCyrofenContentGuid)
                return m_cyrofenContentSearchProvider;
            return null;
        }
    }
}
