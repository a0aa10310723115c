using System;
using System.Windows;

namespace Connect
{
    /// <summary>
    /// A view offering Restore Purchases: the owner window for the service's dialogs and the
    /// element that raises RestoredPurchases.
    /// </summary>
    public interface IRestorePurchasesView
    {
        IntPtr OwningWindowHandle { get; }

        UIElement controlSender { get; }
    }
}
