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
            // Builds the empty LayoutRoot grid declared in the XAML; the icon content is supplied
            // there.
            this.InitializeComponent();
        }
    }
}
