/*
 * Defines the command that opens the selected files in the application at
 * FileUtils.DesignerAppPath through CommandUtils.OpenInApplication, sending each file name with
 * its composition source or watermark data. It is enabled only when the application is available
 * and every selected item is a file from an available provider that is neither a font nor a
 * collection. The view model is kept in a field so that the Text getter can relabel the button as
 * an import when the selection holds image-type or web items.
 */
using System.Windows;
using System.Windows.Media;
using Cyrofen.Utilities;
using Providers;

namespace Connect
{
    public class OpenInDesignerCmd : RelayCommand
    {
        IItemListViewModel m_viewModel;
        public OpenInDesignerCmd(IItemListViewModel viewModel)
            : base(
                // execute
                executeParam =>
                {
                    // Usage is tracked only when at least one selected item had a local path and
                    // the application was launched.
                    if (CommandUtils.OpenInApplication(viewModel, FileUtils.DesignerAppPath, ""))
                        AppPrefs.GetInstance().TrackFeature("OpenInDesigner");
                },
                // can execute
                canExecuteParam =>
                {
                    if (!viewModel.IsLoaded)
                        return false;

                    bool bCanExecute = AppPrefs.GetInstance().IsDesignerAvailable &&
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
            // Kept for the Text getter, which runs after construction and cannot reach the
            // constructor argument.
            m_viewModel = viewModel;
            IconPath = "pack://application:,,,/Connect;component/Resources/open_CyrofenDES.ico";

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
                // One image-like or web file item is enough: for example, a selection of a vector
                // and a non-image document shows the import label.
                foreach (ISearchResultViewModel item in m_viewModel.SelectedItems)
                {
                    bool isImage = (item.Model.AssetType == AssetType.eImage) || (item.Model.AssetType == AssetType.eVector) ||
                                    (item.Model.AssetType == AssetType.eWildBrush) || (item.Model.AssetType == AssetType.eTexture) || (item.Model.AssetType == AssetType.ePhoto);
                    bool isWeb = (item is WebItemViewModel && !(item.Model is WebItemFolder));
                    imported |= (isWeb || isImage);
                }
                if (imported)
                {
                    return Connect.Properties.Resources.ImportInDesigner;
                }

                return Connect.Properties.Resources.OpenInDesigner;
            }
        }

    }
}
