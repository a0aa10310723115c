// Stand-in for the interop library's MultiLanguageString: one text in several languages.
using System;
using System.Collections.Generic;

namespace CrlInterop
{
    public class MultiLanguageString
    {
        private readonly Dictionary<string, string> m_strings;
        private readonly string m_defaultLang;

        public MultiLanguageString(IDictionary<string, string> strings, string defaultLang)
        {
            m_strings = new Dictionary<string, string>(strings, StringComparer.OrdinalIgnoreCase);
            m_defaultLang = defaultLang;
        }

        /// <summary>The text in the language (e.g. "fr"), or null when there is none.</summary>
        public string GetLangString(string lang)
        {
            string text;
            return m_strings.TryGetValue(lang, out text) ? text : null;
        }

        public string GetDefaultLangString()
        {
            return GetLangString(m_defaultLang);
        }
    }
}
