using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows;
using System.Windows.Media.Animation;

namespace Connect
{
    // Pass token used for download
    // Stores info used to access files to download
    public class DownloadToken
    {
        // where to download to
        public string m_path;

        // tell downloader which url type to use for download
        public enum dtype { Metadata = 1, Notes = 2, Template = 3 };

        /// <summary>
        /// The enum starts at 1, so a default-initialized value of 0 matches none of the named
        /// download types.
        /// </summary>
        public dtype m_downloadType;
        public bool m_bShowProgress;
        public bool m_bDownloadOnly;

        /// <summary>
        /// The constructor stores every argument as given and checks none of them, so a null or
        /// empty path passes straight through.
        /// </summary>
        public DownloadToken(string path, dtype type, bool bShowProgress, bool bDownloadOnly)
        {
            m_path = path;
            m_downloadType = type;
            m_bShowProgress = bShowProgress;
            m_bDownloadOnly = bDownloadOnly;
        }
    }

    // Pass token used for file download (non-metadata download)
    public class DownloadFileToken
    {
        // where to download to
        public string m_path;

        /// <summary>
        /// Holds only a target path. The type tells the downloader this is a plain file download
        /// rather than a metadata one.
        /// </summary>
        public DownloadFileToken(string path)
        {
            m_path = path;
        }
    }
}
