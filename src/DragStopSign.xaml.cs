namespace Connect
{
    /// <summary>
    /// Represents the icon that is displayed in the drag visual when
    /// the drag is over a non-target.
    /// </summary>
    public partial class DragStopSign
    {
        //********************************************************************
        public DragStopSign()
        {
            // Builds the empty LayoutRoot grid from the XAML for the stop icon.
            this.InitializeComponent();
        }
    }
}
