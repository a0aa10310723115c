// Stand-in for the utility library's AppBoxInfo: what the program knows about its own
// installation (name, language, folders, registry keys). Values come from the running process,
// its culture and the user's folders; the help address from the CONNECT_HELP_URL environment variable.
using System;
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
        /// The language folder, "Languages\<AppLangDir>" beside the program; "" while it does not exist.
        /// </summary>
        public string AppCurrentLangFolder
        {
            get
            {
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages", AppLangDir);
                return Directory.Exists(folder) ? folder : "";
            }
        }

        /// <summary>
        /// The licence data file's name.
        /// </summary>
        public string AppDTAFileName
        {
            get { return AppName + ".dta"; }
        }

        /// <summary>
        /// Format of the online help address ({0} the application name, {1} the language folder's name).
        /// </summary>
        public string AppHelpURL
        {
            get { return Environment.GetEnvironmentVariable("CONNECT_HELP_URL") ?? ""; }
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
        /// The user's own content folder, which holds the per-kind download folders.
        /// </summary>
        public string AppUserContentDir
        {
            get { return AppUserProductDir; }
        }

        /// <summary>
        /// The content installed with the program: "Content" beside it.
        /// </summary>
        public string AppInstalledContentDir
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content"); }
        }

        private string m_appName;

        /// <summary>
        /// The running program's name: the one set by SetAppName, else the entry assembly's.
        /// </summary>
        public string AppName
        {
            get
            {
                if (m_appName != null)
                    return m_appName;
                Assembly entry = Assembly.GetEntryAssembly();
                return entry != null ? entry.GetName().Name : "";
            }
        }

        public void SetAppName(string appName)
        {
            m_appName = appName;
        }

        /// <summary>
        /// The program's registry key under HKEY_CURRENT_USER.
        /// </summary>
        public string AppRegKey
        {
            get { return @"Software\" + AppName; }
        }

        public string AppUISuiteTitle
        {
            get { return AppName; }
        }

        /// <summary>
        /// The user's folder for the product, the same for every process of it.
        /// </summary>
        public string AppUserProductDir
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppName); }
        }

        /// <summary>
        /// The user's content folders, in the user's folder for the product; the caller creates them.
        /// </summary>
        public string GetFillsDir()
        {
            return UserContentFolder("Fills");
        }

        public string GetFontsDir()
        {
            return UserContentFolder("Fonts");
        }

        public string GetImageListsDir()
        {
            return UserContentFolder("Image Lists");
        }

        public string GetPhotoFramesDir()
        {
            return UserContentFolder("Photo Frames");
        }

        public string GetTemplatesDir()
        {
            return UserContentFolder("Templates");
        }

        /// <summary>
        /// The XML file that maps downloaded content's addresses to its local paths.
        /// </summary>
        public string MapFile
        {
            get { return UserContentFolder("ContentMap.xml"); }
        }

        private string UserContentFolder(string name)
        {
            return Path.Combine(AppUserProductDir, name);
        }

        /// <summary>
        /// No policy forbids internet use here.
        /// </summary>
        public bool CanUseInternet
        {
            get { return true; }
        }
    }
}
