/*
 * Provides a WPF dialog that searches one content folder of the content search provider for image
 * lists or photo frames. It shows the matches and hands back a chosen file through DownloadedItem
 * and DialogResult. OnLoaded initializes the providers, subscribes to provider changes, restores
 * the last search text, derives the title, folders and asset filter from DialogType, and then
 * starts a search. StartSearch builds one ISearch, keeps it in CompositeList and hooks its
 * ProgressChanged and SearchCompleted events. Those events are marshaled back to the UI thread
 * through the Dispatcher. A result comes either from DownloadCmd's completion callback or from
 * OpenBrowseWindow, which copies a picked file into DownloadDir.
 */
namespace Connect
{
	using System;
	using System.IO;

	using System.Collections.Generic;
	using System.Collections.ObjectModel;

	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Threading;

	using CrlCtlWPF;

	using Providers;
	using System.Windows.Navigation;
	using Connect.Properties;


	public partial class GenericResults : BaseWindow, IItemListViewModel1
	{
		/// <summary>
		/// Passed to every search as MaxNumResultsToGet in GetSearch; GetMoreResults restarts the
		/// existing search object instead of building a new one.
		/// </summary>
		private const int kMaxNumResults = 25;
		/// <summary>
		/// "*.*" is the match-all keyword: StartSearch substitutes it for blank input, and
		/// GetSearch passes SearchText != "*.*" to NewSearch, so that flag is false only for this
		/// exact value.
		/// </summary>
		protected string SearchText = "*.*";

		#region IItemListViewModel
		bool IItemListViewModel1.IsLoaded
		{
			get { return this.IsLoaded; }
		}
		#endregion

		#region DependencyProperties
		/// <summary>
		/// Set by OnSelectionChanged from the clicked list's selected item;
		/// OnPreviewLeftMouseButtonDown treats a double-click as a download only while this is
		/// non-null.
		/// </summary>
		public Providers.ISearchResultViewModel CurrentSelection
		{
			get
			{
				return (Providers.ISearchResultViewModel)GetValue(CurrentSelectionProperty);
			}
			set
			{
				SetValue(CurrentSelectionProperty, value);
			}
		}
		private static readonly System.Windows.DependencyProperty CurrentSelectionProperty = System.Windows.DependencyProperty.Register
			("CurrentSelection", typeof(Providers.ISearchResultViewModel), typeof(GenericResults));

		/// <summary>
		/// Assigned once in the constructor with DownloadComplete as the completion callback, which
		/// stores the path and closes the dialog.
		/// </summary>
		public DownloadCmd DownloadCommand
		{
			get { return (DownloadCmd)GetValue(DownloadCommandProperty); }
			set { SetValue(DownloadCommandProperty, value); }
		}

		private static readonly System.Windows.DependencyProperty DownloadCommandProperty = System.Windows.DependencyProperty.Register
			("DownloadCommand", typeof(DownloadCmd), typeof(GenericResults), null);

		/// <summary>
		/// Holds the active searches; StartSearch adds at most one, and StartSearch and
		/// GetMoreResults both use index 0, so callers rely on a single entry. CleanUpList empties
		/// it.
		/// </summary>
		public ObservableCollection<Providers.ISearch> CompositeList
		{
			get
			{
				return (ObservableCollection<Providers.ISearch>)GetValue(CompositeListProperty);
			}
			set
			{
				SetValue(CompositeListProperty, value);
			}
		}
		private static readonly DependencyProperty CompositeListProperty = DependencyProperty.Register
			("CompositeList", typeof(ObservableCollection<Providers.ISearch>), typeof(GenericResults));

		/// <summary>
		/// Each change runs IsSearchingChanged, which swaps the opacity of the start and cancel
		/// buttons.
		/// </summary>
		public static readonly DependencyProperty IsSearchingProperty = DependencyProperty.Register(
			"IsSearching", typeof(bool), typeof(GenericResults), new FrameworkPropertyMetadata(false,
			new PropertyChangedCallback(IsSearchingChanged)));

		public bool IsSearching
		{
			get { return (bool)GetValue(IsSearchingProperty); }
			set { SetValue(IsSearchingProperty, value); }
		}

		public static readonly DependencyProperty DownloadedItemProperty = DependencyProperty.Register
			("DownloadedItem", typeof(string), typeof(GenericResults), new FrameworkPropertyMetadata(""));

		public static readonly DependencyProperty DialogTypeProperty = DependencyProperty.Register
			("DialogType", typeof(string), typeof(GenericResults), new FrameworkPropertyMetadata(""));

		public static readonly DependencyProperty InvokeCommandProperty = DependencyProperty.Register(
			"InvokeCommand", typeof(string), typeof(GenericResults), new FrameworkPropertyMetadata(
			new PropertyChangedCallback(OnInvokeCommandPropertyChanged)));

		public static readonly DependencyProperty BrowseDialogResultProperty = DependencyProperty.Register
			("BrowseDialogResult", typeof(bool), typeof(GenericResults), new FrameworkPropertyMetadata(false));

