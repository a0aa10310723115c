namespace Connect {
	using System.Windows;

	/// <summary>	Application events. </summary>

	public class AppEvents : UIElement
	{
		/// <summary>	Search handler delegate. </summary>
		///
		/// <param name="sender">	Source of the event. </param>
		/// <param name="e">	 	Search event information. </param>

		public delegate void SearchEventHandler(object sender, SearchEventArgs e);

		/// <summary>	Browse event handler. </summary>
		///
		/// <param name="sender">	Source of the event. </param>
		/// <param name="e">	 	Browse event information. </param>

		public delegate void BrowseEventHandler(object sender, BrowseEventArgs e);

		/// <summary>	Handler, called when the navigate event. </summary>
		///
		/// <param name="sender">	Source of the event. </param>
		/// <param name="e">	 	Navigate event information. </param>

		public delegate void NavigateEventHandler(object sender, NavigateEventArgs e);

		/// <summary>	Handler, called when the browse web event. </summary>
		///
		/// <param name="sender">	Source of the event. </param>
		/// <param name="e">	 	Browse web event information. </param>

		public delegate void BrowseWebEventHandler(object sender, BrowseWebEventArgs e);

		#region -------------------- Registration -------------------- 

		/// <summary>	The search event. </summary>

		public static readonly RoutedEvent SearchEvent = EventManager.RegisterRoutedEvent("Search",
		                     RoutingStrategy.Bubble, typeof(SearchEventHandler), typeof(AppEvents));

		/// <summary>	Occurs when the search event. </summary>

		public event SearchEventHandler Search
		{
			// This class derives from UIElement so it has a routed-handler store to attach to. All
			// three events bubble: each one starts at the raising element and climbs the ancestors
			// until a handler marks it Handled.
			add { AddHandler(SearchEvent, value); }
			remove { RemoveHandler(SearchEvent, value); }
		}

		/// <summary>	The browse event. </summary>

		public static readonly RoutedEvent BrowseEvent = EventManager.RegisterRoutedEvent("Browse",
		                     RoutingStrategy.Bubble, typeof(BrowseEventHandler), typeof(AppEvents));

		/// <summary>	Occurs when the Browse event. </summary>

		public event BrowseEventHandler Browse
		{
			// Handlers attached here receive BrowseEventArgs. Offsets that are null mean the
			// raiser captured no scroll position.
			add { AddHandler(BrowseEvent, value); }
			remove { RemoveHandler(BrowseEvent, value); }
		}

		/// <summary>	The navigate event. </summary>
		///
		/// <seealso cref="NavigateEventHandler"/>

		public static readonly RoutedEvent NavigateEvent = EventManager.RegisterRoutedEvent("Navigate",
		                     RoutingStrategy.Bubble, typeof(NavigateEventHandler), typeof(AppEvents));

		/// <summary>	Occurs when the navigate event. </summary>

		public event NavigateEventHandler Navigate
		{
			// The registered handler type must match this delegate. WPF casts handlers to that
			// type when it invokes them, so a handler of a different delegate type fails.
			add { AddHandler(NavigateEvent, value); }
			remove { RemoveHandler(NavigateEvent, value); }
		}

		/// <summary>	The browse web event. </summary>

		public static readonly RoutedEvent BrowseWebEvent = EventManager.RegisterRoutedEvent("BrowseWeb",
		                     RoutingStrategy.Bubble, typeof(BrowseWebEventHandler), typeof(AppEvents));

		/// <summary>	Occurs when the browse web event. </summary>

		public event BrowseWebEventHandler BrowseWeb
		{
			add { AddHandler(BrowseWebEvent, value); }
			remove { RemoveHandler(BrowseWebEvent, value); }
		}

		#endregion
	}
}
