// Stand-in for the utility library's InternetMonitor: whether a network connection is up.
using System.Net.NetworkInformation;

namespace Cyrofen.Utilities
{
    public class InternetMonitor
    {
        private static readonly InternetMonitor s_instance = new InternetMonitor();

        public static InternetMonitor GetInstance()
        {
            return s_instance;
        }

        public bool IsInternetConnected
        {
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }
    }
}
