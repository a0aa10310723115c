using System.ComponentModel;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Windows;
using Providers;
using Microsoft.Win32;
namespace Connect
{
	#region Trays

	/// <summary>
	/// Holds trays of objects the user has chosen to display
	/// </summary>
	public class Trays : ObservableCollection<ObservableCollection<SearchResultItem>>
	{
		/// <summary>
		/// Create an instance of Trays
		/// </summary>
		public Trays()
		{
		}
	}


	/// <summary>
	/// Initialize things we'd like to put on the background thread
	/// </summary>
	/// <remarks>
	/// Creating an XmlSerializer is expensive. This puts it on another
	/// thread so we can continue to Draw the splash screen which really lifts the burden of 
	/// perceived launch speed.
	/// </remarks>
	public class MultiThreadedInitializer
	{
		/// <summary>
		/// Guards Start so the DoWork handlers are attached and the workers run once; a second
		/// RunWorkerAsync on a busy worker throws.
		/// </summary>
		private static bool s_bInitializeStarted = false;
		public static BackgroundWorker InitProvidersWorker = new BackgroundWorker();
		public static BackgroundWorker InitAppPrefsSerializer = new BackgroundWorker();
		
		/// <summary>
		/// Stays null until the background worker finishes; readers must wait on
		/// InitAppPrefsSerializer or check for null.
		/// </summary>
		public static XmlSerializer AppPrefsSerializer = null;
		
		/// <summary>
		/// Start the background instantiations.
		/// </summary>
		public static void Start()
		{
			// The flag is plain, not locked, so Start is meant to be called from one thread.
			if(!s_bInitializeStarted)
			{
				InitProvidersWorker.DoWork += new DoWorkEventHandler(InitializeSearchProvidersOnBackground);
				// Both workers run at once; neither depends on the other.
				InitProvidersWorker.RunWorkerAsync();

				InitAppPrefsSerializer.DoWork += new DoWorkEventHandler(InitializeAppPrefsSerializerOnBackground);
				InitAppPrefsSerializer.RunWorkerAsync();
				
				// protect against subsequent calls 
				s_bInitializeStarted = true;
			}
		}

		/// <summary>
		/// Touching the SearchProviders will cause all search providers to instantiate.
		/// </summary>
		public static void InitializeSearchProvidersOnBackground(object sender, DoWorkEventArgs e)
		{
			// The value is discarded; reading Instance is done only for its side effect of
			// building every provider.
			SearchProviders thereYouGo = SearchProviders.Instance;
		}

		/// <summary>
		/// This instantiates the big old AppPrefs serializer. 
		/// </summary>
		public static void InitializeAppPrefsSerializerOnBackground(object sender, DoWorkEventArgs e)
		{
			AppPrefsSerializer = new XmlSerializer(typeof(AppPrefs));
		}
	}
	#endregion


	/// <summary>
	/// The placeholder is a folder that has no contents
	/// </summary>
	public class PlaceHolderFolder : Folder
	{
		/// <summary>
		/// Reads SearchProviders.Instance, so constructing one may block until providers are built.
		/// </summary>
		public PlaceHolderFolder()
			: base(SearchProviders.Instance.LocalSearchProvider, SearchProviders.Instance.LocalSearchProvider.RootFolder)
		{
		}

		/// <summary>
		/// Do nothing: this folder keeps no children
		/// </summary>
		protected override void InitializeChildren()
		{
		}
	}
}
