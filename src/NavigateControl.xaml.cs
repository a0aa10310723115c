using System.Windows.Controls;

namespace Connect
{
    /// <summary>
    /// The address bar's back button: it issues BrowseBack, which the NavigationPage above it
    /// handles.
    /// </summary>
    public partial class NavigateControl : UserControl
    {
        public NavigateControl()
        {
            InitializeComponent();
        }
    }
}
