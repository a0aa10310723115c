using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Providers;
using Cyrofen.Utilities;

namespace Connect
{
    /// <summary>
    /// Interaction logic for PortalAndTray.xaml
    /// </summary>
	public partial class PortalAndTray : UserControl
    {
        #region Constants

        /// <summary>
        /// Attached property defaulting to true; any change reruns ShowHideTray so the splitter row
        /// and tray row follow it.
        /// </summary>
        public static readonly DependencyProperty IsTrayVisibleProperty =
            DependencyProperty.RegisterAttached(
                    "IsTrayVisible",
                    typeof(bool),
                    typeof(PortalAndTray),
                    new FrameworkPropertyMetadata(true, OnTrayVisibleChanged)
                    );

        #endregion

		#region Construction

		public PortalAndTray()
        {
            Logger.Log("PortalAndTray - 1");
            this.InitializeComponent();
            Logger.Log("PortalAndTray - 2");

			// LayoutUpdated fires after every layout pass, so the handler must stay cheap; Dispose
			// detaches it.
			this.LayoutUpdated += OnLayoutUpdated;
		}

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            this.LayoutUpdated -= OnLayoutUpdated;
        }

        #endregion

        #region Event Handlers

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Logger.Log("PortalAndTray::OnLoaded - StartAsync");

            AppPrefs appPrefs = AppPrefs.GetInstance();

            // The saved flip state is applied before ShowHideTray so the first layout uses the
            // persisted collapsed or expanded state.
            this.flipGrip.FlipState = appPrefs.AppFramePrefs.FlipGripState;
            this.ShowHideTray();

