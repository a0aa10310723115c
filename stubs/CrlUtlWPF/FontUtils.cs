// Stand-in for the utility library's FontUtils: the font file types the program handles.
using System.Collections.Generic;

namespace Cyrofen.Utilities
{
    public static class FontUtils
    {
        /// <summary>
        /// Font file extensions, upper case with the leading dot.
        /// </summary>
        public static IEnumerable<string> SupportedFontTypes
        {
            get { return new[] { ".TTF", ".TTC", ".OTF", ".PFB", ".PFM", ".FON" }; }
        }
    }
}
