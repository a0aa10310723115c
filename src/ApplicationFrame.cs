using System.Windows.Controls;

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

        public void Dispose()
        {
            m_navigationPage.Dispose();
            Content = null;
        }
    }
}
