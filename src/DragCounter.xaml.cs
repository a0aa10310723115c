namespace Connect
{
    /// <summary>
    /// The icon that is displayed in the drag visual when 
    /// more than one item is being dragged.
    /// </summary>
    public partial class DragCounter
    {
        //********************************************************************
        public DragCounter()
        {
            // Builds the grid and CounterTextBox, so the counter text can be set once this
            // returns.
            this.InitializeComponent();
        }
    }
}
