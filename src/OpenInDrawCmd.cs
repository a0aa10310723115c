/*
 * Defines the command that opens the selected files in the application at FileUtils.DrawAppPath
 * through CommandUtils.OpenInApplication. The command is enabled only when the application is
 * available and every selected item is a file from an available provider that is neither a font
 * nor a collection. Its icon depends on the configured executable name. Its label is computed on
 * each read from the view model stored at construction, and switches to an import wording when any
 * selected item is image-like or a web file.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Cyrofen.Utilities;
using Providers;

namespace Connect
{
    public class OpenInDrawCmd : RelayCommand
    {
        IItemListViewModel m_viewModel;

        /// <param name="viewModel">listview that contain selected items</param>
        public OpenInDrawCmd(IItemListViewModel viewModel) :
            base(
                // execute
                executeParam =>
                {
                    // The omitted last argument leaves bAddOnlyFileName false, so compSource or
                    // watermark entries are sent with each file.
                    if (CommandUtils.OpenInApplication(viewModel, FileUtils.DrawAppPath, ""))
                        AppPrefs.GetInstance().TrackFeature("OpenInDraw");
                },
                // can execute
                canExecuteParam =>
                {
                    if (!viewModel.IsLoaded)
                        return false;

                    bool bCanExecute = AppPrefs.GetInstance().IsDrawAvailable &&
                         viewModel.SelectedItems.Count > 0;;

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
            // Stored so that the Text getter can inspect the current selection each time the label
            // is read.
            m_viewModel = viewModel;

            // Lower-casing makes the check case-insensitive, so a path ending in DrawHome.exe
            // still selects the open_DrawHome icon.
            if (FileUtils.DrawAppPath.ToLower().Contains("drawhome.exe"))
                IconPath = "pack://application:,,,/Connect;component/Resources/open_DrawHome.ico";
            else
                IconPath = "pack://application:,,,/Connect;component/Resources/open_CyrofenDRW.ico";

            FrameworkElement listView = viewModel as FrameworkElement;
            if (null != listView)
            {
                NormalImage = (DrawingImage)listView.FindResource("open_normal");
                MouseOverImage = (DrawingImage)listView.FindResource("open_over");
                PressedImage = (DrawingImage)listView.FindResource("open_down");
                DisabledImage = (DrawingImage)listView.FindResource("open_dis");
            }
        }

        public override string Text
        {
            get
            {
                bool imported = false;
                // The loop has no early exit. Once imported is true, later items cannot change it,
                // and an empty selection keeps the open label.
                foreach (ISearchResultViewModel item in m_viewModel.SelectedItems)
                {
                    bool isImage = (item.Model.AssetType == AssetType.eImage) || (item.Model.AssetType == AssetType.eVector) ||
                                    (item.Model.AssetType == AssetType.eWildBrush) || (item.Model.AssetType == AssetType.eTexture) || (item.Model.AssetType == AssetType.ePhoto);
                    bool isWeb = (item is WebItemViewModel && !(item.Model is WebItemFolder));
                    imported |= (isWeb || isImage) ;
                }
                if (imported)
                {
                    return Connect.Properties.Resources.ImportInDraw;
                }

                return Connect.Properties.Resources.OpenInDraw;
            }
        }

    }
}
