using System;
namespace Connect
{
    /// <summary>
    /// The set of landing pages to choose from
    /// </summary>
    public enum eLandingPage
    {
        /// <summary>
        /// eAppStart is the first member, so a new InitialNavigationArguments lands on the startup
        /// page unless LandingPage is set.
        /// </summary>
        eAppStart,
        eSearch,
        eBrowse,
        eLibraries,
        eFolders,
        eError,
        eAbout
    }

    /// <summary>
    /// Class used to package arguments when navigating to this landing page
    /// </summary>
    public class InitialNavigationArguments : EventArgs
    {
        private string m_keyword;
        private eLandingPage m_landingPage;
        private Searchable m_selectedItem;
        /// <summary>
        /// A null offset means no scroll position was given.
        /// </summary>
        private double? m_libraryScrollOffset;
        private double? m_favoritesScrollOffset;
        private double? m_foldersScrollOffset;
        private eProviderTree m_selectedTree;
        private Uri m_browsedUrl;

        /// <summary>
        /// Default constructor
        /// </summary>
        public InitialNavigationArguments()
        {
        }

        /// <summary>
        /// Gets or sets the keyword to search for
        /// </summary>
        public string SearchKeyword
        {
            get { return m_keyword; }
            set { m_keyword = value; }
        }

        /// <summary>
        /// Gets or sets the landing page
        /// </summary>
        public eLandingPage LandingPage
        {
            get { return m_landingPage; }
            set { m_landingPage = value; }
        }

        /// <summary>
        /// Gets or sets the item to be initially selected
        /// </summary>
        public Searchable SelectedItem
        {
            get { return m_selectedItem; }
            set { m_selectedItem = value; }
        }

        /// <summary>
        /// Gets or sets the scroll offset of the library search nav panel
        /// </summary>
        public Nullable<double> LibraryScrollOffset
        {
            get { return m_libraryScrollOffset; }
            set { m_libraryScrollOffset = value; }
        }
        
        /// <summary>
        /// Gets or sets the scroll offset of the favorites search nav panel
        /// </summary>
        public Nullable<double> FavoritesScrollOffset
        {
            get { return m_favoritesScrollOffset; }
            set { m_favoritesScrollOffset = value; }
        }

        /// <summary>
        /// Gets or sets the scroll offset of the folder search nav panel
        /// </summary>
        public Nullable<double> FoldersScrollOffset
        {
            get { return m_foldersScrollOffset; }
            set { m_foldersScrollOffset = value; }
        }

        /// <summary>
        /// Gets or sets the provider tree the selected item is browsed in
        /// </summary>
        public eProviderTree SelectedTree
        {
            get { return m_selectedTree; }
            set { m_selectedTree = value; }
        }

        /// <summary>
        /// Gets or sets the web address being browsed
        /// </summary>
        public Uri BrowsedUrl
        {
            get { return m_browsedUrl; }
            set { m_browsedUrl = value; }
        }


    }
}
