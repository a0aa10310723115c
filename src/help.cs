namespace Connect
{
	using System;
	using System.IO;
	using Cyrofen.Utilities;

	public class Help
	{
        private static Help s_Help = new Help();

        ~Help()
        {
        }

        /// <summary>
        /// A null value adds nothing; the first variable starts with '?' and the rest with '&amp;'.
        /// </summary>
        private static string GetUrlVarStr(string strName, string strValue, bool first = false)
        {
            if (strValue == null)
                return "";

            string strVariable = (first ? "?" : "&") + strName + "=" + strValue;
            return strVariable;
        }

        private static string GetOnlineHelpPath(string strTopic = null, string strContext = null)
        {
            // AppHelpURL is a format string taking the app name and language directory. Neither
            // variable here is marked first, so the format must already contain a query.
            string strHelpPathCombined = String.Format(AppBoxInfo.GetInstance().AppHelpURL, AppBoxInfo.GetInstance().AppName, AppBoxInfo.GetInstance().AppLangDir) + GetUrlVarStr("context", strContext) + GetUrlVarStr("topic", strTopic);

            return strHelpPathCombined;
        }

        private static string GetLocalHelpFile()
        {
            // Generate the path to the local help
            string strLocalPath = Path.Combine(AppBoxInfo.GetInstance().AppCurrentLangFolder,
                "Help", AppBoxInfo.GetInstance().AppName, "Index.html");

            return strLocalPath;
        }

        private static string GetLocalHelpURL(string strLocalPath, string strTopic = null, string strContext = null)
		{
            // Convert back slashes to slashes
            strLocalPath = strLocalPath.Replace("\\", "/");

			// Prepare the URL query. The order of running these variables is different between local and online
			string strHelpPath = "file://" + strLocalPath + GetUrlVarStr("context", strContext, strContext != null) + GetUrlVarStr("topic", strTopic, strContext == null);

			return strHelpPath;
		}

        private static string GetOfflineHelpURL()
        {
			// If it is offlineall use the index files
			string strHelpPath = "file://" + System.IO.Path.Combine(AppBoxInfo.GetInstance().AppCurrentLangFolder, "Help", "index.html");

			return strHelpPath;
		}

        public static string GetHelpPath(string strTopic = null, string strContext = null)
        {
			// Get the help path
			string strHelpPath = GetOnlineHelpPath(strTopic, strContext);

            // If the user can't use the internet, use the local file
            bool bUseLocal = AppBoxInfo.GetInstance().CanUseInternet == false;
            bUseLocal = bUseLocal || InternetMonitor.GetInstance().IsInternetConnected == false;

            // see if we can actually access the online file too
            bool bCanReachOnlineFile = bUseLocal == false && FileUtils.IsOnlineFileAvailable(strHelpPath, 5000);

			if(bUseLocal || bCanReachOnlineFile == false)
			{
                string localFPath = GetLocalHelpFile();
				// Use the local help file
				strHelpPath = GetLocalHelpURL(localFPath, strTopic, strContext);

                // Check for the local file.  If it is not available, show the offline message
				if(!File.Exists(localFPath))
				{
					// Get the help URL (No context, file:// instead of online)
					strHelpPath = GetOfflineHelpURL();
				}
			}

			// Return the path
			return strHelpPath;
		}

        /// <summary>
        /// Returns a help path to a topic
        /// </summary>
        public static string GetHelpTopicPath(string strTopic, string strContext = null)
        {
            // A null context defaults to "Cyrofen_CONNECT".
            return GetHelpPath(strTopic, strContext != null ? strContext : "Cyrofen_CONNECT");
        }
    }
}
