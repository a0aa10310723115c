using System.Windows.Controls;

namespace Connect
{
    /// <summary>
    /// The page the standalone program shows before its first navigation.
    /// </summary>
    public partial class StartupLandingPage : UserControl
    {
        public StartupLandingPage()
        {
            InitializeComponent();
        }
    }
}
