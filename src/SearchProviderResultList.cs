using Providers;

namespace Connect
{
    /** Helper class to bundle a search result list with the name of the search provider which generated it.
    */
    public class SearchProviderResultList
    {
        /// <summary>
        /// Search settings stay hidden unless a caller sets this to true.
        /// </summary>
        public SearchProviderResultList() { ShowSearchConfig = false; }

        public string Name { get; set; }
        public bool ShowSearchConfig { get; set; }
        public SearchList<ISearchResult> Results { get; set; }
    }
}
