using System.Windows;

namespace Connect
{
    /// <summary>
    /// Arguments associated with a search event
    /// </summary>
    public class SearchEventArgs : RoutedEventArgs
    {
        private string m_keyword;

        /// <summary>
        /// Initializes a new instance of the SearchEventArgs class  
        /// </summary>
        public SearchEventArgs(object src, string keyword)
        {
            // The routed event is set here, so these arguments always describe a search event.
            RoutedEvent = AppEvents.SearchEvent;
            Source = src;
            this.m_keyword = keyword;
        }

        /// <summary>
        /// Gets or sets the search keyword
        /// </summary>
        public string SearchKeyword
        {
            get { return m_keyword; }
            set { m_keyword = value; }
        }
    }
}