		/// <summary>
		/// Read-only wrapper; OpenBrowseWindow returns without doing anything when this is still
		/// false after OnBrowse.
		/// </summary>
		public bool BrowseDialogResult
		{
			get
			{
				return (bool)GetValue(BrowseDialogResultProperty);
			}
		}

		/// <summary>
		/// The dialog's result path: DownloadComplete stores the downloaded path here, while
		/// OpenBrowseWindow first reads it as the file picked by OnBrowse and then overwrites it
		/// with the path of the copy inside DownloadDir.
		/// </summary>
		public string DownloadedItem
		{
			get { return (string)GetValue(DownloadedItemProperty); }
			set { SetValue(DownloadedItemProperty, value); }
		}

		/// <summary>
		/// Compared case-insensitively by GetAssetType; any value other than "IMAGELISTS" or
		/// "PHOTOFRAMES" leaves ContentFolder empty, so GetSearch returns null and no search runs.
		/// </summary>
		public string DialogType
		{
			get { return (string)GetValue(DialogTypeProperty); }
			set { SetValue(DialogTypeProperty, value); }
		}

		/// <summary>
		/// Works as a one-shot trigger: the change callback handles "OnEntitlementStatusChanged"
		/// and then resets this to null, which re-enters the callback and stops at its null check,
		/// so the same string can be sent again later.
		/// </summary>
		public string InvokeCommand
		{
			get { return (string)GetValue(InvokeCommandProperty); }
			set { SetValue(InvokeCommandProperty, value); }
		}

		private static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register(
			"IconSize", typeof(double), typeof(GenericResults), new FrameworkPropertyMetadata(
			112.0, new PropertyChangedCallback(OnIconSizeChanged)));

		public double IconSize
		{
			get { return (double)GetValue(IconSizeProperty); }
			set { SetValue(IconSizeProperty, value); }
		}

		private static readonly DependencyProperty ProgressProperty = DependencyProperty.Register(
			"Progress", typeof(double), typeof(GenericResults), new FrameworkPropertyMetadata(0.0));

		/// <summary>
		/// A percentage from 0 to 100, computed in OnProgressChanged, forced to 100 when the search
		/// completes and reset to 0 by Cancel.
		/// </summary>
		public double Progress
		{
			get { return (double)GetValue(ProgressProperty); }
			set { SetValue(ProgressProperty, value); }
		}

		private static readonly DependencyProperty DownloadDirProperty = DependencyProperty.Register(
			"DownloadDir", typeof(string), typeof(GenericResults), new FrameworkPropertyMetadata(""));

		/// <summary>
		/// Local destination for browsed files, e.g. AppUserContentDir combined with "Image Lists";
		/// set by PopulateTypeSpecificInfo.
		/// </summary>
		public string DownloadDir
		{
			get { return (string)GetValue(DownloadDirProperty); }
			set { SetValue(DownloadDirProperty, value); }
		}

		private static readonly DependencyProperty ContentFolderProperty = DependencyProperty.Register(
			"ContentFolder", typeof(string), typeof(GenericResults), new FrameworkPropertyMetadata(""));

		/// <summary>
		/// Folder path on the provider side that GetSearch searches; an empty string makes
		/// GetSearch return null.
		/// </summary>
		public string ContentFolder
		{
			get { return (string)GetValue(ContentFolderProperty); }
			set { SetValue(ContentFolderProperty, value); }
		}

		private static readonly DependencyProperty LoadingTextProperty = DependencyProperty.Register(
			"LoadingText", typeof(string), typeof(GenericResults), new FrameworkPropertyMetadata(""));

		public string LoadingText
		{
			get { return (string)GetValue(LoadingTextProperty); }
			set { SetValue(LoadingTextProperty, value); }
		}
		#endregion

		/// <summary>
		/// One-shot delay: OnSearchCompleted starts it with a 200 ms interval, and its tick calls
		/// Cancel to reset the progress and the searching state.
		/// </summary>
		private DispatcherTimer m_Timer = new DispatcherTimer();
		/// <summary>
		/// These three flags are recomputed together by UpdateServerStatus and read only by
		/// ShowErrorMsg, so callers refresh them before showing an error.
		/// </summary>
		private bool m_IsConnected = false;
		private bool m_IsServerUp = false;
		private bool m_IsCorporateMode = false;

		/// <summary>
		/// The UI dispatcher is registered before the window is built. CompositeList is created
		/// after InitializeComponent but before the window can load, because OnLoaded's StartSearch
		/// adds to it. Escape is bound to a close command.
		/// </summary>
		public GenericResults()
		{
			Cyrofen.Utilities.Logger.InitializeLogging("Connect");
			Cyrofen.Utilities.Logger.Log("Showing GenericResults - Start");

            Cyrofen.Utilities.AppBoxInfo.GetInstance().SetAppName("Connect");

			// Setup the Dispatcher
			Dispatchers.SetUIThreadDispatcher(System.Windows.Threading.Dispatcher.CurrentDispatcher);

			// Add needed styles
			this.Resources.MergedDictionaries.Add(SharedResourceDictionary.SharedDictionary);
			this.Resources.MergedDictionaries.Add(SharedResourceDictionary.ColorDictionary);

			this.ShowInTaskbar = false;
			this.Height = 600;
			this.Width = 550;
			this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;

			InitializeComponent();

			this.CompositeList = new System.Collections.ObjectModel.ObservableCollection<Providers.ISearch>();

			InputBindings.Add(new KeyBinding(new CloseWindowCmd(this), Key.Escape, ModifierKeys.None));

			this.DownloadCommand = new DownloadCmd(this, new NotifyDownloadComplete(DownloadComplete));
		}

