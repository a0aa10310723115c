// Stand-in for the licensing library's PCU core interface (the licence checks). The licensing
// stand-in never creates one: MessagingSystem refuses before a core exists.
using System;

namespace IXNOZO
{
    /// <summary>
    /// How the application was started.
    /// </summary>
    public enum ePCUAppLaunchMode
    {
        ePCUStandAlone
    }

    /// <summary>
    /// The licence core: product title, sub-licenses, status, feature queries and its dialogs.
    /// </summary>
    public interface IPCUCore
    {
        void SetProductTitle(string title);

        void CreateSubLicense(string subLicenseId, string modulePath, string unlockDll, string langDir, string dataDll, string regKey, string dtaFile, string mainDtaFile);

        void SetLangCode(string langCode);

        void SetAppLaunchMode(ePCUAppLaunchMode mode);

        ePCULicenseType GetSerialType();

        ePCUStatus GetStatus();

        ePCUStatus GetStatus(string subLicenseId);

        ePCU_FUNCTIONS_RETURN VerifyAuthentication(bool silent, bool mandatory, string subLicenseId, IntPtr hParent);

        ePCU_FUNCTIONS_RETURN InvokePCU_UI(ePCU_AppRunTimeEvent runTimeEvent, string subLicenseId, IntPtr hParent);

        void ReplacePredefinedTokens(ref string text);

        void FeatureInvoked(string feature);

        ePCU_FUNCTIONS_RETURN FindFeatureStatus(out ePCU_FEATURE_STATUS status, string licenseId, string feature);

        ePCU_FUNCTIONS_RETURN GetFeatureStatus(out ePCU_FEATURE_STATUS status, string subLicenseId, string feature);
    }
}
