// Stand-in for the utility library's FileUtils: file helpers and the paths of the installed
// graphics applications (named by environment variables; empty when not installed).
using System;
using System.Net;

namespace Cyrofen.Utilities
{
    public static class FileUtils
    {
        /// <summary>
        /// Path of the Draw executable, from CONNECT_DRAW_APP; "" when it is not installed.
        /// </summary>
        public static string DrawAppPath
        {
            get { return Environment.GetEnvironmentVariable("CONNECT_DRAW_APP") ?? ""; }
        }

        /// <summary>
        /// Path of the Designer executable, from CONNECT_DESIGNER_APP; "" when it is not installed.
        /// </summary>
        public static string DesignerAppPath
        {
            get { return Environment.GetEnvironmentVariable("CONNECT_DESIGNER_APP") ?? ""; }
        }

        /// <summary>
        /// Path of the Paint executable, from CONNECT_PAINT_APP; "" when it is not installed.
        /// </summary>
        public static string PaintAppPath
        {
            get { return Environment.GetEnvironmentVariable("CONNECT_PAINT_APP") ?? ""; }
        }

        /// <summary>
        /// Path of the AfterShot executable, from CONNECT_AFTERSHOT_APP; "" when it is not installed.
        /// </summary>
        public static string AfterShotAppPath
        {
            get { return Environment.GetEnvironmentVariable("CONNECT_AFTERSHOT_APP") ?? ""; }
        }

        /// <summary>
        /// True when the URL answers within the timeout (milliseconds).
        /// </summary>
        public static bool IsOnlineFileAvailable(string strUrl, int timeout)
        {
            try
            {
                WebRequest request = WebRequest.Create(strUrl);
                request.Timeout = timeout;
                if (request is HttpWebRequest)
                    request.Method = "HEAD";
                using (WebResponse response = request.GetResponse())
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
