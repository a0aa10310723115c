namespace Connect
{
	using System.Windows;

	/// <summary>	Arguments for the Browse event. </summary>

	public class BrowseEventArgs : RoutedEventArgs
	{
		/// <summary>	Constructor. </summary>
		///
		/// <param name="src">		  	Source for the. </param>
		/// <param name="selectedItem">	The selected item. </param>

		public BrowseEventArgs(object src, Searchable selectedItem)
		{
			// Setting the routed event here lets a caller pass these arguments straight to
			// RaiseEvent, and the event bubbles as Browse without the caller naming it.
			RoutedEvent = AppEvents.BrowseEvent;
			Source = src;
			SelectedItem = selectedItem;
			// Null means no scroll position was captured, which is different from a position of 0.
			// The other constructor always sets all three offsets, so a handler can check for null
			// to decide whether to restore scrolling.
			LibraryScrollOffset = null;
			FavoritesScrollOffset = null;
			FoldersScrollOffset = null;
		}

		/// <summary>	Constructor. </summary>
		///
		/// <param name="src">		 	Source for the. </param>
		/// <param name="selectedItem">	The selected item. </param>
		/// <param name="libraryScrollOffset">  The library scroll offset. </param>
		/// <param name="favoritesScrollOffset">  The favorites scroll offset. </param>
		/// <param name="foldersScrollOffset">  The Folders offset. </param>

		public BrowseEventArgs(object src, Searchable selectedItem, 
		                       double libraryScrollOffset, double favoritesScrollOffset, double foldersScrollOffset)
		{
			RoutedEvent = AppEvents.BrowseEvent;
			Source = src;
			SelectedItem = selectedItem;
			LibraryScrollOffset = libraryScrollOffset;
			FavoritesScrollOffset = favoritesScrollOffset;
			FoldersScrollOffset = foldersScrollOffset;

		}

		/// <summary>	Constructor. </summary>
		///
		/// <param name="src">		  	Source for the. </param>
		/// <param name="selectedItem">	The selected item. </param>
		/// <param name="selectedTree">	The provider tree the item is browsed in. </param>

		public BrowseEventArgs(object src, Searchable selectedItem, eProviderTree selectedTree)
			: this(src, selectedItem)
		{
			SelectedTree = selectedTree;
		}

		/// <summary>	Gets or sets the selected item. </summary>
		///
		/// <value>	The selected item. </value>

		public Searchable SelectedItem { get; set; }

		/// <summary>	Gets or sets the provider tree the item is browsed in. </summary>
		///
		/// <value>	The selected tree. </value>

		public eProviderTree SelectedTree { get; set; }

		/// <summary>	Gets or sets the library scroll offset. </summary>
		///
		/// <value>	The library scroll offset. </value>

		public double? LibraryScrollOffset { get; set; }

		/// <summary>	Gets or sets the favorites scroll offset. </summary>
		///
		/// <value>	The favorites scroll offset. </value>

		public double? FavoritesScrollOffset { get; set; }

		/// <summary>	Gets or sets the Folders scroll offset. </summary>
		///
		/// <value>	The Folders scroll offset. </value>

		public double? FoldersScrollOffset { get; set; }
	}
}
