/*
 * Backs a landing page where the user switches online library providers on or off and points
 * installed content at folders. The constructor copies each library's activation and result-count
 * settings, checks for an internet connection, groups installed locations by their provider's
 * landing page title, and then fills one list with the libraries (only when online) followed by
 * the groups. Accepting or declining a library updates and saves preferences; accepting also fades
 * in a callout adorner, holds it for about four seconds, then fades it out. OnCancel writes the
 * copied settings back onto libraries with the same Guid, and Dispose saves preferences.
 */
namespace Connect
{
  using System;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Input;
  using System.Windows.Markup;
  using System.Windows.Media;
  using System.Windows.Navigation;
  using System.Windows.Media.Animation;
  using System.Windows.Documents;
  using System.Runtime.InteropServices;

  using Providers;
    /// <summary>
    /// Interaction logic for LibrariesLandingPage.xaml
    /// </summary>
    public partial class LibrariesLandingPage : UserControl, IDisposable
    {
        #region Dependency Property Defitions
        /// <summary>
        /// Reuses the navigation page's initial-arguments property through AddOwner, so
        /// OnInitialize runs whenever a value is set on this page.
        /// </summary>
        public static readonly DependencyProperty InitialNavArgsProperty = NavigationPage.InitialNavigationArgsProperty.AddOwner(typeof(LibrariesLandingPage), new FrameworkPropertyMetadata( new PropertyChangedCallback(OnInitialize)));
        public static readonly DependencyProperty IsInternetAvailProperty = DependencyProperty.Register("IsInternetAvail", typeof(Boolean), typeof(LibrariesLandingPage));
        public static readonly DependencyProperty LibraryListProperty = DependencyProperty.Register("LibraryList", typeof(SearchableCollection), typeof(LibrariesLandingPage), new FrameworkPropertyMetadata(new SearchableCollection()));
        #endregion

