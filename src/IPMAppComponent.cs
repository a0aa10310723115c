using System;
using System.Reflection;
using System.IO;
using Cyrofen.Utilities;
using CrlInterop;
using IXNOZO;
using System.Windows.Interop;
using System.Windows;
using Providers;
using System.ComponentModel;
using MSXML2;

namespace Connect
{
    /// <summary>
    /// Singleton class to allow component initialize and access the IPM system
    /// </summary>
    public class IPMAppComponent : IFeatureManager, ISubscription, ISignInController, INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Single shared instance, created lazily by GetInstance; the private constructor prevents
        /// any other creation.
        /// </summary>
        private static IPMAppComponent ipmAppComponent = null;
        /// <summary>
        /// The URL to learn more about memberships/sign-in
        /// </summary>
        public const String LearnMoreUrl = "membership_description?serialtype=<PST>&pculicenseid=<License>&pcusourceid=<SourceID>&lang=<LangCode>&serial=<PSN>&hfpid=<PCID>&profileid=<profileid>&subscriptionid=<subscriptionid>&machineid=<MachineID>&version=2&regtrackingid=<ibrtrackingid>&productversion=<majorversion>&NumDays=<NumDays>&<SVRCKS>";

        /// <summary>
        /// Size of the learn-more browser window. It is passed as Height then Width (545, 974), and
        /// DisplayUpgradePrompt repeats those numbers as literals, so keep both in step.
        /// </summary>
        public static readonly Size LearnMoreSize = new Size(974, 545);

        private IPCUCore m_PCUCore = null;
        private MessagingSystem m_MessagingSystem = null;
        private MessageCallback m_MessageCallbackHandler = null;
        #endregion

        #region Properties
        public static IPMAppComponent GetInstance()
        {
            if (ipmAppComponent == null)
            {
                ipmAppComponent = new IPMAppComponent();
            }
            return ipmAppComponent;
        }

