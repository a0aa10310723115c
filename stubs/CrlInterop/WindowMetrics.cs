// Stand-in for the interop library's WindowMetrics: the dialog frame's colour and dimension
// dictionaries, its colour schemes and the Win32 system metrics at 96 DPI.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace CrlInterop
{
    /// <summary>
    /// Win32 system metric indexes (GetSystemMetrics).
    /// </summary>
    public enum DimensionTypes
    {
        SM_CYFIXEDFRAME = 8,
        SM_CXSIZEFRAME = 32,
        SM_CYSIZEFRAME = 33,
        SM_CXEDGE = 45,
        SM_CYEDGE = 46,
        SM_CXSMSIZE = 52
    }

    public static class WindowMetrics
    {
        private static readonly ResourceDictionary s_colors = new ResourceDictionary();
        private static ResourceDictionary s_dimensions;
        private static string s_scheme = "System";
        private static string s_borderColor;

        [DllImport("user32.dll")]
        private static extern int GetSystemMetrics(int index);

        [DllImport("user32.dll")]
        private static extern int GetSystemMetricsForDpi(int index, uint dpi);

        /// <summary>
        /// Brushes of the dialog frame: WindowBackgroundBrush, WindowTextBrush, WindowCaptionBrush,
        /// WindowBorderBrush. The same dictionary is updated when the scheme changes.
        /// </summary>
        public static ResourceDictionary ColorDictionary()
        {
            if (s_colors.Count == 0)
                UpdateColorDictionary(true);
            return s_colors;
        }

        /// <summary>
        /// Sizes of the dialog frame: WindowCaptionHeight, WindowCaptionButtonWidth (double) and
        /// WindowFrameThickness (Thickness).
        /// </summary>
        public static ResourceDictionary DimensionDictionary()
        {
            if (s_dimensions == null)
            {
                int frame = GetNonDPIAwarePixelDimension(DimensionTypes.SM_CXSIZEFRAME);
                s_dimensions = new ResourceDictionary();
                s_dimensions["WindowCaptionHeight"] = (double)(16 + GetNonDPIAwarePixelDimension(DimensionTypes.SM_CYEDGE) * 2);
                s_dimensions["WindowCaptionButtonWidth"] = (double)GetNonDPIAwarePixelDimension(DimensionTypes.SM_CXSMSIZE);
                s_dimensions["WindowFrameThickness"] = new Thickness(frame);
            }
            return s_dimensions;
        }

        /// <summary>
        /// The system metric as it is at 96 DPI.
        /// </summary>
        public static int GetNonDPIAwarePixelDimension(DimensionTypes type)
        {
            try
            {
                return GetSystemMetricsForDpi((int)type, 96);
            }
            catch (EntryPointNotFoundException)
            {
                return GetSystemMetrics((int)type);
            }
        }

        public static List<string> ColorSchemes()
        {
            return new List<string> { "System", "Light", "Dark" };
        }

        public static void SwitchToColorScheme(string scheme)
        {
            s_scheme = ColorSchemes().Contains(scheme) ? scheme : "System";
            s_borderColor = null;
            UpdateColorDictionary(true);
        }

        /// <summary>
        /// Sets the frame's border to a named colour (a property of Colors); null gives the scheme's own.
        /// </summary>
        public static void SetWindowBorderColor(string colorName)
        {
            s_borderColor = colorName;
            UpdateColorDictionary(true);
        }

        /// <summary>
        /// Fills the colour dictionary again from the scheme (the system's colours for "System"),
        /// e.g. after the system theme changed.
        /// </summary>
        public static void UpdateColorDictionary(bool bForce)
        {
            if (!bForce && s_colors.Count > 0)
                return;

            Color background, text, caption, border;
            switch (s_scheme)
            {
                case "Light":
                    background = Colors.White; text = Colors.Black; caption = Color.FromRgb(0xE8, 0xE8, 0xE8); border = Colors.Gray;
                    break;
                case "Dark":
                    background = Color.FromRgb(0x2D, 0x2D, 0x30); text = Colors.White; caption = Color.FromRgb(0x1E, 0x1E, 0x1E); border = Colors.Black;
                    break;
                default:
                    background = SystemColors.ControlColor; text = SystemColors.ControlTextColor; caption = SystemColors.ActiveCaptionColor; border = SystemColors.ActiveBorderColor;
                    break;
            }

            if (s_borderColor != null)
            {
                PropertyInfo named = typeof(Colors).GetProperty(s_borderColor, BindingFlags.Public | BindingFlags.Static);
                if (named != null)
                    border = (Color)named.GetValue(null, null);
            }

            s_colors["WindowBackgroundBrush"] = new SolidColorBrush(background);
            s_colors["WindowTextBrush"] = new SolidColorBrush(text);
            s_colors["WindowCaptionBrush"] = new SolidColorBrush(caption);
            s_colors["WindowBorderBrush"] = new SolidColorBrush(border);
        }
    }
}