		/// <summary>
		/// string.Compare with ignoreCase true, so "ImageLists" and "IMAGELISTS" both give
		/// ImageList.
		/// </summary>
		private Providers.AssetType GetAssetType()
		{
			if (string.Compare(DialogType, "IMAGELISTS", true) == 0)
			{
				return Providers.AssetType.ImageList;
			}
			else if (string.Compare(DialogType, "PHOTOFRAMES", true) == 0)
			{
				return Providers.AssetType.PictureFrameCPT;
			}
			return Providers.AssetType.NotSpecified;
		}

		/// <summary>
		/// Callback from DownloadCmd. Setting DialogResult on a window shown with ShowDialog also
		/// closes it. CloseResultsWindow only cancels if a search is still running.
		/// </summary>
		private void DownloadComplete(string path)
		{
			DownloadedItem = path;
			DialogResult = true;
			CloseResultsWindow(this, null);
		}

		/// <summary>
		/// Restarts the search with the current SearchText, which is updated by Enter in
		/// HandleKeyUp or by SearchTextLoseFocus.
		/// </summary>
		public void SearchCmdExecuted(object sender, RoutedEventArgs e)
		{
			if (IsSearching)
			{
				Cancel();
			}

			StartSearch();
		}
		/// <summary>
		/// Cancel does not touch the "still searching" text, so this handler hides it explicitly.
		/// </summary>
		public void CancelSearchCmdExecuted(object sender, RoutedEventArgs e)
		{
			Cancel();
			this.stillSearching.Visibility = Visibility.Hidden;
		}
		/// <summary>
		/// Resets the keyword to match-all but leaves SearchTextBox's text unchanged.
		/// </summary>
		public void HomeCmdExecuted(object sender, RoutedEventArgs e)
		{
			if (IsSearching)
			{
				Cancel();
			}
			SearchText = "*.*";
			StartSearch();
		}
        /// <summary>
        /// Enter copies the box text verbatim; if it is blank or only spaces, StartSearch replaces
        /// it with "*.*".
        /// </summary>
        private void HandleKeyUp(object sender, KeyEventArgs ev)
        {
            switch (ev.Key)
            {
                case Key.Enter:
                {
                    SearchText = SearchTextBox.Text;
                    StartSearch();
                    break;
                }
            }
        }

		/// <summary>
		/// The order matters here. Providers are initialized before CyrofenContentSearchProvider is
		/// read. PopulateTypeSpecificInfo runs before StartSearch so ContentFolder and the asset
		/// filter exist. StartSearch needs IsLoaded, which is true by this point.
		/// </summary>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			Cyrofen.Utilities.Logger.Log("Showing GenericResults - 1");

			Cyrofen.Utilities.AppBoxInfo.GetInstance().SetAppName("Connect");

            // Make sure we have our search providers loaded.
			bool isOnePortfolioEnabled = BaseServices.FeatureManager.IsFeatureAvailable("01feb8a9-faf3-4a0f-a6fb-ea08d14dbaba", true);
			Providers.SearchProviders.Instance.MinimalInitialize(Cyrofen.Utilities.AppBoxInfo.GetInstance(), isOnePortfolioEnabled);

			Providers.IProvider provider = Providers.SearchProviders.Instance.CyrofenContentSearchProvider;
			if (provider != null)
			{
				// The sign-in controller and feature manager are attached only when none is set
				// yet and internet use is allowed.
				if (provider != null && provider.SignInController == null && Cyrofen.Utilities.AppBoxInfo.GetInstance().CanUseInternet)
				{
					provider.SignInController = ((Providers.ISignInController)BaseServices.Subscription);
					provider.FeatureManager = BaseServices.FeatureManager;
				}
			}

			// Bind to the property that indicates that the server is back up.
			Providers.IProvider m_Provider = Providers.SearchProviders.Instance.CyrofenContentSearchProvider;
			if ( m_Provider != null )
			{
				System.ComponentModel.INotifyPropertyChanged prop = (System.ComponentModel.INotifyPropertyChanged)m_Provider;
				// Subscribed here and removed in Dispose; ProviderPropertyChanged reacts only to
				// "IsAvailable".
				prop.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ProviderPropertyChanged);
			}

			// Restores the text saved by OnSearchCompleted; the match-all value leaves the text
			// box as it is.
			SearchText =  AppPrefs.GetInstance().GenericResultsPrefs.SearchText;
			if (SearchText != "*.*")
				SearchTextBox.Text = SearchText;
			PopulateTypeSpecificInfo();
			UpdateServerStatus();
			StartSearch();