        #region Class Constructors
        public LibrariesLandingPage()
        {
            InitializeComponent();

            // back up the current libraries
            foreach ( Library library in AppPrefs.GetInstance().Libraries)
            {
              // The copy keeps only the activation state and results index, which are the two
              // fields OnCancel restores.
              Library libraryCopy = new Library(library.Provider);
              libraryCopy.IsActivated = library.IsActivated;
              libraryCopy.NumResultsIndex = library.NumResultsIndex;
              m_BackupLibraryList.Add(libraryCopy);
            }

            // check if we have internet
            uint connectionState = 0;
            // A true result means a connection exists; it decides whether the online libraries
            // appear in the list at all.
            IsInternetAvail = Win32API.InternetGetConnectedState(ref connectionState, 0);

            // group the content by ContentGroup
            PopulateContentGroups();

            // activation/deactivation of library providers
            PopulateLibraryList();

            // The callout starts collapsed in the list's adorner layer and only becomes visible in
            // OnAccepted.
            ActivatedCalloutAdorner = new CalloutAdorner(libraryList);
            AdornerLayer aLayer = AdornerLayer.GetAdornerLayer(libraryList);
            aLayer.Add(ActivatedCalloutAdorner);
            ActivatedCalloutAdorner.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region Class Destructor
        /// <summary>
        /// Saves whatever the preferences hold now, so callers who want to discard edits must call
        /// OnCancel before disposing.
        /// </summary>
        public void Dispose()
        {
            AppPrefs.GetInstance().Save();
        }
        #endregion

        #region Class Properties
        public SearchableCollection LibraryList
        {
            get
            {
                return (SearchableCollection)GetValue(LibraryListProperty);
            }

            set
            {
                SetValue(LibraryListProperty, value);
            }
        }

        public SearchableCollection ContentGroups {get;set;}
        #endregion

        #region Class Methods
        /// <summary>
        /// Locations whose providers share a LandingPageTitle end up in one group, which keeps the
        /// provider of the first location seen. For example, titles A, B, A give two groups: A with
        /// two locations and B with one.
        /// </summary>
        public void PopulateContentGroups()
        {
          ContentGroups = new SearchableCollection();

          foreach ( InstalledLocation location in AppPrefs.GetInstance().ContentInstalledLocations )
          {
            bool found = false;
            foreach ( ContentGroup group in ContentGroups )
            {
              if ( group.Title == location.Provider.LandingPageTitle )
              {
                group.InstallContentLocations.Add(location);
                found = true;
              }
            }

            if (!found)
            {
              ContentGroup group = new ContentGroup();
              group.Title = location.Provider.LandingPageTitle;
              group.Provider = location.Provider;
              group.InstallContentLocations.Add(location);
              ContentGroups.Add(group);
            }
          }
          
        }

        /// <summary>
        /// Must run after PopulateContentGroups and after IsInternetAvail is set. Libraries come
        /// first and the groups follow; when offline, only the groups are listed.
        /// </summary>
        public void PopulateLibraryList()
        {
          LibraryList.Clear();

          // activation/deactivation of library providers
          if ( IsInternetAvail )
          {
            foreach ( Library library in AppPrefs.GetInstance().Libraries )
            {
              LibraryList.Add(library);
            }
          }

          foreach ( ContentGroup group in ContentGroups )
          {
            LibraryList.Add(group);
          }
        }
        #endregion
        #region Class Properties
        public InitialNavigationArguments InitialNavArgs
        {
            get
            {
                return (InitialNavigationArguments)GetValue(NavigationPage.InitialNavigationArgsProperty);
            }
        }

        public bool IsInternetAvail
        {
            get
            {
                return (bool)GetValue(IsInternetAvailProperty);
            }

            set
            {
                SetValue(IsInternetAvailProperty, value);
            }
        }
        #endregion

        #region Event Handlers (Generic)
        /// <summary>
        /// Selects in the list the item carried by the navigation arguments that were just
        /// assigned.
        /// </summary>
        private static void OnInitialize(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            LibrariesLandingPage page = (LibrariesLandingPage)obj;
            page.libraryList.SelectedItem = page.InitialNavArgs.SelectedItem;
        }

        /// <summary>
        /// A null Application.Current marks the design-time host, where the list is given a fixed
        /// taller height.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if ( Application.Current == null )
            {
                // increase the height of the listbox if we're in blend
                libraryList.Height = 400;
            }
        }
        #endregion

        #region Event Handlers (Specific)
        /// <summary>
        /// Hands the link to the shell and marks the event handled so the page itself does not
        /// navigate to it.
        /// </summary>
        private void LaunchBrowser(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start(e.Uri.ToString());
            e.Handled = true;
        }

        /// <summary>
        /// The button's Tag carries the Library it belongs to.
        /// </summary>
        private void OnAccepted(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            Library library = (Library)button.Tag;
            library.IsActivated = true;

            // makes sure that the selection is onscreen
            ListBoxItem selectedItem = (ListBoxItem)libraryList.ItemContainerGenerator.ContainerFromItem(library);
            // When the list has no container for the item, the method returns with the library
            // activated but without the callout and without the save below; the change is then
            // saved at Dispose.
            if ( selectedItem == null )
              return;
            // Converts an offset of (70,130) from the item's corner into page coordinates.
            // OnRender replaces this position whenever Application.Current exists, so it only
            // takes effect at design time.
            Point pOnScreen = selectedItem.TranslatePoint(new Point(70,130), this);

            ActivatedCalloutAdorner.Visibility = Visibility.Visible;
            ActivatedCalloutAdorner.Text = string.Format(Connect.Properties.Resources.SearchHelpOnActivated, library.Provider.Title);
            ActivatedCalloutAdorner.Position = pOnScreen;
            ActivatedCalloutAdorner.InvalidateVisual();

            // Fades in from 0 to 1 over 500 ms. With FillBehavior.Stop, opacity returns to its
            // base value when the fade ends, and the Completed handler then starts the hide step.
            DoubleAnimation animShow = new DoubleAnimation();
            animShow.From = 0;
            animShow.To = 1;
            animShow.Duration = new Duration(new TimeSpan(0,0,0,0,500));
            animShow.FillBehavior = FillBehavior.Stop;
            animShow.Completed += new EventHandler(ShowAnimationCompleted);
            ActivatedCalloutAdorner.BeginAnimation(UIElement.OpacityProperty, animShow);

            if ( Application.Current != null )
            {
                AppPrefs.GetInstance().Save();
            }
        }

