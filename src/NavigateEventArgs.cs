namespace Connect
{
	using System.Windows;

	/// <summary>	Event arguments for the Navigate EventHandler. </summary>

	public class NavigateEventArgs : RoutedEventArgs
	{
		/// <summary>	Constructor. </summary>
		///
		/// <param name="src">		  	Source for the. </param>
		/// <param name="page">		  	The page. </param>

		public NavigateEventArgs(object src, eLandingPage page)
			: this(src, page, null)
		{
		}

		/// <summary>	Constructor. </summary>
		///
		/// <param name="src">		  	Source for the. </param>
		/// <param name="page">		  	The page. </param>
		/// <param name="selectedItem">	The selected item. </param>

		public NavigateEventArgs(object src, eLandingPage page, Searchable selectedItem)
		{
			// These arguments always carry NavigateEvent, so RaiseEvent with them bubbles as
			// Navigate. The page and the item travel together to whichever ancestor handles it.
			RoutedEvent = AppEvents.NavigateEvent;
			Source = src;
			LandingPage = page;
			SelectedItem = selectedItem;
		}

		/// <summary>	Gets or sets the landing page. </summary>
		///
		/// <value>	The landing page. </value>

		public eLandingPage LandingPage { get; set; }

		/// <summary>	Gets or sets the selected item. </summary>
		///
		/// <value>	The selected item. </value>

		public Searchable SelectedItem { get; set; }
	}
}
