using System.Windows;

namespace Connect
{
    /// <summary>
    /// The modal window that shows a single store asset; a purchase made inside it is tracked
    /// under that asset's name.
    /// </summary>
    public class SelectedItemModal : Window
    {
    }
}
