using System;
using System.Windows;
using Cyrofen.Utilities;

namespace Connect
{
    /// <summary>
    /// The features whose commands are FeatureCmds.
    /// </summary>
    public enum Features
    {
        OpenInAfterShot,
        ToggleHighlightPremium,
        ToggleTeaserVisibility
    }

    /// <summary>
    /// A command tied to a feature. The feature manager tells whether the user is entitled to it
    /// (otherwise the command is shown as a teaser); a command that is currently unsupported does
    /// not run.
    /// </summary>
    public class FeatureCmd : RelayCommand
    {
        private readonly Features m_feature;

        /// <param name="host">the element that shows the command; none of these commands needs it</param>
        public FeatureCmd(Features feature, string text, UIElement host, Action<object> execute, Predicate<object> canExecute)
            : base(execute, canExecute, true)
        {
            m_feature = feature;
            Text = text;
        }

        /// <summary>
        /// False when no feature manager is set or it reports the feature as a teaser.
        /// </summary>
        public bool IsEntitled
        {
            get
            {
                Providers.IFeatureManager manager = BaseServices.FeatureManager;
                return manager != null && !manager.IsFeatureUnavailableTeaser(m_feature.ToString());
            }
        }

        public virtual bool IsCurrentlyUnsupported
        {
            get { return false; }
        }

        public override bool CanExecute(object parameter)
        {
            return !IsCurrentlyUnsupported && base.CanExecute(parameter);
        }
    }
}
