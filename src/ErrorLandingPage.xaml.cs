/*
 * Code-behind for the error page; it only loads the content defined in markup.
 */
using System.Windows.Controls;

namespace Connect
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public partial class ErrorLandingPage : UserControl {
        public ErrorLandingPage() {
            InitializeComponent();
        }
    }
}
