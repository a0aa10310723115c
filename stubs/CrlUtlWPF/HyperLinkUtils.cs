// Stand-in for the utility library's HyperLinkUtils: shows text holding HTML links in a TextBlock.
using System;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;

namespace Cyrofen.Utilities
{
    public static class HyperLinkUtils
    {
        private static readonly Regex s_link = new Regex("<a\\s+href\\s*=\\s*\"([^\"]*)\"\\s*>(.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// Fills the TextBlock with the text, each &lt;a href="..."&gt;...&lt;/a&gt; becoming a
        /// Hyperlink whose navigation goes to the handler.
        /// </summary>
        public static void FixupHtmlLinksForTextBlock(TextBlock textBlock, string text, RequestNavigateEventHandler handler)
        {
            textBlock.Inlines.Clear();
            int start = 0;
            foreach (Match match in s_link.Matches(text))
            {
                textBlock.Inlines.Add(new Run(text.Substring(start, match.Index - start)));
                Hyperlink link = new Hyperlink(new Run(match.Groups[2].Value));
                link.NavigateUri = new Uri(match.Groups[1].Value, UriKind.RelativeOrAbsolute);
                link.RequestNavigate += handler;
                textBlock.Inlines.Add(link);
                start = match.Index + match.Length;
            }
            textBlock.Inlines.Add(new Run(text.Substring(start)));
        }
    }
}
