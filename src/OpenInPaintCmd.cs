/*
 * Defines the command that opens the selected files in the application at FileUtils.PaintAppPath
 * through CommandUtils.OpenInApplication, sending composition and watermark data and one extra
 * command-line argument. Unlike the Draw and Designer commands, its label is fixed at
 * construction. It is enabled only when the application is available and every selected item is a
 * file from an available provider that is neither a font nor a collection.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Cyrofen.Utilities;
using Providers;

namespace Connect
{
    public class OpenInPaintCmd : RelayCommand
    {
        public OpenInPaintCmd(IItemListViewModel viewModel)
            : base(
                // execute
                executeParam =>
                {
                    // -NoStartupInitialAction supresses the initial self installation configuration dialog, to launch PP quickly
                    if (CommandUtils.OpenInApplication(viewModel, FileUtils.PaintAppPath, "-NoStartupInitialAction"))
                        AppPrefs.GetInstance().TrackFeature("OpenInPhotoPaint");
                },
                // can execute
                canExecuteParam =>
                {
                    if (!viewModel.IsLoaded)
                        return false;

                    // An unavailable application or an empty selection disables the command before
                    // any item is checked.
                    bool bCanExecute = AppPrefs.GetInstance().IsPaintAvailable &&
                         viewModel.SelectedItems.Count > 0;

                    foreach (ISearchResultViewModel item in viewModel.SelectedItems)
                    {
                        bCanExecute &= (item.Provider.IsAvailable && CommandUtils.IsFile(item)) &&
                            (item.Model.AssetType != AssetType.eFont) &&
                            !(item.Model.AssetType == AssetType.eCollection);
                        if (!bCanExecute)
                        {
                            break;
                        }
                    }

                    return bCanExecute;
                },
                // isDynamic
                true)
        {
            Text = Connect.Properties.Resources.OpenInPaint;
            // The icon depends on whether the configured executable path contains pphome.exe,
            // compared case-insensitively.
            if (FileUtils.PaintAppPath.ToLower().Contains("pphome.exe"))
                IconPath = "pack://application:,,,/Connect;component/Resources/open_PPHome.ico";
            else
                IconPath = "pack://application:,,,/Connect;component/Resources/open_CyrofenPP.ico";

            FrameworkElement listView = viewModel as FrameworkElement;
            if (null != listView)
            {
                // These are the same resource keys as in the other open commands, and FindResource
                // throws if any of them is missing.
                NormalImage = (DrawingImage)listView.FindResource("open_normal");
                MouseOverImage = (DrawingImage)listView.FindResource("open_over");
                PressedImage = (DrawingImage)listView.FindResource("open_down");
                DisabledImage = (DrawingImage)listView.FindResource("open_dis");
            }
        }
    }
}