            Logger.Log("PortalAndTray::OnLoaded - EndAsync");
        }

		/// <summary>
		/// Set whether or not the Flip Grip should be visible.
		/// </summary>
		public bool IsTrayVisible
		{
			get { return (bool)GetValue( IsTrayVisibleProperty ); }
			set { SetValue( IsTrayVisibleProperty, value ); }
		}

		/// <summary>
		///  Toggle flipping state when splitter is doubleclicked
		/// </summary>
		private void SplitterMouseDoubleClick( object sender, MouseButtonEventArgs e )
		{
			this.flipGrip.Flip();
			// Cancels the drag the double click started, so the splitter does not also resize the
			// rows after the flip.
			this.splitter.CancelDrag();
		}

		/// <summary>
		/// Restore flip grip to correct state after Splitter is moved
		/// </summary>
		private void SplitterDragCompleted( object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e )
		{
			// A click without movement changes no heights, so the flip state and preferences are
			// left alone.
			if ( e.VerticalChange == 0 )
			{
				return;
			}

			// Check for resizing to zero
			if ( this.favouritesTrayRow.Height.Value == 0 )
			{
				// If flipped up trim size to zero
				if ( this.flipGrip.FlipState == FlipStates.eExpanded )
				{
					this.flipGrip.Flip();
				}
			}
			else
			{
				// Resizing from zero to something
				if ( this.favouritesTrayRow.Height.Value > 0 )
				{
					// If flipped down trim size to zero
					if ( this.flipGrip.FlipState == FlipStates.eCollapsed )
					{
						this.flipGrip.Flip();
					}
				}
			}

            // The flip state is written back after every real drag, so the next load restores what
            // the splitter left.
            AppPrefs appPrefs = AppPrefs.GetInstance();
            appPrefs.AppFramePrefs.FlipGripState = this.flipGrip.FlipState;
		}

		/// <summary>
		/// Restore tray height after flipped
		/// </summary>
		private void OnFlipStateChanged( object sender, EventArgs e )
		{
			this.ShowHideTray();

            AppPrefs appPrefs = AppPrefs.GetInstance();
            appPrefs.AppFramePrefs.FlipGripState = this.flipGrip.FlipState;
		}

        private void ShowHideTray()
        {
            // Check for init visibility
            if (this.IsTrayVisible && this.TrayContentControl.Style == null)
            {
                // First show only: the tray style is applied once and the height is set directly
                // without animating; the Style check makes later calls take the animated path.
                this.TrayContentControl.Style = (Style)this.FindResource("favoritesTrayRegionStyle");

                this.SetTrayHeight();

                return;
            }

			// Make splitter invisible if invisible
			this.splitterRow.Height = new GridLength( this.IsTrayVisible ? 12 : 0, GridUnitType.Pixel );

            // Hide tray if collapsed
			if ( this.flipGrip.FlipState == FlipStates.eCollapsed || !this.IsTrayVisible )
			{
				// MinHeight is cleared first, or the row could not animate below its previous
				// measured height.
				this.favouritesTrayRow.MinHeight = 0;
				this.AnimateTrayHeight( 0 );
			}
			// Show tray if expanded
			else if ( this.flipGrip.FlipState == FlipStates.eExpanded )
			{
				// Measuring with infinite space gives the tray's natural height, which becomes the
				// animation target.
				this.favoritesTray.Measure( new Size( Double.PositiveInfinity, Double.PositiveInfinity ) );
				this.AnimateTrayHeight( this.favoritesTray.DesiredSize.Height );
            }
        }

		/// <summary>
		/// Animate the sizing of the tray
		/// </summary>
		/// <param name="trayHeight"></param>
        private void AnimateTrayHeight(double trayHeight)
        {
            // The animation
            GridLengthAnimation animation = new GridLengthAnimation();

            // Animate tray row
            animation.From = this.favouritesTrayRow.Height;
            // Star units keep both rows proportional; with tray 200 and remainder 400 the rows
            // share space 1:2 however the grid resizes.
            animation.To = new GridLength(trayHeight, GridUnitType.Star);
            animation.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 500));
            animation.AccelerationRatio = 0;
            animation.DecelerationRatio = 1;
            // FillBehavior.Stop drops the animated value at the end, so the completed handler must
            // write the final heights itself.
            animation.FillBehavior = FillBehavior.Stop;
            animation.Completed += new EventHandler(this.AnimateTrayHeightCompleted);

            // Animate tray row
            this.favouritesTrayRow.BeginAnimation(RowDefinition.HeightProperty, animation);

            // The remainder height
            double height = Math.Max(0, this.mainGrid.ActualHeight - trayHeight - this.splitterRow.ActualHeight);

            // Animate remainder
            GridLengthAnimation bAnimation = new GridLengthAnimation();

            bAnimation.From = this.searchWindowRow.Height;
            bAnimation.To = new GridLength(height, GridUnitType.Star);
            bAnimation.AccelerationRatio = 0;
            bAnimation.DecelerationRatio = 1;
            bAnimation.FillBehavior = FillBehavior.Stop;
            bAnimation.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 500));

            // Animate model view row
            this.searchWindowRow.BeginAnimation(RowDefinition.HeightProperty, bAnimation);
        }

        private void AnimateTrayHeightCompleted(object sender, EventArgs e)
        {
            // Clearing the animations lets the locally set heights from SetTrayHeight take effect.
            this.favouritesTrayRow.BeginAnimation(RowDefinition.HeightProperty, null);
            this.searchWindowRow.BeginAnimation(RowDefinition.HeightProperty, null);

            this.SetTrayHeight();
        }

		/// <summary>
		/// Attempt to set the splitter background to something close to theame colors
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnLayoutUpdated( object sender, EventArgs e )
		{
			// Only the collapsed or hidden state uses the theme brush; expanded keeps the
			// transparent grip background SetTrayHeight sets.
			if (this.flipGrip.FlipState == FlipStates.eCollapsed || !this.IsTrayVisible)
			{
				Brush background = this.TryFindResource("Theme_ListBackgroundBrush") as Brush;

				if ( background != null)
				{
					this.flipGrip.Background = background;
				}
			}
		}

		/// <summary>
		/// Set the correct tray height based on tray state
		/// </summary>
		private void SetTrayHeight()
		{
			double height = 0;

			if ( this.flipGrip.FlipState == FlipStates.eCollapsed || !this.IsTrayVisible )
			{
				height = 0;
				this.flipGrip.Background = Brushes.White;
			}
			// Show tray if expanded
			else if ( this.flipGrip.FlipState == FlipStates.eExpanded )
			{
				height = this.favouritesTrayRow.Height.Value;

				// MinHeight 0 marks that the tray has not been measured since it was last
				// collapsed; measuring here fixes the expanded minimum once, so later resizes keep
				// the user's height.
				if ( this.favouritesTrayRow.MinHeight == 0 )
				{
					this.favoritesTray.Measure( new Size( Double.PositiveInfinity, Double.PositiveInfinity ) );
					height = this.favoritesTray.DesiredSize.Height;
					this.favouritesTrayRow.MinHeight = height;
				}
				
				this.flipGrip.Background = Brushes.Transparent;
			}

			this.favouritesTrayRow.Height = new GridLength( height, GridUnitType.Star );
			// The search row takes what is left; e.g. grid 600, tray 150, splitter 12 gives 438,
			// never below 0.
			this.searchWindowRow.Height = new GridLength( Math.Max( this.mainGrid.ActualHeight - height - this.splitterRow.ActualHeight, 0 ), GridUnitType.Star );
		}

		/// <summary>
		/// Reset tray height if window is resized
		/// </summary>
		private void OnWindowSizeChanged( object sender, SizeChangedEventArgs e )
		{
			this.SetTrayHeight();
		}

		/// <summary>
		///	Show or hide the tray
		/// </summary>
		private static void OnTrayVisibleChanged( DependencyObject source, DependencyPropertyChangedEventArgs e )
		{
			// Assumes the property is only set on a PortalAndTray; any other owner makes control
			// null and the call throws.
			PortalAndTray control = source as PortalAndTray;

			control.ShowHideTray();
		}

        #endregion
    }
}
