/*
 * Wraps CommandUtils.OpenSelectedItems as a command and ignores its result. The command is enabled
 * only for a loaded list with a non-empty selection in which every item can be navigated to and
 * none is a collection, and it takes its button images from the list view's resources.
 */
using System.Windows;
using System.Windows.Media;
using Cyrofen.Utilities;
using Providers;

namespace Connect
{
    public class OpenCmd : RelayCommand
    {
        public OpenCmd(IItemListViewModel viewModel)
            : base(
            // execute
            executeParam =>
            {
                CommandUtils.OpenSelectedItems(viewModel);
            },
            // can execute
            canExecuteParam =>
            {
                if (!viewModel.IsLoaded)
                    return false;

                bool bCanExecute = viewModel.SelectedItems.Count > 0;

                foreach (ISearchResultViewModel item in viewModel.SelectedItems)
                {
                    // The loop stops at the first failing item, because the result can no longer
                    // become true.
                    bCanExecute &= item.CanNavigateTo &&
                        (item.Model.AssetType != AssetType.eCollection);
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
            // Init properties that are not dependend on execute mode
            Text = Connect.Properties.Resources.Open;
            IconPath = "pack://application:,,,/Connect;component/Resources/open.ico";

            // let's init buttons image style
            FrameworkElement listView = viewModel as FrameworkElement;
            if (null != listView)
            {
                // FindResource throws if a key is missing, so all four keys must be reachable from
                // the list view.
                NormalImage = (DrawingImage)listView.FindResource("open_normal");
                MouseOverImage = (DrawingImage)listView.FindResource("open_over");
                PressedImage = (DrawingImage)listView.FindResource("open_down");
                DisabledImage = (DrawingImage)listView.FindResource("open_dis");
            }
        }
    }
}
