namespace Connect
{
    public static class SignInHelper
    {
        /// <summary>
        /// The online asset commands (vote, favourite, hide, flag) act for a signed-in user only.
        /// </summary>
        public static bool CheckAccessToAssetCommands()
        {
            ISubscription subscription = BaseServices.Subscription;
            return subscription != null && subscription.IsSignedIn;
        }
    }
}
