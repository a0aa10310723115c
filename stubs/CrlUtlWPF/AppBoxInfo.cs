// Stand-in for the utility library's AppBoxInfo: what the program knows about its own
// installation (name, language, folders, registry keys). Values come from the running process,
// its culture and the user's folders.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;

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
        /// The folder of the current language beside the program, e.g. "...\EN".
        /// </summary>
        public string AppCurrentLangFolder
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppLangDir); }
        }

        /// <summary>
        /// The licence data file's name.
        /// </summary>
        public string AppDTAFileName
        {
            get { return ProductName + ".dta"; }
        }

        /// <summary>
        /// The licensing system's registry key (under the program's key).
        /// </summary>
        public string AppIPMRegKey
        {
            get { return AppRegKey + @"\IPM"; }
        }

        /// <summary>
        /// The language folder's name, e.g. "EN", from the user interface culture.
        /// </summary>
        public string AppLangDir
        {
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToUpperInvariant(); }
        }

        /// <summary>
        /// The program's registry key under HKEY_CURRENT_USER.
        /// </summary>
        public string AppRegKey
        {
            get { return @"Software\" + ProductName; }
        }

        public string AppUISuiteTitle
        {
            get { return ProductName; }
        }

        /// <summary>
        /// The user's folder for the product, the same for every process of it.
        /// </summary>
        public string AppUserProductDir
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ProductName); }
        }

        /// <summary>
        /// False only where internet use is banned; no ban is set here.
        /// </summary>
        public bool CanUseInternet
        {
            get { return true; }
        }

        private static string ProductName
        {
            get
            {
                Assembly entry = Assembly.GetEntryAssembly();
                return entry != null ? entry.GetName().Name : Process.GetCurrentProcess().ProcessName;
            }
        }
    }
}