        /// <summary>
        /// Clears the finished fade, then queues a 500 ms fade-out that starts after a 4 s delay,
        /// so the callout stays up for about five seconds in total.
        /// </summary>
        private void ShowAnimationCompleted(object sender, EventArgs e)
        {
            ActivatedCalloutAdorner.BeginAnimation(UIElement.OpacityProperty,null);

            DoubleAnimation animHide = new DoubleAnimation();
            animHide.From = 1;
            animHide.To = 0;
            animHide.BeginTime = new TimeSpan(0,0,4);
            animHide.Duration = new Duration(new TimeSpan(0,0,0,0,500));
            animHide.FillBehavior = FillBehavior.Stop;
            animHide.Completed += new EventHandler(HideAnimationCompleted);
            ActivatedCalloutAdorner.BeginAnimation(UIElement.OpacityProperty, animHide);
        }

        /// <summary>
        /// Removes the animation and collapses the adorner so it no longer paints or covers the
        /// list.
        /// </summary>
        private void HideAnimationCompleted(object sender, EventArgs e)
        {
            ActivatedCalloutAdorner.BeginAnimation(UIElement.OpacityProperty,null);
            ActivatedCalloutAdorner.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Any mouse press hides the callout at once. Animations already running keep going, and
        /// HideAnimationCompleted collapses it again later.
        /// </summary>
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ActivatedCalloutAdorner.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Takes the sender as a Control rather than a Button; its Tag carries the Library to
        /// deactivate.
        /// </summary>
        private void OnDeclined(object sender, RoutedEventArgs e)
        {
            Control control = (Control)sender;
            Library library = (Library)control.Tag;
            library.IsActivated = false;

            if ( Application.Current != null )
            {
                AppPrefs.GetInstance().Save();
            }
        }

        /// <summary>
        /// The button's Tag carries the InstalledLocation. The dialog opens at the current path,
        /// and cancelling it leaves both the path and the provider unchanged.
        /// </summary>
        private void OnLocate(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;

            InstalledLocation installedLocation = (InstalledLocation)button.Tag;
            System.Windows.Forms.FolderBrowserDialog folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            folderBrowser.ShowNewFolderButton = false;
            folderBrowser.Description = string.Format(Connect.Properties.Resources.LocateFolder, installedLocation.Provider.Title);
            folderBrowser.SelectedPath = installedLocation.Path;

            if ( folderBrowser.ShowDialog() == System.Windows.Forms.DialogResult.OK )
            {
              // The provider is re-rooted right after the path changes so that it reads content
              // from the newly chosen folder.
              installedLocation.Path = folderBrowser.SelectedPath;
              installedLocation.Provider.InitializeRootPath(installedLocation.Path);
            }
        }
        #endregion

        #region Class Methods
        /// <summary>
        /// For each copy, restores both fields on the first library with the same Guid. Libraries
        /// added since construction are left alone, and nothing is saved here.
        /// </summary>
        public void OnCancel()
        {
          foreach ( Library backedUpLibrary in m_BackupLibraryList )
          {
            foreach ( Library library in AppPrefs.GetInstance().Libraries )
            {
              if ( library.Guid == backedUpLibrary.Guid )
              {
                library.IsActivated = backedUpLibrary.IsActivated;
                library.NumResultsIndex = backedUpLibrary.NumResultsIndex;
                break;
              }
            }
          }
        }
        #endregion

        /// <summary>
        /// Marks failed navigations handled so they are not raised any further.
        /// </summary>
        private void Frame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
          e.Handled = true;
        }

