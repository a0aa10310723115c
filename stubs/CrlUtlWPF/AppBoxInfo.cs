// Stand-in for the utility library's AppBoxInfo: what the program knows about its own
// installation (name, language). Values come from the running process and its culture.
using System.Globalization;

namespace Cyrofen.Utilities
{
    public class AppBoxInfo
    {
        private static readonly AppBoxInfo s_instance = new AppBoxInfo();

        public static AppBoxInfo GetInstance()
        {
            return s_instance;
        }

        /// <summary>
        /// The language folder's name, e.g. "EN", from the user interface culture.
        /// </summary>
        public string AppLangDir
        {
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToUpperInvariant(); }
        }
    }
}
