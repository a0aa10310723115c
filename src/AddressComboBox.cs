/*
 * Shows the current location in a combo box: the search-results label when a search keyword is
 * set, the selected folder's full name and icon, or a gray italic hint otherwise. The state comes
 * from the shared navigation arguments, and ResetUI redraws it whenever they change. Pressing
 * Enter resolves the typed text to a folder through the local search provider and raises a browse
 * or navigate event. The drop-down shows a most-recently-used list. A clear-list entry is appended
 * when it opens and removed again when it closes. The m_bShowingPathTextHint flag records whether
 * the text is the hint, and the focus handlers use it to decide what to restore.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Connect;
using Providers;

namespace Connect
{
	/// <summary>
	/// Interaction logic for AddressComboBox.xaml
	/// </summary>
	public partial class AddressComboBox : UserControl, IDisposable
	{

		/// <summary>
		/// Adds this control as an owner of the navigation-arguments property; the OnInitialize
		/// callback redraws the box each time that value changes on this control.
		/// </summary>
		public static readonly DependencyProperty InitialSearchArgsProperty =
				NavigationPage.InitialNavigationArgsProperty.AddOwner(typeof(AddressComboBox), new FrameworkPropertyMetadata(OnInitialize));

		/// <summary>
		/// The default value is the preferences' MRU collection object, so any instance that never
		/// sets its own list edits that one shared collection.
		/// </summary>
		public static readonly DependencyProperty AddressMRUListProperty =
				DependencyProperty.Register("AddressMRUList", typeof(SearchableCollection), typeof(AddressComboBox),
					new FrameworkPropertyMetadata(AppPrefs.GetInstance().AddressMRU));

		/// <summary>
		/// True while the combo's text is the hint rather than user input.
		/// </summary>
		private bool m_bShowingPathTextHint = false;


		public AddressComboBox()
		{
			InitializeComponent();
			ShowPathTextHint();
		}



		public void Dispose()
		{
			Content = null;
		}

		public InitialNavigationArguments InitialNavArgs
		{
			get { return (InitialNavigationArguments)GetValue(InitialSearchArgsProperty); }
		}


		public SearchableCollection AddressMRUList
		{
			get { return (SearchableCollection)GetValue(AddressMRUListProperty); }
			set { SetValue(AddressMRUListProperty, value); }
		}


		private static void OnInitialize(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			AddressComboBox ctrl = obj as AddressComboBox;
			if (ctrl == null)
				return;
			ctrl.ResetUI();
		}

		public void ResetUI()
		{
			// A non-empty keyword wins over a selected folder, so during a search the box shows
			// the results label even when a folder is also selected.
			if (InitialNavArgs.SearchKeyword != null && InitialNavArgs.SearchKeyword != "")
			{
				ClearPathTextHint("");
				combo.Text = Connect.Properties.Resources.SearchResults;
				Uri iconUri = new Uri("pack://application:,,,/Connect;component/Resources/connect_search.png", UriKind.Absolute);
				comboIcon.Source = new BitmapImage(iconUri);
				// Freezing makes the image unmodifiable, so WPF can share it without tracking
				// changes.
				comboIcon.Source.Freeze();
			}
			else if (InitialNavArgs.SelectedItem is Folder)
			{
				ClearPathTextHint("");
				Folder folder = (Folder)InitialNavArgs.SelectedItem;
				combo.Text = folder.FullDisplayName;
				comboIcon.Source = folder.Icon;
			}
			else
			{
				// Neither a keyword nor a folder is set, so the hint and the default folder icon
				// return.
				ShowPathTextHint();
			}
		}


		private void ClearPathTextHint(string newText)
		{
			m_bShowingPathTextHint = false;
			combo.Text = newText;
			combo.FontStyle = FontStyles.Normal;
			combo.Foreground = SystemColors.ControlTextBrush;
		}

		private void ShowPathTextHint()
		{
			m_bShowingPathTextHint = true;
			combo.Text = Connect.Properties.Resources.PathTextHint;
			combo.FontStyle = FontStyles.Italic;
			combo.Foreground = SystemColors.GrayTextBrush;
			Uri iconUri = new Uri("pack://application:,,,/Connect;component/Resources/Folder.png", UriKind.Absolute);
			comboIcon.Source = new BitmapImage(iconUri);
			comboIcon.Source.Freeze();
		}


		private void OnGotFocus(object sender, RoutedEventArgs e)
		{
			if (m_bShowingPathTextHint)
			{
				ClearPathTextHint("");
			}
		}

		private void OnLostFocus(object sender, RoutedEventArgs e)
		{
			// Only an empty box gets the hint back; text of spaces is left as typed.
			if (combo.Text == "")
			{
				ShowPathTextHint();
			}
		}

		private void OnPreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == System.Windows.Input.Key.Return)
			{
				NavigateToEnteredAddress();
			}
		}

		public void NavigateToEnteredAddress()
		{
			ISearchFolder iSFolder = SearchProviders.Instance.LocalSearchProvider.GetFolder(combo.Text);

			// Looks for a saved folder that matches the local provider's Guid and the resolved
			// folder; null means the typed path is not among them.
			Folder folder = AppPrefs.GetInstance().FindFolder(AppPrefs.GetInstance().Folders, SearchProviders.Instance.LocalSearchProvider.Guid, iSFolder);
			if (folder == null)
			{
				// For an unknown path on the error page, the folder goes into the existing
				// arguments; on other pages, a navigate event to the error page is raised instead.
				folder = new Folder(SearchProviders.Instance.LocalSearchProvider, SearchProviders.Instance.LocalSearchProvider.GetFolder(combo.Text));
				// Check to see if on the Error Page and join the conversation
				if (InitialNavArgs.LandingPage == eLandingPage.eError)
				{
					InitialNavArgs.SelectedItem = folder;
				}
				else
				{ // not our conversation, start one
					RaiseEvent(new NavigateEventArgs(this, eLandingPage.eError, folder));
				}
			}
			else
			{
				// A known folder moves to the front of the recent list before the browse event is
				// raised.
				UpdateMRU(folder);
				RaiseEvent(new BrowseEventArgs(this, folder));
			}
			// Redraws from the navigation arguments, which can replace what the user typed.
			ResetUI();
		}

		private void DropDownOpened(object sender, EventArgs e)
		{
			// The entry is appended last so that DropDownClosed can remove it by index; each open
			// must be followed by a close.
			AddressMRUList.Add(new ClearMRUList());
		}

		private void DropDownClosed(object sender, EventArgs e)
		{
			// Retrieve the selected item
			ComboBox cbo = (ComboBox)sender;
			Searchable item = (Searchable)cbo.SelectedItem;

			// Take out the last item of the Combo, the clear-list entry added when the drop down opened
			bool clearAll = ((item is ClearMRUList) ? true : false);
			// This runs whether or not anything was picked, so the list returns to its state
			// before the drop-down opened.
			AddressMRUList.RemoveAt(AddressMRUList.Count - 1);

			if (clearAll)
			{
				AddressMRUList.Clear();
			}
			else if (item != InitialNavArgs.SelectedItem && item != null)
			{
				if (AddressMRUList.IndexOf((Searchable)item) > -1)
				{
					UpdateMRU((Searchable)item);
				}
				RaiseEvent(new BrowseEventArgs(this, item));
				ResetUI();
			}
		}


		/// <summary>
		/// Moves the item to index 0: with the list [A, B, C], picking C gives [C, A, B].
		/// </summary>
		private void UpdateMRU(Searchable item)
		{
			AddressMRUList.Remove(item);
			AddressMRUList.Insert(0, item);
		}
	}
}
