// Stand-in for the utility library's FileUtils: file helpers and the paths of the installed
// graphics applications (named by environment variables; empty when not installed).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;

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
        /// True when the text is an absolute http, https or ftp address.
        /// </summary>
        public static bool IsWebAddress(string strAddress)
        {
            Uri uri;
            return Uri.TryCreate(strAddress, UriKind.Absolute, out uri) &&
                (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeFtp);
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
        /// Starts the application with the files: the additional parameters first, then for each
        /// file its path, quoted, followed by its other entries as -key "value".
        /// </summary>
        public static void LaunchApp(string strAppPath, List<Dictionary<string, string>> listItemInfo, string strAdditionalParams)
        {
            StringBuilder args = new StringBuilder(strAdditionalParams ?? "");
            foreach (Dictionary<string, string> itemInfo in listItemInfo)
            {
                args.Append(" \"").Append(itemInfo["fileName"]).Append("\"");
                foreach (KeyValuePair<string, string> entry in itemInfo)
                {
                    if (entry.Key != "fileName")
                        args.Append(" -").Append(entry.Key).Append(" \"").Append(entry.Value).Append("\"");
                }
            }
            Process.Start(new ProcessStartInfo(strAppPath, args.ToString().Trim()) { UseShellExecute = false });
        }

        /// <summary>
        /// Opens the file with the program the system has for it.
        /// </summary>
        public static void Open(string strPath)
        {
            Process.Start(new ProcessStartInfo(strPath) { UseShellExecute = true });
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
