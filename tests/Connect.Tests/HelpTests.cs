/*
 * Tests how Help builds help addresses. It uses the online page from the CONNECT_HELP_URL format
 * when that page can be reached, a locally installed Index.html with a query otherwise, and an
 * offline page under the language folder when no help is installed. Dispose clears the variable
 * and deletes both the temp folder and the Languages folder created under the application base
 * directory.
 */
using System;
using System.IO;
using Connect;
using Cyrofen.Utilities;
using Xunit;

namespace Connect.Tests
{
    public class HelpTests : IDisposable
    {
        private readonly string m_temp = Path.Combine(Path.GetTempPath(), "connect-help-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The path is Languages/&lt;AppLangDir&gt; under the domain's base directory. Dispose
        /// deletes its parent, Languages.
        /// </summary>
        private readonly string m_langFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages", AppBoxInfo.GetInstance().AppLangDir);

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("CONNECT_HELP_URL", null);
            if (Directory.Exists(m_temp))
                Directory.Delete(m_temp, true);
            if (Directory.Exists(Path.GetDirectoryName(m_langFolder)))
                Directory.Delete(Path.GetDirectoryName(m_langFolder), true);
        }

        [Fact]
        public void OnlinePageIsUsedWhenItCanBeReached()
        {
            Directory.CreateDirectory(m_temp);
            File.WriteAllText(Path.Combine(m_temp, "help.html"), "help");
            string format = new Uri(Path.Combine(m_temp, "help.html")).AbsoluteUri + "?app={0}&lang={1}";
            Environment.SetEnvironmentVariable("CONNECT_HELP_URL", format);

            // The expected address is the formatted page with context Cyrofen_CONNECT and the
            // topic appended. It is returned exactly when InternetMonitor reports a connection.
            string online = string.Format(format, AppBoxInfo.GetInstance().AppName, AppBoxInfo.GetInstance().AppLangDir) +
                "&context=Cyrofen_CONNECT&topic=IDDH_TRAYSYNC";
            Assert.Equal(InternetMonitor.GetInstance().IsInternetConnected, Help.GetHelpTopicPath("IDDH_TRAYSYNC") == online);
        }

        [Fact]
        public void LocalPageTakesTheQueryWhenTheOnlinePageIsUnreachable()
        {
            string index = Path.Combine(m_langFolder, "Help", AppBoxInfo.GetInstance().AppName, "Index.html");
            Directory.CreateDirectory(Path.GetDirectoryName(index));
            File.WriteAllText(index, "help");

            // With a context, the query lists context and then topic; without one, it lists only
            // the topic. Backslashes in the path become forward slashes.
            Assert.Equal("file://" + index.Replace("\\", "/") + "?context=ctx&topic=T1", Help.GetHelpPath("T1", "ctx"));
            Assert.Equal("file://" + index.Replace("\\", "/") + "?topic=T1", Help.GetHelpPath("T1"));
        }

        [Fact]
        public void OfflinePageWhenNoHelpIsInstalled()
        {
            Directory.CreateDirectory(m_langFolder);

            // With only the language folder present, the result is Help/index.html in lower case,
            // and its path separators are left as they are.
            Assert.Equal("file://" + Path.Combine(m_langFolder, "Help", "index.html"), Help.GetHelpTopicPath("T1"));
        }
    }
}
