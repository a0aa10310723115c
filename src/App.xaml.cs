using System.Windows;

namespace Connect
{
    /// <summary>
    /// The standalone program's start.
    /// </summary>
    public partial class App : Application
    {
    }
}
