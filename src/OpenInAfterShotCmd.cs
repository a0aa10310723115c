/*
 * Defines a feature command that passes the selected image files to the application at
 * FileUtils.AfterShotAppPath, sending file names only and no extra arguments, and records usage
 * only when at least one item was launched.
 */
using System.Windows;
using Cyrofen.Utilities;
using Providers;

namespace Connect
{
    public class OpenInAfterShotCmd : FeatureCmd
    {
        public OpenInAfterShotCmd(IItemListViewModel viewModel) 
            : base(Features.OpenInAfterShot, Connect.Properties.Resources.OpenInAfterShot, (UIElement)viewModel,
            // execute
            executeParam =>
            {
                if (CommandUtils.OpenInApplication(viewModel, FileUtils.AfterShotAppPath, "", true))
                    AppPrefs.GetInstance().TrackFeature("OpenInAfterShot");
            },
            // can execute
            canExecuteParam =>
            {
                if (!viewModel.IsLoaded)
                    return false;

                bool bCanExecute = viewModel.SelectedItems.Count > 0;

                // Only on images
                foreach (ISearchResultViewModel item in viewModel.SelectedItems)
                {
                    // Every selected item must be an image file from an available provider, and
                    // any other asset type disables the command.
                    bCanExecute &= (item.Provider.IsAvailable && CommandUtils.IsFile(item)) &&
                        (item.Model.AssetType == AssetType.eImage); ;
                    if (!bCanExecute)
                    {
                        break;
                    }
                }

                return bCanExecute;
            })
        {
            IconPath = "pack://application:,,,/Connect;component/Resources/open_AfterShot.ico";
        }

        /// <summary>
        /// Reports unsupported whenever preferences say the application is not available.
        /// </summary>
        public override bool IsCurrentlyUnsupported { get { return !AppPrefs.GetInstance().IsAfterShotAvailable; } }
    }
}
