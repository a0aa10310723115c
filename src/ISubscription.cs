/*
 * Declares a sign-in controller that also raises property and sign-in change notifications on
 * request.
 */
using System.ComponentModel;
using Providers;

namespace Connect
{
    public interface ISubscription : ISignInController, INotifyPropertyChanged
    {
        void NotifyPropertyChanged(string info);
        void NotifySignInChanged();
        void UpdateIpmState();
    }
}
