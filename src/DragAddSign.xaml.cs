namespace Connect
{
    /// <summary>
    /// Represents the icon that is displayed in the drag visual.
    /// </summary>
    public partial class DragAddSign
    {
        //********************************************************************
        public DragAddSign()
        {
            // Builds the LayoutRoot grid with the icon declared in the XAML.
            this.InitializeComponent();
        }
    }
}