			Cyrofen.Utilities.Logger.Log("Showing GenericResults - End");
		}

		/// <summary>
		/// Stops change listening but keeps the search objects in CompositeList; Dispose's
		/// CleanUpList removes them.
		/// </summary>
		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			this.Cancel();
			foreach (Providers.ISearch composite in this.CompositeList)
			{
				composite.ListenForChanges(false);
			}
		}

		/// <summary>
		/// CleanUpList stops and unhooks every search before the base disposal. The provider
		/// handler can be removed with a new delegate instance because delegate equality compares
		/// target and method.
		/// </summary>
		public override void Dispose()
		{
			this.Resources.MergedDictionaries.Remove(SharedResourceDictionary.SharedDictionary);
			CleanUpList();
			base.Dispose();

			Providers.IProvider provider = Providers.SearchProviders.Instance.CyrofenContentSearchProvider;
			if (provider != null)
			{
				System.ComponentModel.INotifyPropertyChanged prop = (System.ComponentModel.INotifyPropertyChanged)provider;
				prop.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ProviderPropertyChanged);
			}
		}

		private static void OnIconSizeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			GenericResults page = obj as GenericResults;
			if (page != null)
			{
				try
				{
					page.IconSize = (double)e.NewValue;
				}
				catch (System.InvalidCastException)
				{
				}
			}
		}

		/// <summary>
		/// Only opacity changes; both buttons stay enabled, e.g. searching gives start 0.5 and
		/// cancel 1.0.
		/// </summary>
		private static void IsSearchingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			GenericResults page = obj as GenericResults;
			if (page != null)
			{
				if ((bool)e.NewValue == true)
				{
					page.StartSearchButton.Opacity = 0.5;
					page.CancelSearchButton.Opacity = 1.0;
				}
				else
				{
					page.StartSearchButton.Opacity = 1.0;
					page.CancelSearchButton.Opacity = 0.5;
				}
			}
		}

		/// <summary>
		/// On entitlement change, sign-in listeners are notified and the search restarts so the
		/// results reflect the new status.
		/// </summary>
		private static void OnInvokeCommandPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			GenericResults page = obj as GenericResults;
			if (page == null)
				return;
			if (page.InvokeCommand == null)
				return;
			if (page.InvokeCommand == "OnEntitlementStatusChanged")
			{
				BaseServices.Subscription.NotifyPropertyChanged("IsSignedIn"); 
				page.Cancel();
				page.StartSearch();
			}
			page.InvokeCommand = null;
		}

		/// <summary>
		/// The event may be raised on a non-UI thread, so the work is queued with BeginInvoke. When
		/// the provider becomes available the search restarts; otherwise an error message replaces
		/// the searching text.
		/// </summary>
		private void ProviderPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsAvailable")
			{
				this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
					new System.Threading.SendOrPostCallback(delegate(object param)
					{
						UpdateServerStatus();
						PopulateTypeSpecificInfo();
						
						Providers.IProvider theProvider = Providers.SearchProviders.Instance.CyrofenContentSearchProvider;
						if (theProvider != null && theProvider.IsAvailable)
						{
							StartSearch();
						}
						else
						{
							this.stillSearching.Visibility = Visibility.Hidden;
							ShowErrorMsg();
						}

					}), null);
			}
		}

		/// <summary>
		/// Corporate mode means internet use is not allowed; the server counts as up only when the
		/// provider exists and reports IsAvailable.
		/// </summary>
		private void UpdateServerStatus()
		{
			m_IsCorporateMode = !Cyrofen.Utilities.AppBoxInfo.GetInstance().CanUseInternet;
			m_IsConnected = Cyrofen.Utilities.InternetMonitor.GetInstance().IsInternetConnected;
			Providers.IProvider m_Provider = Providers.SearchProviders.Instance.CyrofenContentSearchProvider;
			m_IsServerUp = (m_Provider != null && m_Provider.IsAvailable);
		}

		/// <summary>
		/// Shows at most one message, in priority order. Corporate mode with the server down shows
		/// noNetworkConnection. Otherwise a lost connection shows noInternetConnection, and a down
		/// server shows noConnectionToServer. Returns false when none applies. It only makes
		/// messages visible; OnSearchCompleted hides them.
		/// </summary>
		private bool ShowErrorMsg()
		{
			bool hasErrors = true;

			if (m_IsCorporateMode && !m_IsServerUp)
			{
				noNetworkConnection.Visibility = System.Windows.Visibility.Visible;
			}
			else if (!m_IsConnected)
			{
				noInternetConnection.Visibility = System.Windows.Visibility.Visible;
			}
			else if (!m_IsServerUp)
			{
				noConnectionToServer.Visibility = System.Windows.Visibility.Visible;
			}
			else
			{
				hasErrors = false;
			}
			return hasErrors;
		}

		/// <summary>
		/// Does nothing before the window is loaded. It always cancels and refreshes the server
		/// state, then resets the panels and progress. The old searches are then replaced with a
		/// new one from GetSearch. If the provider is still checking availability, the search is
		/// stored but not started; ProviderPropertyChanged later calls StartSearch again once
		/// IsAvailable reports true.
		/// </summary>
		public void StartSearch()
		{
			if (!this.IsLoaded)
				return;

			Cancel();
			UpdateServerStatus();

			Providers.IProvider theProvider = Providers.SearchProviders.Instance.CyrofenContentSearchProvider;

			// Check if a provider ready
			if (theProvider == null)
			{
				ShowErrorMsg();
				return;
			}

			// if they typed nothing use bind to all
			if (SearchText.Trim().Length == 0)
			{
				SearchText = "*.*";
			}

			this.resultsListWithActionTB.Visibility = System.Windows.Visibility.Visible;
			this.noResultsFound.Visibility = System.Windows.Visibility.Hidden;
			this.downloadingItem.Visibility = System.Windows.Visibility.Hidden;
			this.stillSearching.Visibility = System.Windows.Visibility.Visible;
			this.Progress = 0;

			// Remove the active searches if we have them
			CleanUpList();

			// A null search leaves CompositeList empty, so nothing starts and IsSearching stays
			// false.
			Providers.ISearch theSearch = GetSearch();
			if (theSearch != null)
			{
				this.CompositeList.Add(theSearch);
				if (theProvider.IsCheckingAvailability == false)
				{
					StartIndividualSearch(this.CompositeList[0]);
					IsSearching = true;
				}
			}
		}

		/// <summary>
		/// The wait cursor set here is cleared in OnSearchCompleted. ListenForChanges stays on
		/// until OnUnloaded or CleanUpList turns it off.
		/// </summary>
		private void StartIndividualSearch(Providers.ISearch search)
		{
			System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;
			search.StartSearch(true);
			search.ProgressChanged += new EventHandler<EventArgs>(OnProgressChanged);
			search.SearchCompleted += new EventHandler<EventArgs>(OnSearchCompleted);
			search.ListenForChanges(true);
		}

		/// <summary>
		/// Hyperlink handler that restarts element 0, so CompositeList must hold a search. Marking
		/// the event handled stops WPF from navigating to the link's URI.
		/// </summary>
		public void GetMoreResults(object sender, RequestNavigateEventArgs e)
		{
			StartIndividualSearch(this.CompositeList[0]);
			e.Handled = true;
		}

		/// <summary>
		/// Unlike Cancel, this also turns off change listening and empties the list; it does not
		/// reset Progress or IsSearching.
		/// </summary>
		private void CleanUpList()
		{
			foreach (Providers.ISearch search in this.CompositeList)
			{
				search.StopSearch();
				search.ProgressChanged -= new EventHandler<EventArgs>(OnProgressChanged);
				search.SearchCompleted -= new EventHandler<EventArgs>(OnSearchCompleted);
				search.ListenForChanges(false);
			}
			this.CompositeList.Clear();
		}

		#region Event Handlers
		/// <summary>
		/// While a search runs, the first call only cancels it and a later call closes the window;
		/// Window.GetWindow returns this window itself.
		/// </summary>
		public void CloseResultsWindow(object sender, RoutedEventArgs e)
		{
			if (IsSearching)
			{
				Cancel();
			}
			else
			{
				System.Windows.Window parentWindow = System.Windows.Window.GetWindow(this);
				parentWindow.Close();
			}
		}

		/// <summary>
		/// used to compare two filenames base on their md5 encryption
		/// this method will indicate if we already exist for browse
		/// </summary>
		protected byte[] ComputeMD5(string filename)
		{
			byte[] hash = null;
			if (File.Exists(filename))
			{
				using (FileStream filestream = new FileStream(filename,FileMode.Open,FileAccess.Read))
				using (System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider())
				{
					hash = md5.ComputeHash(filestream);
				}
			}
			return hash;
		}

		/// <summary>
		/// compare two files to indicate if they are the same file
		/// </summary>
		protected bool FilesEqual(string file1,string file2)
		{
			// check if the files exist.
			if (File.Exists(file1)&&File.Exists(file2))
			{
				byte[] hash1 = ComputeMD5(file1);
				byte[] hash2 = ComputeMD5(file2);

				if (hash1.Length == hash2.Length)
				{
					// compare each byte if equal return true
					for (int i=0;i<hash1.Length;i++)
					{
						if (hash1[i] != hash2[i])
							return false;
					}
				}
				return true; 
			}
			return false;
		}

		/// <summary>
		/// we need to handle the file selected by the file control and copy it to the user content directory to keep up with the rest
		/// of the content handling.
		/// if the file name already exist we don't need to copied it it will assume it is the same file. 
		/// if there is a conflict assume the browse file
		///		
		/// </summary>
		protected void OpenBrowseWindow(object sender, RoutedEventArgs e)
		{
			this.OnBrowse();

			// OnBrowse runs synchronously; its outcome is read afterwards from BrowseDialogResult
			// and the picked path from DownloadedItem.
			if (BrowseDialogResult == false)
				return;

			// save off the file location
			string browseFilename = DownloadedItem;

			// copy the file to our content folder
			this.DownloadedItem = System.IO.Path.Combine(this.DownloadDir,
					System.IO.Path.GetFileName(browseFilename));

			// Close if we have a search open
			if (IsSearching)
			{
				Cancel();
			}

			if (!File.Exists(this.DownloadedItem))
			{
				// nothing prevent copying
				// copy the file to our local content location
				try
				{
					// The directory is created on demand, so DownloadDir need not exist before the
					// first browse.
					if (!System.IO.Directory.Exists(this.DownloadDir))
					{
						System.IO.Directory.CreateDirectory(this.DownloadDir);
					}
					File.Copy(browseFilename, this.DownloadedItem);

					this.DialogResult = true;
				}
				catch (Exception ex)
				{
					// The window stays open, so that another file or an item can be chosen.
					System.Windows.MessageBox.Show(ex.Message, this.Title, MessageBoxButton.OK, MessageBoxImage.Error);
					return;
				}
			}
			else if (!FilesEqual(browseFilename, this.DownloadedItem))
			{
				// prepend browse to the filename and show the selected file in results
				this.DownloadedItem = System.IO.Path.Combine(this.DownloadDir,"browse_" + System.IO.Path.GetFileName(browseFilename));
				if (!File.Exists(this.DownloadedItem))
				{
					// doesn't exist lets copy
					try
					{
						File.Copy(browseFilename, this.DownloadedItem);

						this.DialogResult = true;

					}
					catch (Exception ex)
					{
						System.Windows.MessageBox.Show(ex.Message, this.Title, MessageBoxButton.OK, MessageBoxImage.Error);
						return;
					}
		
				}
			}
			else
			{
				// file is the same return the file to the caller
				this.DialogResult = true;
			}

			CloseResultsWindow(this, null);
		}
		#endregion

		private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ListBox listbox = (ListBox)sender;
			this.CurrentSelection = (Providers.ISearchResultViewModel)listbox.SelectedItem;
		}

		/// <summary>
		/// The search objects stay in CompositeList, so GetMoreResults can restart them; the home
		/// button is re-enabled and IsSearching drops to false.
		/// </summary>
		public void Cancel()
		{
			// A cancel still pending from a finished search must not cancel the next one.
			m_Timer.Stop();
			foreach (Providers.ISearch search in this.CompositeList)
			{
				search.StopSearch();
				search.ProgressChanged -= new EventHandler<EventArgs>(OnProgressChanged);
				search.SearchCompleted -= new EventHandler<EventArgs>(OnSearchCompleted);
			}

			this.Progress = 0;
			this.HomeButton.IsEnabled = true;
			this.HomeButton.Opacity = 1.0;
			this.IsSearching = false;
		}

		/// <summary>
		/// Sums progress over all searches against 100 per search. For one search at 40 the result
		/// is 40; for two at 40 and 60 it is 100 / 200 * 100 = 50. The bar only moves while the
		/// total is below the maximum, and OnSearchCompleted sets 100. The searching text is hidden
		/// once any result arrives.
		/// </summary>
		private void OnProgressChanged(object sender, EventArgs e)
		{
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
				new System.Threading.SendOrPostCallback(delegate(object param)
			{
				double totalProgress = 0;
				int totalResultsFound = 0;
				foreach (Providers.ISearch search in this.CompositeList)
				{
					totalProgress += search.Progress;
					totalResultsFound += search.Results.Count;
				}

				// Turn off the text and show the progress bar
				if (totalResultsFound > 0)
				{
					this.stillSearching.Visibility = Visibility.Hidden;
				}

				double maxProgress = this.CompositeList.Count * 100;
				if (maxProgress > totalProgress)
				{
					this.Progress = ((totalProgress / maxProgress) * 100);
				}
			}), null);
		}

		/// <summary>
		/// Fires once, 200 ms after a completed search, and resets the dialog to the idle state
		/// through Cancel.
		/// </summary>
		private void OnTimerElapsed(object sender, EventArgs e)
		{
			m_Timer.Stop();

			// User still inside window - User said cancel
			Cancel();
		}

		/// <summary>
		/// When no search is still running, all status messages are hidden. With zero results, the
		/// list is hidden and either a connection error or "no results" is shown. Progress is then
		/// set to 100 and the reset timer starts. The search text is saved to preferences on the
		/// raising thread, outside the queued callback.
		/// </summary>
		private void OnSearchCompleted(object sender, EventArgs e)
		{
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
				new System.Threading.SendOrPostCallback(delegate(object param)
			{
				int totalResultsFound = 0;
				bool isStillRunning = false;
				foreach (Providers.ISearch search in this.CompositeList)
				{
					isStillRunning = (isStillRunning || search.Running == true);	// If any are running stay
					totalResultsFound += search.Results.Count;
				}

				if (isStillRunning == false)
				{
					this.stillSearching.Visibility = System.Windows.Visibility.Hidden;
					this.noInternetConnection.Visibility = System.Windows.Visibility.Hidden;
					this.noConnectionToServer.Visibility = System.Windows.Visibility.Hidden;
					this.noNetworkConnection.Visibility = System.Windows.Visibility.Hidden;
					if (totalResultsFound == 0)
					{
						this.resultsListWithActionTB.Visibility = System.Windows.Visibility.Hidden;
						UpdateServerStatus();
						if (ShowErrorMsg() == false)
						{
							this.noResultsFound.Visibility = Visibility.Visible;
						}
					}
					this.Progress = 100.0;
					// Removing before adding keeps exactly one Tick handler across repeated
					// completions.
					m_Timer.Interval = TimeSpan.FromMilliseconds(200);
					m_Timer.Tick -= new EventHandler(OnTimerElapsed);
					m_Timer.Tick += new EventHandler(OnTimerElapsed);
					m_Timer.Start();
				}
				System.Windows.Input.Mouse.OverrideCursor = null;
			}), null);


			AppPrefs.GetInstance().GenericResultsPrefs.SearchText = SearchText;
		}
		#region Item Panel helpers
		/// <summary>
		/// Each resultsList item is a group whose container holds an inner ListBox. Returns null
		/// for an out-of-range index or a container not generated yet.
		/// </summary>
		private System.Windows.Controls.ListBox GetListBox(int i)
		{
			if (i < 0 || i >= this.resultsList.Items.Count)
				return null;

			ListBoxItem lbi = (ListBoxItem)this.resultsList.ItemContainerGenerator.ContainerFromIndex(i);

			if (lbi == null)
				return null;

			return (System.Windows.Controls.ListBox)CommonOperation.FindDecendent(typeof(System.Windows.Controls.ListBox), lbi);
		}
		#endregion

		/// <summary>
		/// Returns null without a provider, a content folder or a matching provider folder. The
		/// search covers only that folder, without subfolders or folder entries. It includes
		/// non-browsable items, is filtered by the asset types and is capped at kMaxNumResults.
		/// </summary>
		protected Providers.ISearch GetSearch()
		{
			Providers.IProvider provider = Providers.SearchProviders.Instance.CyrofenContentSearchProvider;
			if (provider == null || this.ContentFolder == "")
				return null;	// Server down or Root is null

			Providers.ISearchFolder theFolder = provider.GetFolder(this.ContentFolder);
			if (theFolder == null)
			{
				return null;
			}

			Providers.ISearch theSearch = provider.NewSearch(theFolder, SearchText != "*.*");
			theSearch.Recursive = false;
			theSearch.AssetFilterList = this.FilterByAssetTypes;
			theSearch.IncludeFolders = false;
			theSearch.MaxNumResultsToGet = kMaxNumResults;
			theSearch.IncludeNonBrowsable = true;
			theSearch.Keywords = SearchText;

			return theSearch;
		}

		/// <summary>
		/// Null until PopulateTypeSpecificInfo assigns a new list, which then holds at most one
		/// asset type.
		/// </summary>
		private List<AssetType> li = null;
		private List<AssetType> FilterByAssetTypes
		{
			get { return li; }
			set { li = value; }
		}

		/// <summary>
		/// For ImageList, this sets the title and points DownloadDir and ContentFolder at "Image
		/// Lists" under the user content directory and the provider root. Photo frames use "Photo
		/// Frames" the same way. Any other type leaves an empty filter and the earlier folders.
		/// </summary>
		private void PopulateTypeSpecificInfo()
		{
			Providers.IProvider theProvider = Providers.SearchProviders.Instance.CyrofenContentSearchProvider;
			if (theProvider == null || theProvider.RootFolder.Path == null)
				return;	// Server down or Root is null

			this.FilterByAssetTypes = new List<AssetType>();

			switch (GetAssetType())
			{
				case Providers.AssetType.ImageList:
				{
					this.Title = Properties.Resources.ImageListsDialog;
					this.DownloadDir = System.IO.Path.Combine(Cyrofen.Utilities.AppBoxInfo.GetInstance().AppUserContentDir,
						@"Image Lists");
					FilterByAssetTypes.Add(Providers.AssetType.ImageList);
					this.ContentFolder = System.IO.Path.Combine(theProvider.RootFolder.Path, @"Image Lists");
					LoadingText = Properties.Resources.LoadingImageLists;
					break;
				}
				case Providers.AssetType.PictureFrameCPT:
				{
					this.Title = Properties.Resources.PhotoFramesDialog;
					this.DownloadDir = System.IO.Path.Combine(Cyrofen.Utilities.AppBoxInfo.GetInstance().AppUserContentDir, @"Photo Frames");
					FilterByAssetTypes.Add(Providers.AssetType.PictureFrameCPT);
					this.ContentFolder = System.IO.Path.Combine(theProvider.RootFolder.Path, @"Photo Frames");
					LoadingText = Properties.Resources.LoadingPhotoFrames;
					break;
				}
			}
		}

		#region Multi-selection ListBox support
        /// <summary>
        /// Ignores clicks outside any list and on scroll bars. A double-click with a current
        /// selection executes DownloadCommand. A press on an already selected result is marked
        /// handled so the bubble phase does not clear the selection. Any exception is swallowed.
        /// </summary>
        private void OnPreviewLeftMouseButtonDown(object sender, MouseEventArgs e) {
			try {
				ListBoxItem item = CommonOperation.FindAncestor(typeof(ListBoxItem),
					e.MouseDevice.DirectlyOver as UIElement) as ListBoxItem;
				ListBox listbox = CommonOperation.FindAncestor(typeof(ListBox),
					e.MouseDevice.DirectlyOver as UIElement) as ListBox;
				if (item == null && listbox == null) return; // Let it bubble
				if (CommonOperation.FindAncestor(typeof(System.Windows.Controls.Primitives.ScrollBar),
					e.MouseDevice.DirectlyOver as UIElement) as System.Windows.Controls.Primitives.ScrollBar != null) return;
				if (e is MouseButtonEventArgs && this.CurrentSelection != null) {
					MouseButtonEventArgs x = e as MouseButtonEventArgs;
					if (x.ClickCount > 1) {
						// Double click - Start downloading
						this.DownloadCommand.Execute("");
						return; // Local event handled
					}
				}
				if (item == null || item.Content is ISearch)
					return; // a result group or listbox item, Nothing to do here.
				if (item.IsSelected)
					// On mouse down in an existing selection, handle the event at the preview state
					// to prevent existing selection being cleared in the bubble phase, so the item
					// can be dragged, also the seleciton behavior becomes not multi but single
					e.Handled = true;
			} catch (Exception ex) {
			}
		}

		/// <summary>
		/// Releasing the right button anywhere except on a search result clears the selection in
		/// every inner list.
		/// </summary>
		private void OnPreviewRightMouseButtonUp(object sender, MouseEventArgs e) {
			ListBoxItem item = CommonOperation.FindAncestor(typeof(ListBoxItem),
				e.MouseDevice.DirectlyOver as UIElement) as ListBoxItem;
			if (item == null || !(item.Content is ISearchResultViewModel)) {
				this.UnselectAll();
			}
		}

		private void UnselectAll() {
			for (int i = 0; i < this.resultsList.Items.Count; i++) {
				ListBox sublist = this.GetListBox(i);
				if (sublist != null) {
					sublist.SelectedItem = null;
				}
			}
		}

		/// <summary>
		/// Collects the selected items of each inner list in group order; lists whose container is
		/// not generated are skipped.
		/// </summary>
		public SearchList<ISearchResultViewModel> SelectedItems {
			get {
				SearchList<ISearchResultViewModel> KeywordSearchResults = new SearchList<ISearchResultViewModel>();
				for (int i = 0; i < this.resultsList.Items.Count; i++) {
					System.Windows.Controls.ListBox lb = this.GetListBox(i);
					if (lb != null) {
						try {
							foreach (ISearchResultViewModel asset in lb.SelectedItems) {
								KeywordSearchResults.Add(asset);
							}
						} catch (Exception ex) {
						}
					}
				}
				return KeywordSearchResults;
			}
		}
		#endregion

		#region IItemListViewModel
		public Window HostWindow
        {
			get { return Window.GetWindow(this); }
		}

		/// <summary>
		/// Same restart as SearchCmdExecuted, so the view reloads with the current keyword.
		/// </summary>
		public void RefreshView()
		{
			if (IsSearching)
			{
				Cancel();
			}

			StartSearch();
		}

		/// <summary>
		/// Not used in Browser
		/// </summary>
		public void RemoveSelectedItems()
		{
		}

		/// <summary>
		/// Like SelectedItems but gathers every item of each generated inner list.
		/// </summary>
		public SearchList<ISearchResultViewModel> Items {
			get {
				SearchList<ISearchResultViewModel> KeywordSearchResults = new SearchList<ISearchResultViewModel>();
				for (int i = 0; i < this.resultsList.Items.Count; i++) {
					System.Windows.Controls.ListBox lb = this.GetListBox(i);
					if (lb != null) {
						try {
							foreach (ISearchResultViewModel asset in lb.Items) {
								KeywordSearchResults.Add(asset);
							}
						} catch (Exception ex) {
						}
					}
				}
				return KeywordSearchResults;
			}
		}
		#endregion

		/// <summary>
		/// The hint text is never taken as a keyword, and an empty box becomes match-all.
		/// </summary>
		public void SearchTextLoseFocus(object sender , EventArgs e)
		{

			if (SearchTextBox.Text != Properties.Resources.SearchHintText)
			{
				SearchText = SearchTextBox.Text;
				if (SearchText == "")
					SearchText = "*.*";
			}
		}

		public delegate void InvokeEvent();
		/// <summary>
		/// Set by the hosting code; OpenBrowseWindow calls it and then reads BrowseDialogResult and
		/// DownloadedItem.
		/// </summary>
		public InvokeEvent OnBrowse;
	}
}
