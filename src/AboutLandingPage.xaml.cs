using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Cyrofen.Utilities;

namespace Connect {
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public partial class AboutLandingPage : UserControl {
        private static string ModifedVersionNumber {
		get {
			string version = Assembly.GetExecutingAssembly().GetName().Version.ToString().Split('.')[3];
                return "2.0.0." + version;
            }
        }

        /// <summary>
        /// The default is computed once, when the type's static fields are initialized, and the CLR
        /// wrapper below offers only a getter.
        /// </summary>
        public static readonly DependencyProperty VersionNumberProperty =
            DependencyProperty.Register("VersionNumber", typeof(string),
                                        typeof(AboutLandingPage),
                                        new PropertyMetadata(ModifedVersionNumber));

        public AboutLandingPage() {
            InitializeComponent();
        }
        
        private void LegalClicked(object sender, RoutedEventArgs e) {
            if (AppBoxInfo.GetInstance().AppCurrentLangFolder == "") return; //Language not yet configured at this point
            // Both handlers build the path the same way: the current language folder, the platform
            // separator, then the file name. The result is handed to the launcher.
            string legalFile = AppBoxInfo.GetInstance().AppCurrentLangFolder + Path.DirectorySeparatorChar + "Copyright.rtf";
            AppLauncher.GetInstance().Open(legalFile);
        }

        private void LicenseClicked(object sender, RoutedEventArgs e) {
            if (AppBoxInfo.GetInstance().AppCurrentLangFolder == "") return; //Language not yet configured at this point
            string licenseFile = AppBoxInfo.GetInstance().AppCurrentLangFolder + Path.DirectorySeparatorChar + "License.rtf";
            AppLauncher.GetInstance().Open(licenseFile);
        }

        public string VersionNumber
        {
            get { return (string) GetValue(VersionNumberProperty); }
        }
    }
}
