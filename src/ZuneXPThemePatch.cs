using System;
using System.Reflection;
using System.Security;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Threading;

/// A patch to make WPF think Zune's Media Guide is still using XP.
namespace Connect
{
    /// <summary>
    /// Makes WPF choose its classic window styling while the Zune visual style is active, by
    /// overwriting the cached theme name and color in WPF's internal UxThemeWrapper.
    /// </summary>
    class ZuneXPThemePatch
    {
        private const int MAX_PATH = 260;

        /// \brief Retrieves the file name and color scheme name of the current visual style.
        [DllImport("uxtheme.dll", CharSet = CharSet.Auto, SetLastError = false)]
        [SuppressUnmanagedCodeSecurity]
        [SecurityCritical]
        static extern int GetCurrentThemeName(
            StringBuilder pszThemeFileName,
            int dwMaxNameChars,
            StringBuilder pszColorBuff,
            int dwMaxColorChars,
            StringBuilder pszSizeBuff,
            int cchMaxSizeChars
        );

        /// Fix Zune Media Guide to have Window chroming.
        internal static void FixTheme()
        {
            StringBuilder filename = new StringBuilder(MAX_PATH);
            StringBuilder color = new StringBuilder(MAX_PATH);

            // A return of zero means success; on failure nothing is changed. The size buffer is
            // not requested, so null with length zero is passed.
            if (GetCurrentThemeName(filename, filename.Capacity, color, color.Capacity, null, 0) == 0)
            {
                String themePath = filename.ToString();
                // Matched case-insensitively on the file name only, so the style's install folder
                // does not matter.
                if (themePath.ToLower().EndsWith(@"\zune.msstyles"))
                {
                    Assembly PresentationFrameworkAssembly = Assembly.GetAssembly( typeof(Window) );
                    if( PresentationFrameworkAssembly != null )
                    {
                        Type uxThemeWrapperType = PresentationFrameworkAssembly.GetType("MS.Win32.UxThemeWrapper");
                        if( uxThemeWrapperType != null )
                        {
                            // These are private fields looked up by name. If either is missing,
                            // the theme is left unchanged.
                            FieldInfo themeColorField = uxThemeWrapperType.GetField("_themeColor", BindingFlags.NonPublic | BindingFlags.Static);
                            FieldInfo themeNameField  = uxThemeWrapperType.GetField("_themeName" , BindingFlags.NonPublic | BindingFlags.Static);

                            // Writes the theme name and color that the XP Luna theme uses. Only
                            // windows whose styles are resolved after this call are affected.
                            if( themeColorField != null && themeNameField != null )
                            {
                                themeColorField.SetValue(null, "metallic");
                                themeNameField .SetValue(null, "luna");
                            }
                        }
                    }
                }
            }
        }
    }
}
