using System.Windows.Threading;

namespace Connect
{
    /// <summary>
    /// Provides dispatcher objects used throughout the program
    /// </summary>
    public class Dispatchers
    {
        #region Public interface

        /// <summary>
        /// Set the dispatcher for the UI thread
        /// </summary>
        /// <param name="dispatcher"></param>
        public static void SetUIThreadDispatcher(Dispatcher dispatcher)
        {
            // Must be called from the UI thread at startup. Until then UIThread is null, so Show
            // and DownloadFiles treat every caller as off the UI thread.
            s_UIThreadDispatcher = dispatcher;
        }

        public static Dispatcher UIThread
        {
            get { return s_UIThreadDispatcher; }
        }
        #endregion

        #region Implementation

        private static Dispatcher s_UIThreadDispatcher = null;

        #endregion
    }
}
