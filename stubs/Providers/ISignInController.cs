// Stand-in for the providers library's sign-in contract: what a provider asks of the program's
// sign-in component (the program implements it; the providers call it).
using System;
using System.Windows.Navigation;

namespace Providers
{
    /// <summary>
    /// Receives each navigation of an in-place sign-in page.
    /// </summary>
    public delegate void SignInEvent(NavigationEventArgs e);

    public interface ISignInController
    {
        string SubLicenseId { get; set; }

        Uri SignInUri { get; set; }

        bool IsSigningIn { get; set; }

        SignInEvent Navigated { get; set; }

        bool IsSignedIn { get; }

        bool SignIn(IntPtr hWndParent);

        bool Signout(IntPtr hWndParent);

        void ShowLearnMore(IntPtr hParent);

        void ShowReminderScreen(IntPtr hParent);
    }
}