        private CalloutAdorner ActivatedCalloutAdorner { get; set; }
        private SearchableCollection m_BackupLibraryList = new SearchableCollection();
    }
    /// <summary>
    /// A group of installed locations under one title. The Is* flags depend only on the number of
    /// locations: 0 sets none, 1 sets IsDVD, 2 sets IsClipArt and IsPhotosAndObjects, and 3 sets
    /// those two plus IsPremium.
    /// </summary>
    public class ContentGroup : Searchable
    {
      #region Class Constructors
      public ContentGroup()
      {
        InstallContentLocations = new InstalledLocationCollection();
      }
      #endregion

      #region Class Properties
      public string Title { get; set; }
      public InstalledLocationCollection InstallContentLocations { get; set; }
      public bool IsDVD
      {
        get
        {
          return InstallContentLocations.Count == 1;
        }
      }
      public bool IsClipArt
      {
        get
        {
          return InstallContentLocations.Count >= 2;
        }
      }
      public bool IsPhotosAndObjects
      {
        get
        {
          return InstallContentLocations.Count >= 2;
        }
      }
      public bool IsPremium
      {
        get
        {
          return InstallContentLocations.Count == 3;
        }
      }
      #endregion
    }
    /// <summary>
    /// Draws a gray-bordered text box at Position over the adorned list, with a pointer triangle
    /// when running inside an application.
    /// </summary>
    public class CalloutAdorner : System.Windows.Documents.Adorner
    {
        #region Class Constructors
        public CalloutAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            Text = "";
        }
        #endregion

        #region Class Properties
        public string Text { get; set; }
        public Point Position { get; set; }
        #endregion
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Wraps the text at 150 px so it fits the 160 px box with 5 px of padding on each
            // side.
            FormattedText formattedText = new FormattedText(Text, System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, new Typeface("SegoeUI"), 12, Brushes.Black);
            formattedText.MaxTextWidth = 150;

            if ( Application.Current != null )
            {
                // At runtime the box is pinned 400 px in from the right edge and 30 px down,
                // clamped at 0. For example, an ActualWidth of 900 gives X 500, while 300 gives X
                // 0.
                this.Position = new Point(Math.Max(this.ActualWidth-400,0), 30);
            }

            // The height adds 10 to the text height for 5 px of padding above and below.
            Rect dropSurfaceRect = new Rect(0, 0, 160, formattedText.Height + 10);
            dropSurfaceRect.Offset(Position.X, Position.Y);
            Pen p = new Pen(Brushes.Gray, 1.0);
            // The background brush comes from the resource named CalloutBackgroundBrush, and the
            // copy is what gets drawn.
            Brush backgroundBrush = ((Brush)FindResource("CalloutBackgroundBrush")).Clone();
            drawingContext.DrawRectangle(backgroundBrush, p, dropSurfaceRect);
            drawingContext.DrawText(formattedText, new Point(dropSurfaceRect.Left + 5, dropSurfaceRect.Top + 5));

            if ( Application.Current != null )
            {
                StreamGeometry calloutDrawing = new StreamGeometry();
                using (StreamGeometryContext context = calloutDrawing.Open())
                {
                    // The triangle runs from 10 px left of the box's top-right corner up to a
                    // point 30 px beyond the right edge at Y 0, then down to the right edge 10 px
                    // below the top. For a box at (500,30), that gives points (650,30), (690,0)
                    // and (660,40).
                    context.BeginFigure(new Point(dropSurfaceRect.Right-10, dropSurfaceRect.Top), true, false);
                    context.LineTo(new Point(dropSurfaceRect.Right+30,0), true, true);
                    context.LineTo(new Point(dropSurfaceRect.Right, dropSurfaceRect.Top+10), true, true);
                }
                Brush arrowBrush = ((Brush)FindResource("CalloutArrowBackgroundBrush")).Clone();
                drawingContext.DrawGeometry(arrowBrush, p, calloutDrawing);
            }
        }
    }
}
