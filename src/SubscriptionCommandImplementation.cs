
/*
 * Defines two toggle commands. When executed, each one flips a boolean in AppPrefs general
 * settings, and it reports that same setting as its checked state. Both commands can always
 * execute. Both are marked unsupported whenever the feature manager reports no premium membership,
 * so they follow the licensing rules of IPMAppComponent, which InitializeIPM installs as
 * BaseServices.FeatureManager.
 */
namespace Connect
{
    public class ToggleHighlightPremiumCommand : FeatureCmd
    {

        #region Constructor

        /// <summary>
        /// CTOR
        /// </summary>
        public ToggleHighlightPremiumCommand()
            : base(Features.ToggleHighlightPremium, Properties.Resources.HighlightPremiumFeatures, null,
                          execute =>
                          {
                              // The setting is read and written through AppPrefs.GetInstance() on
                              // each run, so the command always inverts the value stored now, not
                              // one captured when the command was built.
                              AppPrefs.GetInstance().GeneralSettings.HighlightPremiumFeatures = !AppPrefs.GetInstance().GeneralSettings.HighlightPremiumFeatures;
                          },
                          canExecute =>
                          {
                              return true;
                          })
        {
        }

        public override bool IsCurrentlyUnsupported
        {
            get
            {
                // For example, a trial license (eTryBeforeYouBuy) makes
                // IsPremiumMembershipAvailable false, so this returns true. With no valid IPM
                // system that property is true, so this returns false.
                return !BaseServices.FeatureManager.IsPremiumMembershipAvailable;
            }
        }

        public bool IsChecked
        {
            get
            {
                return AppPrefs.GetInstance().GeneralSettings.HighlightPremiumFeatures;
            }
        }

        #endregion
    }

    public class ToggleTeaserVisibilityCommand : FeatureCmd
    {

        #region Constructor

        /// <summary>
        /// CTOR
        /// </summary>
        public ToggleTeaserVisibilityCommand()
            : base(Features.ToggleTeaserVisibility, Properties.Resources.ShowPremiumFeatures, null,
                          execute =>
                          {
                              // The same read-then-invert pattern as the highlight command,
                              // applied to ShowTeaserFeatures.
                              AppPrefs.GetInstance().GeneralSettings.ShowTeaserFeatures = !AppPrefs.GetInstance().GeneralSettings.ShowTeaserFeatures;
                          },
                          canExecute =>
                          {
                              return true;
                          })
        {
        }

        public override bool IsCurrentlyUnsupported
        {
            get
            {
                return !BaseServices.FeatureManager.IsPremiumMembershipAvailable;
            }
        }

        public bool IsChecked
        {
            get
            {
                // The stored setting is read on every get rather than cached.
                return AppPrefs.GetInstance().GeneralSettings.ShowTeaserFeatures;
            }
        }

        #endregion
    }

}
