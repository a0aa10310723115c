/*
 * Carries a URL on the application's BrowseWebEvent routed event, logging a separator and a title
 * line each time an instance is built.
 */
using System;
using System.Windows.Forms;
using Cyrofen.Utilities;


namespace Connect
{
    public class BrowseWebEventArgs : System.Windows.RoutedEventArgs
    {
        public BrowseWebEventArgs(object src, Uri url)
        {
            Logger.Log("==================================");
            Logger.Log("Browse Web Event");
            RoutedEvent = AppEvents.BrowseWebEvent;
            Source = src;
            URL = url;
        }

        public System.Uri URL { get; set; }
    }
}
