using System.Windows;

namespace Connect
{
    /// <summary>
    /// Bubbles from the restore-purchases view once the service has restored the user's purchases.
    /// </summary>
    public class RestoredPurchasesEventArgs : RoutedEventArgs
    {
        public static readonly RoutedEvent RestoredPurchasesEvent = EventManager.RegisterRoutedEvent(
            "RestoredPurchases", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RestoredPurchasesEventArgs));

        public RestoredPurchasesEventArgs(object source)
            : base(RestoredPurchasesEvent, source)
        {
        }
    }
}
