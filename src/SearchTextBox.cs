/*
 * Provides a search box that shows a gray italic hint until it gets focus. It fills itself from
 * the keyword in the shared navigation arguments. Pressing Enter or clicking the search button
 * raises a search event with the typed text, and then the box redraws from those arguments.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Net.NetworkInformation;
using System.Windows.Documents;
using System.Windows.Input;

namespace Connect
{
	/// <summary>
	/// Interaction logic for SearchTextBox.xaml
	/// </summary>
	public partial class SearchTextBox : UserControl, IDisposable
	{
		public static readonly DependencyProperty InitialSearchArgsProperty =
				NavigationPage.InitialNavigationArgsProperty.AddOwner(typeof(SearchTextBox), new FrameworkPropertyMetadata(OnInitialize));

		/// <summary>
		/// Tracks whether the edit box holds the hint text instead of a query; OnStartSearch reads
		/// it so that the hint is never searched.
		/// </summary>
		private bool bShowingSearchTextHint = true;



		public SearchTextBox()
		{
			InitializeComponent();
			ShowSearchTextHint();
			this.InvalidateVisual();
		}



		public void Dispose()
		{
			// Detaches the button's click handler before the content is released.
			searchButton.Click -= OnStartSearch;
			Content = null;
		}

		public InitialNavigationArguments InitialNavArgs
		{
			get { return (InitialNavigationArguments)GetValue(InitialSearchArgsProperty); }
		}

		private static void OnInitialize(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			SearchTextBox ctrl = obj as SearchTextBox;
			if (ctrl == null)
				return;
			ctrl.ResetUI();
		}

		public void ResetUI()
		{
			// Since we may be re-using the searchTextBox, we
			// should check for existing text so we can re-draw
			// it each time that we switch to searchTextBox.
			if (InitialNavArgs.SearchKeyword == null || InitialNavArgs.SearchKeyword == "")
			{
				ShowSearchTextHint();
			}
			else
			{
				// The keyword is shown as real text and focused, with the caret placed after its
				// last character so typing continues at the end.
				ClearSearchTextHint(InitialNavArgs.SearchKeyword);
				editBox.Focus();
				editBox.SelectionStart = editBox.Text.Length;
			}
		}

		private void OnEditBoxGotFocus(object sender, RoutedEventArgs e)
		{
			if (bShowingSearchTextHint)
			{
				ClearSearchTextHint("");
			}
		}

		private void OnEditBoxLostFocus(object sender, RoutedEventArgs e)
		{
			// Only an empty box shows the hint again; any other text is kept.
			if (editBox.Text == "")
			{
				ShowSearchTextHint();
			}
		}


		private void ClearSearchTextHint(string newText)
		{
			bShowingSearchTextHint = false;
			editBox.Text = newText;
			editBox.FontStyle = FontStyles.Normal;
			editBox.Foreground = SystemColors.ControlTextBrush;
		}

		private void ShowSearchTextHint()
		{
			bShowingSearchTextHint = true;
			editBox.Text = Connect.Properties.Resources.SearchTextHint;
			editBox.FontStyle = FontStyles.Italic;
			editBox.Foreground = SystemColors.GrayTextBrush;
		}



		private void OnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Marking Enter handled on key down keeps it from the edit box's own key handling; the
			// search itself runs on key up.
			if (e.Key == Key.Return)
				e.Handled = true;
		}


		private void OnPreviewKeyUp(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				OnStartSearch(sender, e);
			}
		}

		private void OnStartSearch(object sender, RoutedEventArgs e)
		{
			// Ignores the hint and empty text, so clicking the button while the hint is shown does
			// nothing.
			if (!bShowingSearchTextHint && editBox.Text != "")
			{
				RaiseEvent(new SearchEventArgs(this, editBox.Text));
				// Redraws from the navigation arguments, so if a handler of the event stored the
				// keyword there, the box shows it.
				ResetUI();
			}
		}

	}
}
