/*
 * Builds three static lists of upper-case, dot-prefixed file extensions (vector, bitmap and font)
 * once, from the static constructor, and exposes them through static properties. Font extensions
 * come from FontUtils.SupportedFontTypes. When a filters.ini file is found under a Config folder
 * beside the Draw or Designer install, each of its sections is sorted into the vector or bitmap
 * list by testing its FilterCapability1 bits. Otherwise a fixed set of extensions is used. The
 * properties hand out the stored lists themselves, so every caller shares and can change the same
 * instances.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Cyrofen.Utilities;
using System.Globalization;

namespace Connect
{
    /// <summary>
    /// Class for getting file extensions supported by Draw (Filters.ini)
    /// </summary>
    public class FiltersINI
    {
        /// <summary>
        /// Filled only by LoadExtensionStrings; a given extension lands in at most one of the three
        /// lists when read from filters.ini, because each later list skips entries already in an
        /// earlier one.
        /// </summary>
        private static List<string> strVectorFormats, strBitmapFormats, strFontFormats;

        /// <summary>
        /// Constructor for class
        /// </summary>
        public FiltersINI()
        {
        }

        static FiltersINI()
        {
            // The lists must exist before LoadExtensionStrings runs, since it adds through the
            // properties without null checks.
            strVectorFormats = new List<string>();
            strBitmapFormats = new List<string>();
            strFontFormats = new List<string>();

            LoadExtensionStrings();			// Call this static method to load the strings.
        }

        /// <summary>
        /// Returns a list of vector file extensions
        /// </summary>
        public static List<string> VectorFormats
        {
            get
            {
                // Returns the stored list, not a copy, so additions by a caller affect every other
                // caller.
                return strVectorFormats;
            }
        }

        /// <summary>
        /// Returns a list of bitmap file extensions
        /// </summary>
        public static List<string> BitmapFormats
        {
            get
            {
                return strBitmapFormats;
            }
        }

        /// <summary>
        /// Returns a list of font file extensions
        /// </summary>
        public static List<string> FontFormats
        {
            get
            {
                return strFontFormats;
            }
        }

        // Returns the path for the filters.ini file.
        private static string FiltersINIPath
        {
            get
            {
                // An empty string is the "not available" result here and below;
                // LoadExtensionStrings compares against it to choose the fixed extension set.
                if (FileUtils.DrawAppPath == "" && FileUtils.DesignerAppPath == "")
                {
                    return "";
                }
                else
                {
                    string strPathToFind;

                    // Draw takes precedence over Designer. Two GetDirectoryName calls climb two
                    // levels, for example A\B\C\app.exe becomes A\B, giving
                    // A\B\Config\filters.ini.
                    if (FileUtils.DrawAppPath != "")	// Check for CorelDRAW path
                        strPathToFind = Path.GetDirectoryName(Path.GetDirectoryName(FileUtils.DrawAppPath));
                    else                                // Otherwise get Designer path
                        strPathToFind = Path.GetDirectoryName(Path.GetDirectoryName(FileUtils.DesignerAppPath));

                    string strPathToFile = strPathToFind + "\\Config\\filters.ini";

                    if (File.Exists(strPathToFile))
                    {
                        return strPathToFile;
                    }
                    else
                        return "";
                }
            }
        }

        // Returns extensions not wanted to be shown
        private static List<string> GetExcludedFormats()
        {
            // Matched with List.Contains, which is case-sensitive, so entries must stay upper case
            // with a leading dot to match the upper-cased extensions built in
            // LoadExtensionStrings.
            List<string> strformatsNotToShow = new List<string>
                {
                    ".PEPS",
                    ".PICC",
                    ".HTM",
                    ".HTML",
                    ".PGIFM",
                    ".GIFM",
                    ".VOC",
                    ".SND",
                    ".AIFF",
                    ".SVX",
                    ".AU",
                    ".FLC",
                    ".HGW",
                    ".TXT",
                    ".DOC",
                    ".DOC6",
                    ".RTF",
                    ".DOC8",
                    ".WP6_7_8",
                    ".WP51",
                    ".WP5",
                    ".WP42",
                    ".WS7",
                    ".WS2000",
                    ".XSL",
                    ".WK",
                    ".WB",
                    ".VTXT2",
                    ".VANSI",
                    ".VTXT",
                    ".VGEN",
                    ".VPRNTAB",
                    ".VTWRTF",
                    ".VTWSGML",
                    ".VPUB",
                    ".VCHP",
                    ".VPUBBK",
                    ".VPUBMU",
                    ".CCD",
                    ".CCH",
                    ".CMV",
                    ".XPM",
                    ".XCF",
                    ".WAV",
                    ".ILF",
                    ".ILDOC",
                    ".PUB",
                    ".EXE",
                    ".DLL"
                };

            return strformatsNotToShow;
        }

        /// <summary>
        /// Loads the vector, bitmap, and font file extension strings
        /// </summary>
        static void LoadExtensionStrings()
        {
            // Skips loading only when all three lists already hold entries.
            if (VectorFormats.Count > 0 && BitmapFormats.Count > 0 && FontFormats.Count > 0)
                return;

            #region Init Fonts
            // Fonts are loaded first so the vector and bitmap checks below can keep font
            // extensions out of their lists.
            foreach (string sFileType in Cyrofen.Utilities.FontUtils.SupportedFontTypes)
            {
                FontFormats.Add(sFileType);
            }
            #endregion

            // The path property is evaluated again when the reader opens, and each evaluation
            // re-checks that the file exists.
            if (FiltersINIPath == "") // Return hardcopied extensions if filter.ini file not found
            {
                #region init vectors
                VectorFormats.Add(".CDR");
                VectorFormats.Add(".CMX");
                VectorFormats.Add(".AI");
                VectorFormats.Add(".PDF");
                // .DES is only offered when a Designer path is known.
                if (FileUtils.DesignerAppPath != "")
                    VectorFormats.Add(".DES");
                #endregion

                #region init Bitmaps
                BitmapFormats.Add(".JPG");
                BitmapFormats.Add(".BMP");
                BitmapFormats.Add(".GIF");
                BitmapFormats.Add(".PNG");
                #endregion

            }
            else
            {
                List<string> formatsNotToShow = GetExcludedFormats();

                using (TextReader reader = new StreamReader(FiltersINIPath))
                {
                    // A section counts as vector when either vector bit is set. It counts as
                    // bitmap when a bitmap bit or the vector export bit is set. For example, a
                    // value of 0x00008000 matches both masks: its extensions go into the vector
                    // list first, and the bitmap pass then skips them as already present.
                    long filterCapabilityBitVectorExport = 0x00008000, filterCapabilityBitVectorImport = 0x00200000;
                    long filterCapabilityBitVectors = filterCapabilityBitVectorExport | filterCapabilityBitVectorImport;
                    long filterCapabilityBitBitmapExport = 0x00004000, filterCapabilityBitBitmapImport = 0x00020000;
                    long filterCapabilityBits = filterCapabilityBitBitmapExport | filterCapabilityBitVectorExport |
                                                filterCapabilityBitBitmapImport;

                    string strLine = "", strExtensions = "", strFilterCapabilityBit = "";
                    bool foundConnectSection = false;

                    // foundConnectSection is true from a bracketed header until the first complete
                    // Extensions and FilterCapability1 pair in that section has been processed.
                    while ((strLine = reader.ReadLine()) != null)
                    {
                        strLine = strLine.Trim();

                        // After a header line, the next Extensions and FilterCapability1 lines are
                        // collected. A section missing either one drops its lone value at the next
                        // header.
                        if (foundConnectSection)
                        {
                            if (strLine.StartsWith("[") && strLine.EndsWith("]"))
                            {
                                strExtensions = "";
                                strFilterCapabilityBit = "";
                            }

                            if (strLine.StartsWith("Extensions"))
                            {
                                // Skips the eleven characters of "Extensions=", so
                                // "Extensions=*.cdr;*.cmx" yields "*.cdr;*.cmx". This assumes no
                                // spaces around the equals sign.
                                strExtensions = strLine.Substring(11);
                            }

                            if (strLine.StartsWith("FilterCapability1"))
                            {
                                // Skips the eighteen characters of "FilterCapability1=", leaving
                                // the value text such as "0x00008000".
                                strFilterCapabilityBit = strLine.Substring(18);
                            }

                            if (strExtensions.Length > 0 && strFilterCapabilityBit.Length > 0)
                            {
                                // Drops the first two characters (the "0x" prefix) and parses the
                                // rest as hex. Text that is not valid hex throws here, which
                                // surfaces as a type-initialization failure of this class.
                                long intFilterCapabilityBit = Int64.Parse(strFilterCapabilityBit.Substring(2), NumberStyles.AllowHexSpecifier);

                                if ((intFilterCapabilityBit & filterCapabilityBitVectors) != 0)
                                {
                                    foreach (string strStr in strExtensions.Split(';'))
                                    {
                                        // Trimming asterisks turns "*.cdr" into ".cdr", then
                                        // ".CDR". A bare "*" becomes empty and is skipped by the
                                        // length check.
                                        string upperExt = strStr.Trim('*').ToUpper();

                                        if (upperExt.Length > 0 && !strVectorFormats.Contains(upperExt) &&
                                            !strFontFormats.Contains(upperExt) && !formatsNotToShow.Contains(upperExt))
                                        {
                                            strVectorFormats.Add(upperExt);
                                        }
                                    }
                                }

                                if ((intFilterCapabilityBit & filterCapabilityBits) != 0)
                                {
                                    foreach (string strStr in strExtensions.Split(';'))
                                    {
                                        string upperExt = strStr.Trim('*').ToUpper();

                                        // Also excludes anything already in the vector list, so a
                                        // section matching both masks contributes only vector
                                        // entries.
                                        if (upperExt.Length > 0 && !strBitmapFormats.Contains(upperExt) &&
                                            !strVectorFormats.Contains(upperExt) && !strFontFormats.Contains(upperExt) &&
                                            !formatsNotToShow.Contains(upperExt))
                                        {
                                            strBitmapFormats.Add(upperExt);
                                        }
                                    }
                                }

                                // Resetting here means any later Extensions or FilterCapability1
                                // lines in the same section are ignored until the next header
                                // turns collection back on.
                                strExtensions = "";
                                strFilterCapabilityBit = "";
                                foundConnectSection = false;
                            }
                        }
                        else
                        {
                            // Any line other than a bracketed header, including lines before the
                            // first section, is ignored while no section is open.
                            foundConnectSection = (strLine.StartsWith("[") && strLine.EndsWith("]"));
                        }
                    }

                    reader.Close();

                }
            }
        }
    }
}
