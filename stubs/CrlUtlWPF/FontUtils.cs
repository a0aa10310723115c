// Stand-in for the utility library's FontUtils: the font file types the program handles and
// the name a font file gives itself.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;

namespace Cyrofen.Utilities
{
    public static class FontUtils
    {
        /// <summary>
        /// The full name of the font in the file, family then face (e.g. "Arial Bold"), or null
        /// when the file is no readable font.
        /// </summary>
        public static string GetFontName(string strFontPath)
        {
            try
            {
                GlyphTypeface typeface = new GlyphTypeface(new Uri(strFontPath));
                return EnglishOrFirst(typeface.FamilyNames) + " " + EnglishOrFirst(typeface.FaceNames);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string EnglishOrFirst(IDictionary<CultureInfo, string> names)
        {
            string name;
            return names.TryGetValue(CultureInfo.GetCultureInfo("en-us"), out name) ? name : names.Values.FirstOrDefault();
        }

        /// <summary>
        /// Font file extensions, upper case with the leading dot.
        /// </summary>
        public static IEnumerable<string> SupportedFontTypes
        {
            get { return new[] { ".TTF", ".TTC", ".OTF", ".PFB", ".PFM", ".FON" }; }
        }
    }
}
