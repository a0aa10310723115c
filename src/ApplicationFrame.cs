using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using CrlInterop;

namespace Connect
{
    /// <summary>
    /// The standalone program's main window content: the navigation page and the browser view
    /// below it.
    /// </summary>
    public class ApplicationFrame : UserControl, System.IDisposable
    {
        private readonly NavigationPage m_navigationPage;

        public ApplicationFrame()
        {
            m_navigationPage = new NavigationPage();
            Content = m_navigationPage;
        }

        public NavigationPage NavigationPage
        {
            get { return m_navigationPage; }
        }

        /// <summary>
        /// Scales the frame to its monitor when the process is per-monitor DPI aware: the
        /// monitor's DPI over the DPI WPF renders at (144 / 96 = 1.5 on a 150% monitor).
        /// </summary>
        public void UpdateScaling()
        {
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            if (source == null)
                return;

            PerMonitorDPIHelper dpiHelper = new PerMonitorDPIHelper();
            dpiHelper.Init();
            if (!dpiHelper.IsPerMonitorDPIAware())
                return;

            double wpfDPI = 96 * source.CompositionTarget.TransformToDevice.M11;
            double scaleFactor = dpiHelper.GetDpiForWindow(source.Handle) / wpfDPI;
            LayoutTransform = (scaleFactor == 1) ? Transform.Identity : new ScaleTransform(scaleFactor, scaleFactor);
        }

        public void Dispose()
        {
            m_navigationPage.Dispose();
            Content = null;
        }
    }
}
