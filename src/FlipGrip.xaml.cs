namespace Connect
{
	using System;
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>	Draw the widget for [browse] [search] the information box. </summary>

	public partial class FlipGrip : UserControl
	{
		/// <summary>	The state property. Determines if the widget is expanded or collapsed. </summary>

		public static readonly DependencyProperty FlipStateProperty =
			DependencyProperty.Register("FlipState", typeof(FlipStates), typeof(FlipGrip),
			new PropertyMetadata(FlipStates.eExpanded, 
			                              OnFlipStateChanged));

		/// <summary>	Properties for vertical layout. </summary>

		public static readonly DependencyProperty VerticalProperty = 
			     DependencyProperty.Register("Vertical", typeof(bool), typeof(FlipGrip), new PropertyMetadata(true));

		/// <summary>	Occurs when [flip state changed]. </summary>

		public event EventHandler<EventArgs> FlipStateChanged;

		/// <summary>	Constructor. </summary>

		public FlipGrip()
		{
			InitializeComponent();
			// Bindings set on this control from outside, with no explicit source, also resolve
			// against the control instead of the inherited data context.
			DataContext = this;
		}

		/// <summary>	Gets or sets the state of the flip. </summary>
		///
		/// <value>	The state of the flip. </value>

		public FlipStates FlipState
		{
			get => (FlipStates)GetValue(FlipStateProperty);
			set => SetValue(FlipStateProperty, value);
		}

		/// <summary>	Gets or sets a value indicating whether this object is vertical. </summary>
		///
		/// <value>	True if vertical, false if not. </value>

		public bool Vertical
		{
			get => (bool)GetValue(VerticalProperty);
			set => SetValue(VerticalProperty, value);
		}

		/// <summary>	Flips the browse/search screen into and out of focus. </summary>

		public void Flip()
		{
			// Any value other than eExpanded counts as collapsed, so the next flip always expands.
			if (FlipState == FlipStates.eExpanded)
				FlipState = FlipStates.eCollapsed;
			else
				FlipState = FlipStates.eExpanded;
		}

		/// <summary>	Handles the click event, flipping for when the user clicks in or out of visibility. </summary>
		///
		/// <param name="sender">	Source of the event. </param>
		/// <param name="e">	 	Event information. </param>

		void OnClick(object sender, RoutedEventArgs e)
		{
			// The state callback runs synchronously inside the setter. FlipStateChanged listeners
			// have therefore already reacted before focus moves.
			Flip();

			var request = new 
			 System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next);
			// FocusedElement can be null or a non-UIElement. In either case the cast gives null
			// and focus stays where it is.
			var elementWithFocus = System.Windows.Input.Keyboard.FocusedElement as UIElement;

			if (elementWithFocus != null)
			{
				elementWithFocus.MoveFocus(request);
			}
		}

		/// <summary>	Executes the 'flip state changed' action. </summary>
		///
		/// <param name="obj">	The object. </param>
		/// <param name="args">	Event information. </param>

		static void OnFlipStateChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			// WPF calls this only when the effective value actually changes. Setting the same
			// state raises nothing, and the default eExpanded raises nothing at construction.
			var me = (FlipGrip)obj;

			if (me.FlipStateChanged != null)
			{
				// The args carry no state, so handlers must read FlipState from the sender.
				me.FlipStateChanged(obj, new EventArgs());
			}
		}
	}
}