        #region ISignInController Implementation
        public string SubLicenseId { get; set; }
        public Uri SignInUri { get; set; }
        public bool IsSigningIn { get; set; }
        public SignInEvent Navigated { get; set; }
        #endregion
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor is private in order to make this class singleton
        /// </summary>
        private IPMAppComponent()
        {
            // Disallow creation
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Called to initialize IPM
        /// </summary>
        /// <returns>true if initialization succeeds, false otherwise</returns>
        public bool InitializeIPM()
        {
            // Order matters. The PCU core must exist before the sub-license, callback, language
            // and launch mode are set, and authentication must succeed before the launch UI and
            // licence checks. BaseServices is pointed at this instance only once
            // MeetLicenseRequirements passes, so every failure path returns false without
            // registering it.
            Logger.Log("InitializeIPM - Start");

            // Assigned before Init, but m_PCUCore stays null on failure, so ValidIPMSystem keeps
            // returning false.
            m_MessagingSystem = new MessagingSystem();
           
            // Initialize the IPM system
            if (!m_MessagingSystem.Init(""))
            {
                return false;
            }

            // Current Module path goes above the \\Redist dir to root. Used to determine special paths FCS.
            String modPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // Dynamicly calculate the path to Languages folder:
            // Get application current lang dir at run-time based on windows installed language
            String langDirAbsolutePath = Path.Combine(AppBoxInfo.GetInstance().AppCurrentLangFolder, "Programs");

            Logger.LogStartTime("InitializeIPM - CreatePCU - Start");
            // Create PCU DLL which controls the IPM UI
            m_PCUCore = m_MessagingSystem.CreatePCU(
                modPath,
                "DRPCUNLR.dll",
                langDirAbsolutePath,
                "PCUDataIntl.dll",
                AppBoxInfo.GetInstance().AppIPMRegKey,
                AppBoxInfo.GetInstance().AppDTAFileName,
                AppBoxInfo.GetInstance().AppDTAFileName
                );

            Logger.LogEndTime("InitializeIPM - CreatePCU - End");

            // Starts as an error so that skipping the PCU block counts as failure.
            ePCU_FUNCTIONS_RETURN ipmStatus = ePCU_FUNCTIONS_RETURN.ePCU_ErrorUnknown;
            // A zero handle is passed as the dialog owner throughout start-up.
            IntPtr intptrForDialogBoxHWnd = IntPtr.Zero;
            
            if (m_PCUCore != null)
            {
                m_PCUCore.SetProductTitle(AppBoxInfo.GetInstance().AppUISuiteTitle);
                // The premium sub-license is created only when RMPCUNLR.dll sits beside this
                // assembly. Otherwise SubLicenseId is not set here; while it is null, sub-license
                // feature queries return false and an expired subscription fails
                // MeetLicenseRequirements.
                string rmUnlockPath = Path.Combine(modPath, "RMPCUNLR.dll");
                if (File.Exists(rmUnlockPath))
                {
                    // Uses its own registry key (main key plus "PremiumFeatures") and data file
                    // name (main name plus "S"), kept apart from the main licence.
                    SubLicenseId = "SubLicenseId";
                    m_PCUCore.CreateSubLicense(
                        SubLicenseId,
                        modPath,
                        "RMPCUNLR.dll",
                        langDirAbsolutePath,
                        "PCUDataIntl.dll",
                        Path.Combine(AppBoxInfo.GetInstance().AppIPMRegKey, "PremiumFeatures"),
                        AppBoxInfo.GetInstance().AppDTAFileName + "S",
                        AppBoxInfo.GetInstance().AppDTAFileName);
                }
                // Introduce message callback handler
                m_MessageCallbackHandler = new MessageCallback();
                //Set callback to messaging system
                m_MessagingSystem.SetCallback(m_MessageCallbackHandler);
                //Set the language right away after creation of the PCU core.
                m_PCUCore.SetLangCode(AppBoxInfo.GetInstance().AppLangDir);
                
                m_PCUCore.SetAppLaunchMode(ePCUAppLaunchMode.ePCUStandAlone);

                Logger.LogStartTime("InitializeIPM - VerifyAuthentication - Start");

                ipmStatus = m_MessagingSystem.VerifyAuthentication(
                                                                false,
                                                                true,
                                                                intptrForDialogBoxHWnd);
                Logger.LogEndTime("InitializeIPM - VerifyAuthentication - End");

                if (ePCU_FUNCTIONS_RETURN.ePCU_SUCCESS == ipmStatus)
                {
                    // To invoke IPM UI, call this function. In this event, i.e. ePCULaunch, if the serial results
                    // in TryBeforeYouBuy i.e. Try App Status, the UI would come-up a dialog asking to continue with the
                    // Try mode or enter a new serial. In all other cases, i.e. a serial already exists, 
                    // e.g. Full Buy, SUBSCRIPTION serial.
                    ipmStatus = m_MessagingSystem.InvokePCU_UI(ePCU_AppRunTimeEvent.ePCULaunch, intptrForDialogBoxHWnd);
                    // Accepts a status whose numeric value is zero. For a subscription serial it
                    // also accepts the user cancelling the launch UI, so cancelling does not block
                    // subscription users.
                    if ((int)ipmStatus == 0  || 
                         (m_PCUCore.GetSerialType() == ePCULicenseType.ePCUSubscription && ipmStatus ==  ePCU_FUNCTIONS_RETURN.ePCU_ErrorUserCanceled ))
                    {


                        // All checks and balances met, status from IPM is valid, so we can check for more things like expiration
                        if (MeetLicenseRequirements(intptrForDialogBoxHWnd))
                        {
                            // Must be set before the next call, which queries features through
                            // BaseServices.FeatureManager.
                            BaseServices.FeatureManager = this;
                            BaseServices.Subscription = this;
                            
                            // Store prompt needed info.
                            AppPrefs.GetInstance().ContentOnlineAvail = BaseServices.FeatureManager.IsFeatureAvailable("01feb8a9-faf3-4a0f-a6fb-ea08d14dbaba", true);

                            // If online content is available then initialize the DigitalAssetManager
                            // (When ContentOnlineAvailable becomes available then need to init the DAM)
                            if (AppPrefs.GetInstance().ContentOnlineAvail && AppBoxInfo.GetInstance().CanUseInternet ) // If internet banned do not sign in.
                            {
                                // Reached only when online content is available and internet use
                                // is allowed. NotifySignInChanged later calls
                                // DigitalAssetManager.Init without this check.
                                m_MessagingSystem.GetDAMInterface();
                                CrlInterop.DigitalAssetManager.Init(MessagingSystem.ML5.F8(), MessagingSystem.ML2.F64(), MessagingSystem.ML2.F59());
                                // Registers itself with the online content provider.
                                new DigitalAssetManager(this);
                            }
                            Logger.Log("InitializeIPM - End");

                            // For example, an AppRegKey of "Software\App" yields
                            // "HKEY_CURRENT_USER\Software\App".
                            string regKey = String.Format("HKEY_CURRENT_USER\\{0}", AppBoxInfo.GetInstance().AppRegKey);
                            AppPrefManager.Init(regKey);

                            AppPrefs.GetInstance().TrackFeature("Launch");

                            return true;
                        }
                    }
                }
            }
            // Reached on every failure after the messaging system initialised.
            Logger.Log("InitializeIPM - FAILED");
            return false;
        }

        /// <summary>
        /// Main-licence status decides the outcome. Error, undefined and invalid data fail. Expired
        /// passes only for a subscription serial that has a sub-license, and then requires sign-in.
        /// Sign-in UI is shown before the result is computed.
        /// </summary>
        private Boolean MeetLicenseRequirements(IntPtr hParent)
        {
            ePCUStatus status = m_PCUCore.GetStatus();
            bool bExpired = false;
            switch (status)
            {
                case ePCUStatus.ePCUError:
                case ePCUStatus.ePCU_NonDefined:
                case ePCUStatus.ePCU_InvalidData:     // These are all bad cases
                    return false;

                case ePCUStatus.ePCU_Expired:       // Expired is fine in case of subscription where we should launch allow sign in
                    if (m_PCUCore.GetSerialType() != ePCULicenseType.ePCUSubscription ||
                        SubLicenseId == null)           // If not a subscription (or if no Premium content pack) then fail
                    {
                        return false;
                    }
                    bExpired = true;
                    break;

                case ePCUStatus.ePCU_NotActivated:      // Activation Needed, but not needed yet
                case ePCUStatus.ePCU_NotExpired:
                case ePCUStatus.ePCU_Activated:
                // Any status not listed is treated as acceptable.
                default:
                    break;
            }

            // At this point a subscription might be selected that is expired, determine if signin needs to be displayed

            Boolean bIsSignedIn = m_MessagingSystem.IsSubscriptionSignedIn();


            // Sign-in state and sub-license status are captured before the UI, so changes made in
            // the dialog can be detected afterwards.
            ePCUStatus startStatus = m_PCUCore.GetStatus(SubLicenseId);

            if (bExpired)
            {
                // For an expired licence, the UI appears only if the user is not signed in or the
                // sub-license itself has expired.
                if (!bIsSignedIn || startStatus == ePCUStatus.ePCU_Expired)
                {
                    // Show signin and make sure the mandatory flag is true
                    m_MessagingSystem.InvokeSubscription_UI(ePCU_AppRunTimeEvent.ePCUOnAccess, hParent);
                }
            }
            else
            {
                // Show signin dialog
                m_MessagingSystem.InvokeSubscription_UI(ePCU_AppRunTimeEvent.ePCULaunch, hParent);
            }

            Boolean bNewSignedInState = m_MessagingSystem.IsSubscriptionSignedIn();
            ePCUStatus endstatus = m_PCUCore.GetStatus(SubLicenseId);

            // check sign-in state or premium status has changed and broadcast a global event
            if (startStatus != endstatus || bIsSignedIn != bNewSignedInState)
            {
                // Every entitlement broadcast in this file passes false here.
                bool bDeleteScenesGUIDs = false;
                // Notify the local subscription cache to update.
                GlobalEventBroadcaster.GetInstance().NotifyListeners("GlobalEvents::EntitlementStateChange", bDeleteScenesGUIDs); 
            }
            
            // Re-queried after the UI. For example, an expired main licence with the user signed
            // in and the sub-license NotExpired returns true; any other sub-license status returns
            // false.
            return !bExpired || (m_MessagingSystem.IsSubscriptionSignedIn() && m_PCUCore.GetStatus(SubLicenseId) == ePCUStatus.ePCU_NotExpired); // Since it did not result to failure above must be not expired
        }


        /// <summary>
        /// Updates the sign in state (checks if sign in needed)
        /// </summary>
        public void UpdateIpmState()
        {
            if (!ValidIPMSystem()) return;

            // Requires ApplicationFrame to be hosted in a window; HwndSource.FromVisual returns
            // null otherwise.
            HwndSource hwndSource = (HwndSource)HwndSource.FromVisual(AppPrefs.GetInstance().ApplicationFrame);
            m_PCUCore.VerifyAuthentication(false, true, SubLicenseId , hwndSource.Handle);
        }
        #region IFeatureManager Implementation

        /// <summary>
        /// Determines if premium membership (entitlement) is available
        /// </summary>
        public Boolean IsPremiumMembershipAvailable
        {
            get
            {
                // Defaults to true when IPM is not initialised, so the premium toggle commands are
                // not reported unsupported before initialisation.
                Boolean enabled = true;

                if (ValidIPMSystem())
                {
                    switch (m_PCUCore.GetSerialType())
                    {
                        case ePCULicenseType.eEducation:
                        case ePCULicenseType.eNotForResale:
                        case ePCULicenseType.eBundleOEM:
                        // Trial serials count as no membership here, unlike in
                        // IsPremiumContentAvailable.
                        case ePCULicenseType.eTryBeforeYouBuy:
                        case ePCULicenseType.eTryAndDie:
                        case ePCULicenseType.eTrialExtension:
                            // Teaser features are not displayed if we have these licenses
                            enabled = false;
                            break;
                        case ePCULicenseType.eCorporate:
                            // Goes through BaseServices.FeatureManager, which InitializeIPM sets
                            // to this instance only after the licence checks pass. Queries the
                            // sub-license, so a null SubLicenseId gives false.
                            enabled = BaseServices.FeatureManager.IsFeatureAvailable("104aed61-bace-1299-4c81-07e66e29cdd3", true);
                            break;
                        default:
                            enabled = BaseServices.FeatureManager.IsFeatureAvailable("05572638-cbb7-46e0-8b48-88a57f80cfcd", true);
                            break;
                    }
                }
                return enabled;
            }
        }

        /// <summary>
        /// Determines if premium content is available
        /// </summary>
        public Boolean IsPremiumContentAvailable
        {
            get
            {
                Boolean enabled = true;

                if (ValidIPMSystem())
                {
                    switch (m_PCUCore.GetSerialType())
                    {
                        case ePCULicenseType.eEducation:
                        case ePCULicenseType.eNotForResale:
                        case ePCULicenseType.eBundleOEM:
                            // Teaser features are not displayed if we have these licenses
                            enabled = false;
                            break;
                        // The only difference from IsPremiumMembershipAvailable: trials get
                        // content but not membership.
                        case ePCULicenseType.eTryBeforeYouBuy:
                        case ePCULicenseType.eTryAndDie:
                        case ePCULicenseType.eTrialExtension:
                            // Trial mode may access downloaded content
                            enabled = true;
                            break;
                        case ePCULicenseType.eCorporate:
                            enabled = BaseServices.FeatureManager.IsFeatureAvailable("104aed61-bace-1299-4c81-07e66e29cdd3", true);
                            break;
                        default:
                            enabled = BaseServices.FeatureManager.IsFeatureAvailable("05572638-cbb7-46e0-8b48-88a57f80cfcd", true);
                            break;
                    }
                }
                return enabled;
            }
        }
        #endregion

        #region ISubscription Implementation
        /// <summary>
        /// Sign In in to the subscription
        /// </summary>
        /// <returns>true if IPM can attempt to sign in, false otherwise</returns>
        public Boolean SignIn(IntPtr hWndParent)
        {
            if (!ValidIPMSystem()) return false;

            // Captured before the dialog; notification happens only if the state changed.
            Boolean bOrigSignInState = BaseServices.Subscription.IsSignedIn;

            // Trial serials get the licence UI; all others get the subscription UI.
            switch (m_PCUCore.GetSerialType())
            {
                case ePCULicenseType.eTryBeforeYouBuy:
                case ePCULicenseType.eTryAndDie:
                case ePCULicenseType.eTrialExtension:
                    m_MessagingSystem.InvokePCU_UI(ePCU_AppRunTimeEvent.ePCUOnAccess, hWndParent);
                    break;
                default:
                    m_MessagingSystem.InvokeSubscription_UI(ePCU_AppRunTimeEvent.ePCUOnAccess, hWndParent);
                    break;
            }

            if (bOrigSignInState != BaseServices.Subscription.IsSignedIn)
            {
                NotifySignInChanged();
            }

            // True whenever IPM is initialised, whether or not the user actually signed in.
            return true;
        }

        /// <summary>
        /// Reinitialises the DigitalAssetManager with fresh values from MessagingSystem, raises
        /// PropertyChanged for IsSignedIn and broadcasts the entitlement event. ShowLearnMore,
        /// ShowReminderScreen and DisplayUpgradePrompt call it even when nothing changed.
        /// </summary>
        public void NotifySignInChanged()
        {
            CrlInterop.DigitalAssetManager.Init(MessagingSystem.ML5.F8(), MessagingSystem.ML2.F64(), MessagingSystem.ML2.F59());
            NotifyPropertyChanged("IsSignedIn");
                
            bool bDeleteSceneGUID = false;
            GlobalEventBroadcaster.GetInstance().NotifyListeners("GlobalEvents::EntitlementStateChange", bDeleteSceneGUID);
        }


        /// <summary>
        /// Sign Out from subscription
        /// </summary>
        /// <returns>true if IPM can attempt to sign out, false otherwise</returns>
        public Boolean Signout(IntPtr hWndParent)
        {
            if (!ValidIPMSystem()) return false;

            // Current sign in state.
            Boolean bOrigSignInState = BaseServices.Subscription.IsSignedIn;

            // If the license status or sign-in state has changed, a product restart may
            // be necessary to get accurate online and premium features avaibility
            m_MessagingSystem.Subscription_Signout(null, hWndParent);

            // Shutdown does not return early from this method, so the sign-in comparison below
            // still runs.
            if (ePCULicenseType.ePCUSubscription == m_PCUCore.GetSerialType() &&
                ePCUStatus.ePCU_Expired == m_PCUCore.GetStatus()
                )
            {
                // When expired and not signed-in shut down application
                System.Windows.Application.Current.Shutdown();
            }


            if(bOrigSignInState != BaseServices.Subscription.IsSignedIn)
            {
                NotifySignInChanged();
            }
            return true;
        }

        /// <summary>
        /// Determines if the user is signed into subscription
        /// </summary>
        /// <returns>true if signed in to subscription, false otherwise</returns>
        public Boolean IsSignedIn
        {
            get
            {
                if (!ValidIPMSystem()) return false;

                return m_MessagingSystem.IsSubscriptionSignedIn();
            }
        }

        /// <summary>
        /// Gets subscription tooltip
        /// </summary>
        /// <returns>Subscription tooltip</returns>
        public String SignInOutToolTip
        {
            get
            {
                if (ValidIPMSystem())
                {
                    if (IsSignedIn)
                    {
                        // The token is replaced in place by the PCU core and then placed at {0} of
                        // the resource string.
                        String tokenString = @"<userid>";
                        m_PCUCore.ReplacePredefinedTokens(ref tokenString);
                        String str = String.Format(Properties.Resources.SubscriptionStatusSignedInTooltip, tokenString);
                        return str;
                    }
                    else
                    {
                        return Properties.Resources.SubscriptionStatusSignedOutTooltip;
                    }
                }
                else return "";
            }
        }

        /// <summary>
        /// Learn more about subscriptions
        /// </summary>
        public void ShowLearnMore(IntPtr hParent)
        {
            if (!ValidIPMSystem()) return;

            // Trials get the licence UI and subscriptions get the sub-license UI. Everything else
            // opens LearnMoreUrl, whose angle-bracket tokens are passed unchanged.
            switch (m_PCUCore.GetSerialType())
            {
                case ePCULicenseType.eTryBeforeYouBuy:
                case ePCULicenseType.eTryAndDie:
                case ePCULicenseType.eTrialExtension:
                    m_MessagingSystem.InvokePCU_UI(ePCU_AppRunTimeEvent.ePCUOnAccess, hParent);
                    break;
                case ePCULicenseType.ePCUSubscription:
                    m_PCUCore.InvokePCU_UI(ePCU_AppRunTimeEvent.ePCUOnAccess, SubLicenseId, hParent);
                    break;
                default:
                    m_MessagingSystem.PCUHtmlBrowse(SubLicenseId, LearnMoreUrl, (int)LearnMoreSize.Height, (int)LearnMoreSize.Width, hParent);
                    break;
            }

            NotifySignInChanged();
        }

        /// <summary>
        /// Get the kludged up download subscription reminder screen screen going.
        /// </summary>
        public void ShowReminderScreen(IntPtr hParent)
        {
            if (!ValidIPMSystem()) return;

            m_MessagingSystem.InvokePCU_UI(ePCU_AppRunTimeEvent.ePCUOnAccess, hParent);

            NotifySignInChanged();
        }

        public void DisplayUpgradePrompt(IntPtr hParent)
        {
            if (!ValidIPMSystem()) return;

            // Show subscriptions dialog in as an upgrade to premium content.
            if (ePCULicenseType.ePCUSubscription == m_PCUCore.GetSerialType())
            {
                m_MessagingSystem.InvokeSubscription_UI(ePCU_AppRunTimeEvent.ePCUOnAccess, hParent);
            }
            else if (ePCUStatus.ePCU_Expired == m_PCUCore.GetStatus())
            {
                // Passes null where ShowLearnMore passes SubLicenseId.
                m_PCUCore.InvokePCU_UI(ePCU_AppRunTimeEvent.ePCUOnAccess, null, hParent);
            }
            else if (BaseServices.FeatureManager.IsFeatureAvailable("0f914377-0645-51a4-4ea4-6f32944fefc2", true))
            {
                m_MessagingSystem.PCUHtmlBrowse(SubLicenseId, "premteaser", 545, 974, hParent);
            }
            else
            {
                m_MessagingSystem.InvokeSubscription_UI(ePCU_AppRunTimeEvent.ePCUOnAccess, hParent);
            }

            NotifySignInChanged();
        }

        public String TrackFeature
        {
            set
            {
                if (!ValidIPMSystem())
                {
                    return;
                }
                try
                {
                    // For example, a value of "X" is recorded as "CyrofenConnect_X". Any
                    // exception from FeatureInvoked is discarded, so the setter never throws.
                    m_PCUCore.FeatureInvoked("CyrofenConnect_" + value);
                }
                catch (Exception)
                {
                }
            }

        }

        #endregion

        #region Implementation of IIPMSystemManager
        /// <summary>
        /// Check if a feature is supported online
        /// </summary>
        /// <param name="feature"></param>
        /// <returns>true if supported, false otherwise</returns>
        public Boolean IsFeatureAvailable(String feature, bool bSublicense = true)
        {

            // True only when the query succeeds and reports Enabled; a failed query, NotApplicable
            // or Disabled all give false.
            ePCU_FEATURE_STATUS featureStatus = ePCU_FEATURE_STATUS.ePCU_NotApplicable;

            if (QueryFeatureStatus(feature, bSublicense, out featureStatus))
            {
                return ePCU_FEATURE_STATUS.ePCU_Enabled == featureStatus;
            }
            return false;
        }

        public Boolean IsFeatureUnavailableTeaser(String feature)
        {
            ePCU_FEATURE_STATUS featureStatus = ePCU_FEATURE_STATUS.ePCU_NotApplicable;
            if (QueryFeatureStatus(feature, true /* Teasers here are only on the PM Premium sublicenses*/, out featureStatus))
            {
                // The reverse test: true only for Disabled, so a failed query or NotApplicable is
                // never treated as a teaser.
                return ePCU_FEATURE_STATUS.ePCU_Disabled == featureStatus;
            }
            return false;
        }

        /// <summary>
        /// Without the sub-license flag, the main licence is queried with an empty id. With it, the
        /// sub-license is queried, and false is returned when SubLicenseId is null. On every false
        /// return, featureStatus stays NotApplicable.
        /// </summary>
        private bool QueryFeatureStatus(String feature, bool bSublicense, out ePCU_FEATURE_STATUS featureStatus)
        {
            featureStatus = ePCU_FEATURE_STATUS.ePCU_NotApplicable;
            if (!ValidIPMSystem()) return false;

            if (!bSublicense)
            {
                if (ePCU_FUNCTIONS_RETURN.ePCU_SUCCESS == m_PCUCore.FindFeatureStatus(out featureStatus, String.Empty, feature))
                {
                    return true;
                }
                return false;
            }
            else
            {
                if (SubLicenseId != null)
                {
                    if (ePCU_FUNCTIONS_RETURN.ePCU_SUCCESS == m_PCUCore.GetFeatureStatus(out featureStatus, SubLicenseId, feature))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Acquires the messaging system's content (DAM) interface.
        /// </summary>
        public void GetDAMInterface()
        {
            m_MessagingSystem.GetDAMInterface();
        }

        #region Private Helpers
        /// <summary>
        /// Check if IPM system is initialized correctly
        /// </summary>
        /// <returns>true if both MessagingSystem and PCUCore are initialized correctly, flase otherwise</returns>
        private Boolean ValidIPMSystem()
        {
            // Both must be set. A failed Init leaves m_PCUCore null, so this stays false.
            if (m_PCUCore != null && m_MessagingSystem != null)
                return true;

            return false;
        }
        #endregion
        #endregion
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;


        public void NotifyPropertyChanged(String info)
        {
            // Handlers run synchronously on the calling thread.
            if(null != PropertyChanged)
            {
                PropertyChangedEventArgs args = new PropertyChangedEventArgs(info);
                PropertyChanged(this, args);
            }
        }
        #endregion
    }
}
