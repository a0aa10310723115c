/*
 * Handles drag and drop for a tree of provider folders and favorites. ProvidersPanelDragHelper
 * lets Folder items be dragged as links. ProviderPanelDropHelper overrides BasedDropHelper to
 * track the tree item under the cursor and expand it after a steady hover. It also scrolls when
 * the cursor rests on a scrollbar's repeat buttons, and works out the allowed drop effects. On
 * drop it either transfers the data into the target folder or, when blank-area drops are enabled,
 * inserts or moves entries in the shared favorites collection and saves preferences.
 * DraggedOverTreeItem, LastHoverPt and HoverOverCount carry state between drag events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Providers;
using Cyrofen.Utilities;

namespace Connect
{
    /// <summary>
    /// Sets up the base drag helper so Folder items drag with a link effect and a popup-window
    /// visual, and turns on its cancel flags for the drag counter and effect visual.
    /// </summary>
    public class ProvidersPanelDragHelper : BasedDragHelper
    {
        public ProvidersPanelDragHelper():base()
        {
            SupportedTypes.Add(typeof(Folder));
            SupportedEffects = DragDropEffects.Link;
            DragVisualStyle = DragVisualType.PopupWindow;
            CancelDragCounter = true;
            CancelDragEffectVisual = true;
        }
    }

    public class ProviderPanelDropHelper : BasedDropHelper
    {
        #region Attached properties

        /// <summary>
        /// Attached property indicating whether the drag is currently over a given item.
        /// This can be used to change the appearance of the item in Leacup, Aero or WXP style.
        /// </summary>
        public static readonly DependencyProperty IsDragOverProperty =
            DependencyProperty.RegisterAttached("IsDragOver", typeof(bool), typeof(ProviderPanelDropHelper), new UIPropertyMetadata(false));

        #endregion

        /// <summary>
        /// isSupportDropsInBlankAreas gates all favorites editing. When it is false, Library drops,
        /// blank-area links and InsertFavorite are all off, and only transfers onto tree items
        /// remain.
        /// </summary>
        public ProviderPanelDropHelper(bool isSupportDropsInBlankAreas) : base()
        {
            SupportedTypes.Add(typeof(Folder));
            SupportedTypes.Add(typeof(Providers.ISearchResultViewModel));

            DraggedOverTreeItem = null;
            IsSupportFileDrop = true;
            IsSupportDropsInBlankAreas = isSupportDropsInBlankAreas;
            HoverOverCount = 0;
        }

        /// <summary>
        /// A null item is ignored, so callers can clear the flag on DraggedOverTreeItem before any
        /// item has been entered.
        /// </summary>
        internal static void SetIsDragOver(DependencyObject item, bool value)
        {
            if (item != null)
            {
                item.SetValue(IsDragOverProperty, value);
            }
        }

        private System.Windows.Controls.TreeViewItem DraggedOverTreeItem { get; set; }
        private Point LastHoverPt { get; set; }
        /// <summary>
        /// Read from the preferences singleton on every access, so it always reflects the current
        /// favorites collection.
        /// </summary>
        private LibraryCollection FavoriteFolderList
        {
            get
            {
                return AppPrefsVM.GetInstance().FavoriteFolders;
            }
        }
        private bool IsSupportDropsInBlankAreas { get; set; }
        private int HoverOverCount { get; set; }

        /// <summary>
        /// Stores the result in the base field _dropTargetItemIndex and also returns it: the
        /// favorites index of the Library under the cursor, or -1 over blank space. The tree item's
        /// DataContext must be a Library for the cast.
        /// </summary>
        public override int GetDropIndex(DragEventArgs e)
        {
            TreeViewItem treeViewItem = CommonOperation.FindAncestor(typeof(TreeViewItem), e.OriginalSource as UIElement) as TreeViewItem;
            if (treeViewItem != null)
            {
                // Note that the order of item in FavoriteFolders is the same as the order of treeitem,
                // because both the treeitems and FavoriteFolders are bound to the same collection.
                _dropTargetItemIndex = FavoriteFolderList.IndexOf((Library)treeViewItem.DataContext); 
            }
            else
            {
                _dropTargetItemIndex = -1;
            }
            return _dropTargetItemIndex;
        }

        /// <summary>
        /// A Library is valid only when blank-area drops are enabled; any other data is valid when
        /// the base can turn it into transfer source data.
        /// </summary>
        public override bool IsValidDataObject(object data)
        {
            if (data is Library && IsSupportDropsInBlankAreas)
            {
                return true;
            }

            return (GetTransfersSourceData(data) != null);
        }

        public override object GetDraggedOverObject(DragEventArgs e)
        {
            TreeViewItem treeViewItem = CommonOperation.FindAncestor(typeof(TreeViewItem), e.OriginalSource as UIElement) as TreeViewItem;
            // Away from a tree item this returns null. Drag events keep arriving while the cursor
            // rests on a scrollbar, so each event over a repeat button scrolls one more line.
            if (treeViewItem == null)
            {
                //If mouse is over the scrollbar directly, scroll the treeview.

                var scrollbar = CommonOperation.FindAncestor(typeof(ScrollBar), e.OriginalSource as UIElement) as ScrollBar;
                if (scrollbar != null)
                {
                    var scrollViewer = CommonOperation.FindAncestor(typeof(ScrollViewer), scrollbar) as ScrollViewer;
                    Point pt = e.GetPosition((System.Windows.IInputElement)e.OriginalSource);
                    // Hit-tests at the cursor position, taken relative to the original source, to
                    // find which part of the scrollbar lies under it.
                    HitTestResult hitTestResult = VisualTreeHelper.HitTest((Visual)e.OriginalSource, pt);
                    if (hitTestResult != null)
                    {
                        RepeatButton repeatButton = CommonOperation.FindAncestor(typeof(RepeatButton), hitTestResult.VisualHit as Visual) as RepeatButton;
                        if (repeatButton != null)
                        {
                            var grid = CommonOperation.FindDecendent(typeof(Grid), scrollbar) as Grid;
                            // Assumes the scrollbar template's first grid has the up (left) button
                            // at child 0 and the down (right) button at child 2; another template
                            // changes which button scrolls, and one without a grid scrolls nothing.
                            if (repeatButton == grid?.Children[0])
                            {
                                if (scrollbar.Orientation == Orientation.Horizontal)
                                    scrollViewer.LineLeft();
                                else
                                    scrollViewer.LineUp();
                            }
                            else if (repeatButton == grid?.Children[2])
                            {
                                if (scrollbar.Orientation == Orientation.Horizontal)
                                    scrollViewer.LineRight();
                                else
                                    scrollViewer.LineDown();
                            }
                        }
                    }
                }
            }

            return treeViewItem;
        }

        public override bool UpdateEffects(object data, DragEventArgs e)
        {
            UpdateDragOverItem(e);

            // UpdateDragOverItem runs before the base check, so highlighting and hover expansion
            // happen even when the base rejects the data.
            if (base.UpdateEffects(data, e) == false)
            {
                return false;
            }
                   
            DragDropEffects effects = DragDropEffects.None;

            if (data is Library && IsSupportDropsInBlankAreas)
            {
                effects = DragDropEffects.Link;
            }
            else
            {
                Transfers.ISourceData sourceData = GetTransfersSourceData(data, e);
                if (sourceData != null)
                {
                    // Over blank space only folder-only sources can be linked, which adds them as
                    // favorites; anything else gets None.
                    if (DestFolder(e) == null)
                    {
                        if (IsSupportDropsInBlankAreas && sourceData.ContainsOnlyFolders)
                            effects = DragDropEffects.Link;
                    }
                    else
                    {
                        // Over a folder item, the transfer manager picks the effect from the
                        // destination, the source data and the effects on offer.
                        effects = Transfers.Manager.GetDragDropEffect(DestSearchFolder(e), sourceData, e.Effects);
                    }
                }
            }

            // Replaces whatever effect the base left in e.Effects.
            e.Effects = effects;            

            return true;
        }

        /// <summary>
        /// Maintain DraggedOverTreeItem to indicate the treeitem that the mouse is hovering and
        /// expand node if the cursor hovers for a while.
        /// </summary>
        /// <param name="e"></param>
        private void UpdateDragOverItem(DragEventArgs e)
        {
            // On leave the highlight is cleared, so no item stays marked after the cursor exits
            // the tree.
            if (e.RoutedEvent.Name == "PreviewDragLeave")
            {
                SetIsDragOver(DraggedOverTreeItem, false);
                DraggedOverTreeItem = null;
            }
            else
            {
                System.Windows.Controls.TreeViewItem item = GetDraggedOverObject(e) as TreeViewItem;
                if (item != null)
                {
                    Point newPt = e.GetPosition(e.OriginalSource as UIElement);
                    //If the drag over item is the same and the mouse has barely moved,
                    //expand the node if necessary.
                    if (DraggedOverTreeItem == item &&
                        Math.Abs(newPt.X - LastHoverPt.X) < SystemParameters.MinimumHorizontalDragDistance &&
                        Math.Abs(newPt.Y - LastHoverPt.Y) < SystemParameters.MinimumVerticalDragDistance)
                    {
                        HoverOverCount++;

                        if (HoverOverCount > 15)
                        {
                            if (item.HasItems && !item.IsExpanded)
                            {
                                item.IsExpanded = true;

                                HoverOverCount = 0;
                            }
                        }
                    }
                    else //treeitem changed
                    {
                        SetIsDragOver(DraggedOverTreeItem, false);
                        DraggedOverTreeItem = item;
                        SetIsDragOver(DraggedOverTreeItem, true);
                        HoverOverCount = 0;
                        LastHoverPt = newPt;
                    }
                }
                else
                {
                    SetIsDragOver(DraggedOverTreeItem, false);
                    DraggedOverTreeItem = null;
                }
            }
        }

        /// <summary>
        /// The destination is the tree item's Header when it is a Folder; null means blank space to
        /// the callers.
        /// </summary>
        private Folder DestFolder(DragEventArgs e)
        {
            TreeViewItem item = GetDraggedOverObject(e) as TreeViewItem;
            if (item != null)
            {
                return item.Header as Folder;
            }

            return null;
        }

        private Providers.ISearchFolder DestSearchFolder(DragEventArgs e)
        {
            Folder folder = DestFolder(e);
            return ((folder != null) ? folder.SearchFolder: null);
        }

        public override bool HandleDrop(object attachedObject, DragEventArgs e)
        {
            SetIsDragOver(DraggedOverTreeItem, false);

            // The index is worked out only in blank-area mode; -1 means append.
            int dropIndex = IsSupportDropsInBlankAreas ? GetDropIndex(e) : -1;
            bool isFavoritesReordered = false;
            // Drop a favorite onto blank areas of the tree.
            if (attachedObject is Library && IsSupportDropsInBlankAreas)
            {
                Library favorite = (Library)attachedObject;
                isFavoritesReordered = InsertFavorite(dropIndex, favorite);
            }
            else if (DraggedOverTreeItem == null && IsSupportDropsInBlankAreas && DestFolder(e) == null && e.Effects == DragDropEffects.Link)
            {
                Transfers.ISourceData sourceData = GetTransfersSourceData(attachedObject, e);

                foreach (Providers.ISearchResultViewModel resultViewModel in sourceData.Items)
                {
                    if (resultViewModel.CanAddToFavorites)
                    {
                        Providers.ISearchFolder searchFolder = resultViewModel.Model as Providers.ISearchFolder;
                        //find library folder and user folder
                        Folder folder = AppPrefsVM.GetInstance().FindFolderViewModel(AppPrefsVM.GetInstance().LibraryListViewModel, resultViewModel.Provider.Guid, searchFolder.FullDisplayName);
                        if (folder == null)
                            folder = AppPrefsVM.GetInstance().FindFolderViewModel(AppPrefsVM.GetInstance().Folders, resultViewModel.Provider.Guid, searchFolder.FullDisplayName);

                        // The index advances per inserted item so a multi-item drop keeps its
                        // order; -1 stays, so every item is appended.
                        if (folder != null && InsertFavorite(dropIndex < 0 ? dropIndex : dropIndex++, folder))
                            isFavoritesReordered = true;
                    }
                }
            }
            else //Drop on treeview items
            {
                // A transfer onto a tree item returns its result at once and never touches the
                // favorites-customized flag.
                return Transfers.Manager.Transfer(DestSearchFolder(e), GetTransfersSourceData(attachedObject, e), e.Effects);
            }

            // Marks the favorites as customized and raises a GeneralSettings change so bindings to
            // those settings refresh.
            if (isFavoritesReordered && IsSupportDropsInBlankAreas)
            {
                AppPrefs.GetInstance().GeneralSettings.FavoritesCustomized = true;
                AppPrefs.GetInstance().NotifyPropertyChanged("GeneralSettings");
            }

            return true;
        }

        /// <summary>
        /// Moves an existing favorite to nIndex, or inserts a new one there and appends it when
        /// nIndex is -1, saving preferences only if the list changed. With favorites [A,B,C],
        /// dropping C at 0 moves index 2 to 0 and gives [C,A,B]. Dropping C at -1 leaves the list
        /// as it is, since an existing favorite is never moved to the end. A new D at -1 gives
        /// [A,B,C,D].
        /// </summary>
        private bool InsertFavorite(int nIndex, Library favorite)
        {
            if (!IsSupportDropsInBlankAreas)
                return false;

            bool isFavoritesReordered = false;
            int index = FavoriteFolderList.IndexOf(favorite);
            if (index > -1) //MOVE
            {
                if (nIndex != index && nIndex != -1)
                {
                    FavoriteFolderList.Move(index, nIndex);
                    isFavoritesReordered = true;
                }
            }
            else //append or insert one
            {
                if (nIndex > -1)
                {
                    FavoriteFolderList.Insert(nIndex, favorite);
                    isFavoritesReordered = true;
                }
                else
                {
                    FavoriteFolderList.Add(favorite);
                    isFavoritesReordered = true;
                }
            }

            if (isFavoritesReordered)
            {
                AppPrefsVM.GetInstance().SavePrefs(false);
            }
            return isFavoritesReordered;
        }

    }
}
