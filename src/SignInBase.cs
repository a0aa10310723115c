using System.Windows.Controls;

namespace Connect
{
    /// <summary>
    /// Base of the sign-in controls (SignInButton, SignInControl); sign-in itself goes through
    /// BaseServices.Subscription.
    /// </summary>
    public class SignInBase : UserControl
    {
        /// <summary>
        /// Releases the dictionaries the control merged.
        /// </summary>
        protected void OnDispose()
        {
            Resources.MergedDictionaries.Clear();
        }
    }
}
