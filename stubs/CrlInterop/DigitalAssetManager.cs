// Stand-in for the interop library's online content service wrapper. Init takes the session the
// licensing system hands over: the service root (the local content folder) and the signed-in user.
namespace CrlInterop
{
    public partial class DigitalAssetManager
    {
        private static string s_ServiceRoot;
        private static string s_UserId;
        private static string s_AccessToken;

        /// <summary>
        /// (Re)starts the service for the given root and signed-in user (null when nobody is signed in).
        /// </summary>
        public static void Init(string serviceRoot, string userId, string accessToken)
        {
            s_ServiceRoot = serviceRoot;
            s_UserId = userId;
            s_AccessToken = accessToken;
        }
    }
}
