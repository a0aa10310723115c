using System;
using System.Windows;
using System.Windows.Controls;


namespace Connect
{
    /// <summary>
    /// Control that hosts toolbar for search results
    /// </summary>
    public partial class FiltersToolbar : UserControl, IDisposable
    {
        /// <summary>
        /// Event fired if the content needs to be refreshed
        /// </summary>
        public event EventHandler<EventArgs> Refresh;

        /// <summary>
        /// No default metadata is given, so the default is false until the constructor sets it
        /// true.
        /// </summary>
        public static readonly DependencyProperty IsShowTextProperty =
            DependencyProperty.Register("IsShowText", typeof(bool), typeof(FiltersToolbar));

        private double m_minWidthForText;

        /// <summary>
        /// Default constructor
        /// </summary>
        public FiltersToolbar()
        {
            this.Resources.MergedDictionaries.Add(SharedResourceDictionary.SharedDictionary);
            InitializeComponent();
            IsShowText = true;
            m_minWidthForText = 0;
            // Every button is measured without limits, so the total is the width needed to show
            // all of their text.
            foreach (UIElement element in layoutPanel.Children)
            {
                element.Measure(new System.Windows.Size(double.PositiveInfinity,
                    double.PositiveInfinity));
                m_minWidthForText += element.DesiredSize.Width;
            }
        }

        #region IDisposable overloads

        /// <summary>
        /// Releases all resources used by this user control.
        /// </summary>
        public void Dispose()
        {
            this.Resources.MergedDictionaries.Remove(SharedResourceDictionary.SharedDictionary);
            this.Content = null;
        }

        #endregion

        /// <summary>
        /// Gets the initial navigation arguments.
        /// </summary>
        public InitialNavigationArguments InitialNavArgs
        {
            get
            {
                return (InitialNavigationArguments)GetValue(NavigationPage.InitialNavigationArgsProperty);
            }
        }

        /// <summary>
        /// Gets or sets the minimum width for which we can still show text 
        /// </summary>
        public double MinWidthToShowAllText
        {
            get { return m_minWidthForText; }
            set { m_minWidthForText = value; }
        }

        /// <summary>
        /// Gets or sets whether to show text or not on the UI
        /// </summary>
        public bool IsShowText
        {
            get
            {
                return (bool)GetValue(IsShowTextProperty);
            }
            set
            {
                SetValue(IsShowTextProperty, value);
            }
        }

        /// <summary>
        /// Event handler for when the size has changed on the parent
        /// </summary>
        void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // This handler is only attached to the toolbar itself, so the sender is always a
            // FiltersToolbar.
            FiltersToolbar ctrl = (FiltersToolbar)sender;
            // Text is shown when the toolbar is at least as wide as all the buttons together;
            // narrower widths hide it.
            ctrl.IsShowText = e.NewSize.Width >= ctrl.MinWidthToShowAllText;
        }

        /// <summary>
        /// Event handler for refreshing the search results when a filter is toggled
        /// </summary>
        void OnRefresh(object sender, RoutedEventArgs e)
        {
            // Any filter toggle raises the same event, and nothing happens when no handler is
            // attached.
            if (Refresh != null)
            {
                Refresh(this, new EventArgs());
            }
        }

    }
}
