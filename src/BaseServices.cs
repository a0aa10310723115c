using Providers;

namespace Connect
{
    /// <summary>
    /// The services that the licensing component hands to the rest of the program once it is
    /// initialised (IPMAppComponent assigns both).
    /// </summary>
    public static class BaseServices
    {
        /// <summary>
        /// Gets or sets the feature manager that answers feature and premium queries.
        /// </summary>
        public static IFeatureManager FeatureManager { get; set; }

        /// <summary>
        /// Gets or sets the subscription that signs in and out and reports its state.
        /// </summary>
        public static ISubscription Subscription { get; set; }
    }
}
