// Stand-in for the utility library's preference manager, which keeps the program's settings under
// a registry key; Init names that key.
namespace Cyrofen.Utilities
{
    public static class AppPrefManager
    {
        private static string s_RegistryPath;

        public static void Init(string registryPath)
        {
            s_RegistryPath = registryPath;
        }
    }
}
