// Stand-in for the utility library's FileUtils: file helpers and the paths of the installed
// graphics applications (named by environment variables; empty when not installed).
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;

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

        /// <summary>
        /// Replaces each shortcut (.lnk) to a file in the folder by a copy of that file.
        /// Shortcuts are read through the Windows shell; elsewhere nothing is replaced.
        /// </summary>
        public static void ReplaceShortcutsWithActualFiles(string strFolder, bool bRecursive)
        {
            Type shellType = Type.GetTypeFromProgID("WScript.Shell");
            if (shellType == null || string.IsNullOrEmpty(strFolder) || !Directory.Exists(strFolder))
                return;

            object shell = Activator.CreateInstance(shellType);
            foreach (string strLink in Directory.GetFiles(strFolder, "*.lnk", bRecursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
            {
                object link = shellType.InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shell, new object[] { strLink });
                string strTarget = (string)link.GetType().InvokeMember("TargetPath", BindingFlags.GetProperty, null, link, null);
                if (!File.Exists(strTarget))
                    continue;

                string strCopy = Path.Combine(Path.GetDirectoryName(strLink), Path.GetFileName(strTarget));
                if (!File.Exists(strCopy))
                    File.Copy(strTarget, strCopy);
                File.Delete(strLink);
            }
        }

        /// <summary>
        /// Opens a help page (file or web address) in the user's browser.
        /// </summary>
        public static void ShowHelp(string strHelpPath)
        {
            Process.Start(new ProcessStartInfo(strHelpPath) { UseShellExecute = true });
        }
    }
}
