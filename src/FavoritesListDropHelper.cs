using System.Windows;
using System.Windows.Controls;

namespace Connect
{
    /// <summary>
    /// Drop on the panel's Favourites tree: the dropped folder goes into the favourites once, at
    /// the drop position (a folder already there is moved), then the favourites are marked as
    /// customised and saved.
    /// </summary>
    public class FavoritesListDropHelper : BasedDropHelper
    {
        private ProvidersPanel m_panel;

        public FavoritesListDropHelper(ProvidersPanel panel)
        {
            m_panel = panel;
            SupportedTypes.Add(typeof(Folder));
        }

        /// <summary>
        /// The index of the top-level favourite under the pointer, plus one below its middle; -1
        /// (append) over blank space.
        /// </summary>
        public override bool UnpackDropData(IDataObject obj, DragEventArgs e)
        {
            TreeView tree = TargetParent as TreeView;
            TreeViewItem item = CommonOperation.FindAncestor(typeof(TreeViewItem), e.OriginalSource as DependencyObject) as TreeViewItem;
            while (item != null && ItemsControl.ItemsControlFromItemContainer(item) != tree)
                item = ItemsControl.ItemsControlFromItemContainer(item) as TreeViewItem;

            _dropTargetItemIndex = (item != null) ? tree.ItemContainerGenerator.IndexFromContainer(item) : -1;
            if (_dropTargetItemIndex >= 0 && !CommonOperation.IsInFirstHalf(item, e.GetPosition(item), false))
                _dropTargetItemIndex++;
            return true;
        }

        public override bool AttachData(object attachedObject)
        {
            Folder folder = attachedObject as Folder;
            var favorites = m_panel.FavoritesList;
            if (folder == null)
                return false;

            int index = (_dropTargetItemIndex < 0 || _dropTargetItemIndex > favorites.Count) ? favorites.Count : _dropTargetItemIndex;
            int oldIndex = favorites.IndexOf(folder);
            if (oldIndex < 0)
            {
                favorites.Insert(index, folder);
                return true;
            }
            // Moved within the list: the target shifts up by one once the folder leaves its place.
            if (oldIndex < index)
                index--;
            if (oldIndex == index)
                return false;
            favorites.Move(oldIndex, index);
            return true;
        }

        public override void ModifySourceData(object data)
        {
            AppPrefs.GetInstance().GeneralSettings.FavoritesCustomized = true;
            AppPrefs.GetInstance().NotifyPropertyChanged("GeneralSettings");
            AppPrefs.GetInstance().Save();
        }
    }
}
