/*
 * A WPF control that holds display settings (filter, file path, transparency and desaturation
 * levels) and a selected search result as dependency properties, and unchecks its hudButton toggle
 * whenever FilePath or SelectedItem changes. Both constructors merge two shared resource
 * dictionaries before building the XAML, and Dispose removes them again and clears Content.
 * OnBrowseEvent forwards to the public OnBrowse delegate, so a caller must assign OnBrowse before
 * that handler can run.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using Providers;

namespace Connect
{
    /// <summary>
    /// Interaction logic for HeadsUpDisplayButton.xaml
    /// </summary>
    public partial class HeadsUpDisplayButton : IDisposable
    {
        #region Constructor

        /// <summary>
        /// The args parameter is ignored; setup is identical to the parameterless constructor.
        /// </summary>
        public HeadsUpDisplayButton(object args)
        {
            // The merges come before InitializeComponent so that static resource lookups in the
            // XAML can resolve while the markup is loaded; swapping the order would leave those
            // keys unresolved at load time.
            Resources.MergedDictionaries.Add(SharedResourceDictionary.ColorDictionary);
            Resources.MergedDictionaries.Add(SharedResourceDictionary.SharedDictionary);
            InitializeComponent();
        }
        #endregion Constructor

        #region Constructor
        /// <summary>
        /// Same steps as the args overload: shared color and common dictionaries first, then the
        /// XAML.
        /// </summary>
        public HeadsUpDisplayButton()
        {
            Resources.MergedDictionaries.Add(SharedResourceDictionary.ColorDictionary);
            Resources.MergedDictionaries.Add(SharedResourceDictionary.SharedDictionary);
            InitializeComponent();
        }
        #endregion Constructor

        #region Destructor
        ~HeadsUpDisplayButton()
        {
            
        }
        #endregion Destructor

        #region Dispose
        /// <summary>
        /// Removes the same shared dictionary instances the constructors added, so they are no
        /// longer referenced from this control's resources. Content is then set to null to drop the
        /// visual tree. A second call finds nothing to remove, because Remove on the collection
        /// just returns false.
        /// </summary>
        public void Dispose()
        {
            Resources.MergedDictionaries.Remove(SharedResourceDictionary.ColorDictionary);
            Resources.MergedDictionaries.Remove(SharedResourceDictionary.SharedDictionary);
            Content = null;
        }
        #endregion Dispose 

        #region Properties
        /// <summary>
        /// Defaults to "all" when never set.
        /// </summary>
        public string FilterBy
      {
          get { return (string)GetValue(FilterByProperty); }
          set { SetValue(FilterByProperty, value); }
      }

        public string FilePath
        {
            get { return (string)GetValue(FilePathProperty); }
            set { SetValue(FilePathProperty, value); }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool ShowTransparency
        {
            get { return (bool)GetValue(ShowTransparencyProperty); }
            set { SetValue(ShowTransparencyProperty, value); }
        }

        /// <summary>
        /// Defaults to 0.0, with no coercion or range check on assigned values.
        /// </summary>
        public double Desaturation
        {
            get { return (double)GetValue(DesaturationProperty); }
            set { SetValue(DesaturationProperty, value); }
        }

        /// <summary>
        /// Defaults to 1.0, while the black counterpart defaults to 0.0.
        /// </summary>
        public double WhiteTransparency
        {
            get { return (double)GetValue(WhiteTransparencyProperty); }
            set { SetValue(WhiteTransparencyProperty, value); }
        }

        public double BlackTransparency
        {
            get { return (double)GetValue(BlackTransparencyProperty); }
            set { SetValue(BlackTransparencyProperty, value); }
        }

        public ISearchResultViewModel SelectedItem
        {
            get { return (ISearchResultViewModel)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public bool ShowSelected
        {
            get { return (bool)GetValue(ShowSelectedProperty); }
            set { SetValue(ShowSelectedProperty, value); }
        }
        #endregion Properties

        #region method OnFilePathChanged
        /// <summary>
        /// WPF calls this only when the stored value actually changes. Setting FilePath from
        /// "a.png" to "b.png" unchecks the toggle, but assigning "b.png" again does nothing.
        /// </summary>
        private static void OnFilePathChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var control = (HeadsUpDisplayButton)obj;
            control.hudButton.IsChecked = false;
        }
        #endregion method OnFilePathChanged

        #region method OnSelectedItemChanged
        /// <summary>
        /// Same reset as a FilePath change: a new selection always leaves hudButton unchecked.
        /// </summary>
        private static void OnSelectedItemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var control = (HeadsUpDisplayButton)obj;
            control.hudButton.IsChecked = false;
        }
        #endregion method OnSelectedItemChanged

        #region delegate InvokeEvent
        public delegate void InvokeEvent();
        public InvokeEvent OnBrowse;
        #endregion delegate InvokeEvent

        #region method OnBrowseEvent
        /// <summary>
        /// Calls OnBrowse directly with no null check, so an unassigned delegate throws here.
        /// </summary>
        private void OnBrowseEvent(object sender, EventArgs e)
        {
            OnBrowse();
        }
        #endregion method OnBrowseEvent

        /// <summary>
        /// The "" default means the change callback does not fire at registration. The first
        /// assignment of a non-empty path does fire it.
        /// </summary>
        public static readonly DependencyProperty FilePathProperty =
            DependencyProperty.Register("FilePath", typeof(string), typeof(HeadsUpDisplayButton),
            new FrameworkPropertyMetadata("", OnFilePathChanged));

        public static readonly DependencyProperty FilterByProperty =
            DependencyProperty.Register("FilterBy", typeof(string), typeof(HeadsUpDisplayButton),
            new FrameworkPropertyMetadata("all"));

        public static readonly DependencyProperty ShowTransparencyProperty =
            DependencyProperty.Register("ShowTransparency", typeof(bool), typeof(HeadsUpDisplayButton),
            new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty DesaturationProperty =
            DependencyProperty.Register("Desaturation", typeof(double), typeof(HeadsUpDisplayButton),
            new FrameworkPropertyMetadata((double)0.0));

        public static readonly DependencyProperty WhiteTransparencyProperty =
            DependencyProperty.Register("WhiteTransparency", typeof(double), typeof(HeadsUpDisplayButton),
            new FrameworkPropertyMetadata((double)1.0));

        public static readonly DependencyProperty BlackTransparencyProperty =
            DependencyProperty.Register("BlackTransparency", typeof(double), typeof(HeadsUpDisplayButton),
            new FrameworkPropertyMetadata((double)0.0));

        /// <summary>
        /// Declared without an access modifier, so the field is private even though the
        /// ShowSelected wrapper is public. It defaults to true.
        /// </summary>
        static readonly DependencyProperty ShowSelectedProperty =
            DependencyProperty.Register("ShowSelected", typeof(bool), typeof(HeadsUpDisplayButton),
            new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Defaults to null. Like FilePath, any change to SelectedItem runs OnSelectedItemChanged.
        /// </summary>
        static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(ISearchResultViewModel), typeof(HeadsUpDisplayButton),
            new FrameworkPropertyMetadata(null, OnSelectedItemChanged));
    }
}
