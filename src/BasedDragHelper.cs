/*
 * Handles the drag side of moving items out of a ListBox, a Canvas or another Panel. SaveDragInfo
 * records where the dragged items sat: their indexes in a list box's source list or Items, their
 * index among a panel's Children, or the pointer position on a Canvas. PackDragData puts the data
 * and its visual into the shared DataWrapper and stores that in a DataObject. DetachData removes
 * the items from their container, and RollbackDetach puts them back from the saved indexes or
 * position. SaveDragInfo therefore has to run before DetachData and RollbackDetach, because both
 * read the source list box and the index list it fills, and rollback for panels also reads the
 * visual set by PackDragData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows.Media;

namespace Connect
{
    /// <summary>
    /// The virtual methods are the points a derived helper overrides; PrepareDraggedData and
    /// PrepareDraggedVisual return null in this class.
    /// </summary>
    public class BasedDragHelper : IDragHelper
    {
        /// <summary>
        /// The type of this container chooses the branch in SaveDragInfo, DetachData and
        /// RollbackDetach. ListBox is tested first and Canvas before Panel, because a Canvas is
        /// also a Panel; for any other type those methods do nothing.
        /// </summary>
        public UIElement DraggedParent
        {
            get { return _draggedParent; }
            set { this._draggedParent = value; }
        }

        public IDataWrapper DataWraper
        {
            get { return _datawraper; }
        }

        public bool IsSupportFileDrop
        {
            set { this._isSupportFileDrop = value; }
        }

        public List<Type> SupportedTypes
        {
            // IsValidDataObject reads this list. An empty list accepts any data, and matching uses
            // the exact runtime type, so a subclass or an implemented interface does not count.
            get { return _supportedType; }
            set
            {
                _supportedType = value;
            }
        }

        public DragVisualType DragVisualStyle
        {
            get { return _visualType; }
            set { _visualType = value; }
        }

        public bool IsForwardDragEvent
        {
            get { return _isForwardDragEvent; }
            set { _isForwardDragEvent = value; }
        }

        public bool IsDetachWhenDrag
        {
            get { return _isDetachWhenDrag; }
            set { _isDetachWhenDrag = value; }
        }

        public DragDropEffects SupportedEffects
        {
            get { return _effects; }
            set { _effects = value; }
        }

        /// <summary>
        /// The default panel is configured by CustomPanelSetting, which runs in the constructor
        /// before any setter can run. A panel assigned here later therefore keeps its own settings.
        /// </summary>
        public Panel DraggedElementsPanel
        {
            get { return _draggedElementsPanel; }
            set { _draggedElementsPanel = value; }
        }

        public bool PrepareOwnVisual
        {
            get { return _prepareOwnVisual; }
            set { _prepareOwnVisual = value; }
        }

        public bool PrepareOwnData
        {
            get { return _prepareOwnData; }
            set { _prepareOwnData = value; }
        }

        public bool CancelDrag
        {
            get { return this._cancelDrag; }
            set { this._cancelDrag = value; }
        }

        public bool CancelDragCounter { get => m_cancelDragCounter; set => m_cancelDragCounter = value; }
        public bool CancelDragEffectVisual { get => m_cancelDragEffectVisual; set => m_cancelDragEffectVisual = value; }
        protected DataWrapper _datawraper = new DataWrapper();
        protected UIElement _draggedParent;
        /// <summary>
        /// The ListBox found from the element the drag started on, which can be a list box nested
        /// inside DraggedParent. When it differs from DraggedParent, DetachData and RollbackDetach
        /// edit it instead.
        /// </summary>
        protected UIElement _draggedSource;
        protected bool _isSupportFileDrop = false;
        /// <summary>
        /// Holds one index per dragged item, in the order the items came in, or one child index for
        /// a plain panel. IndexOf gives -1 for an item that is not found, and each SaveDragInfo
        /// call clears the list first.
        /// </summary>
        private List<int> _draggeditemIndexArray = new List<int>();
        protected List<Type> _supportedType = new List<Type>();
        protected DragVisualType _visualType = DragVisualType.PopupWindow;
        protected bool _isForwardDragEvent = false;
        protected bool _isDetachWhenDrag = true;
        private DragDropEffects _effects = DragDropEffects.Move;
        private Panel _draggedElementsPanel = new LayeredStackPanel();
        protected bool _prepareOwnVisual = false;
        protected bool _prepareOwnData = false;
        protected bool _cancelDrag = false;
        private bool m_cancelDragCounter;
        private bool m_cancelDragEffectVisual;
        /// <summary>
        /// The pointer position relative to the Canvas when the drag began. RollbackDetach puts the
        /// visual's left and top at this point, so the top-left corner of the restored element
        /// lands where the pointer was.
        /// </summary>
        private Point _canvasPos;

        /// <summary>
        /// A virtual call from a constructor runs a derived override before the derived constructor
        /// body has run, so an override of CustomPanelSetting cannot depend on fields that the body
        /// sets.
        /// </summary>
        public BasedDragHelper()
        {
            this.CustomPanelSetting();
        }

        /// <summary>
        /// Called when a drag starts with the dragged item or list of items, so that a later
        /// rollback can restore their positions.
        /// </summary>
        public virtual void SaveDragInfo(object draggedElement, MouseEventArgs e)
        {
            // Clearing first means a rollback never sees indexes left over from an earlier drag.
            this._draggeditemIndexArray.Clear();
            if (this._draggedParent is ListBox)
            {
                ListBox draggedParent = null;
                // Falls back to DraggedParent when no ListBox is found from the event's original
                // source.
                ListBox draggSource = CommonOperation.FindAncestor(typeof(ListBox), e.OriginalSource as UIElement) as ListBox;
                if (draggSource != null)
                    this._draggedSource = draggSource;
                else
                    this._draggedSource = this._draggedParent;
                draggedParent = this._draggedSource as ListBox;
                // For a bound list box the indexes are positions in the underlying source (a
                // collection view's SourceCollection), which is the list that DetachData and
                // RollbackDetach edit, not the view order.
                if (draggedParent.ItemsSource != null)
                {
                    IList list = null;
                    if (draggedParent.ItemsSource is ICollectionView)
                    {
                        ICollectionView temp = draggedParent.ItemsSource as ICollectionView;
                        list = temp.SourceCollection as IList;
                    }
                    else if (draggedParent.ItemsSource is IList)
                        list = draggedParent.ItemsSource as IList;

                    // A multi-item drag arrives as an IList, and each item's index is saved in
                    // that list's order. Example: dragging [d, b] out of [a, b, c, d] saves [3,
                    // 1].
                    if (draggedElement is IList)
                    {
                        IList dragDataList = draggedElement as IList;
                        foreach (object dragedData in dragDataList)
                            _draggeditemIndexArray.Add(list.IndexOf(dragedData));
                    }
                    else
                        this._draggeditemIndexArray.Add(list.IndexOf(draggedElement));
                }
                else
                {
                    if (draggedElement is IList)
                    {
                        IList dragDataList = draggedElement as IList;
                        foreach (object dragedData in dragDataList)
                            _draggeditemIndexArray.Add(draggedParent.Items.IndexOf(dragedData));
                    }
                    else
                        this._draggeditemIndexArray.Add(draggedParent.Items.IndexOf(draggedElement));
                }
            }
            else if (this._draggedParent is Canvas)
                this._canvasPos = e.GetPosition(this._draggedParent);
            else if (this._draggedParent is Panel)
                this._draggeditemIndexArray.Add((this._draggedParent as Panel).Children.IndexOf(draggedElement as UIElement));
        }

        /// <summary>
        /// The wrapper instance is reused for every drag and is also exposed through DataWraper.
        /// The format name is the wrapper's full type name, so the drop side has to request the
        /// data under that same string.
        /// </summary>
        public virtual IDataObject PackDragData(object draggedElement, UIElement draggedElementVisual)
        {
            this._datawraper.Data = draggedElement;
            this._datawraper.Visual = draggedElementVisual;
            DataObject retObject = new DataObject();
            retObject.SetData(this._datawraper.GetType().ToString(), this._datawraper);
            return retObject;
        }

        public virtual object PrepareDraggedData()
        {
            return null;
        }

        public virtual UIElement PrepareDraggedVisual()
        {
            return null;
        }

        /// <summary>
        /// A list passes only if each element's exact type is in SupportedTypes, and an empty list
        /// passes. Example with SupportedTypes = [string]: ["a", "b"] gives true, while ["a", 1]
        /// gives false at the second element.
        /// </summary>
        public virtual bool IsValidDataObject(object data)
        {
            if (this.SupportedTypes.Count == 0)
                return true;
            bool isSupported = false;
            if (data is IList)
            {
                IList list = data as IList;
                foreach (object oneData in list)
                {
                    isSupported = this.SupportedTypes.Contains(oneData.GetType());
                    if (!isSupported)
                        return false;
                }
            }
            else
                return this.SupportedTypes.Contains(data.GetType());
            return true;
        }

        /// <summary>
        /// Reverses a detach when the drop does not complete, using what SaveDragInfo recorded. The
        /// Canvas and Panel branches reinsert the visual from the wrapper, and reading
        /// DataWrapper.Visual throws if PackDragData never set it.
        /// </summary>
        public virtual void RollbackDetach(object sourceData)
        {
            if (this._draggedParent is ListBox)
            {
                ListBox draggedParent;

                if (this._draggedParent != this._draggedSource)
                    draggedParent = this._draggedSource as ListBox;
                else
                    draggedParent = this._draggedParent as ListBox;
                // An empty index list means SaveDragInfo recorded nothing, so nothing is restored.
                if (draggedParent.ItemsSource != null && this._draggeditemIndexArray.Count != 0)
                {
                    IList list = null;
                    if (draggedParent.ItemsSource is ICollectionView)
                    {
                        ICollectionView temp = draggedParent.ItemsSource as ICollectionView;
                        list = temp.SourceCollection as IList;
                    }
                    else if (draggedParent.ItemsSource is IList)
                        list = draggedParent.ItemsSource as IList;

                    if (sourceData is IList)
                    {
                        IList ds = sourceData as IList;
                        // If the number of items differs from the number of saved indexes, nothing
                        // is restored rather than pairing items with the wrong positions.
                        if (ds.Count != _draggeditemIndexArray.Count)
                            return;
                        // Inserting in ascending saved-index order rebuilds the positions, in
                        // whatever order the items were selected. Example: removing b(1) and d(3)
                        // from [a,b,c,d] leaves [a,c]. Inserting b at 1 gives [a,b,c], then d at 3
                        // gives [a,b,c,d]. An index beyond Count is appended instead, which avoids
                        // an out-of-range Insert.
                        foreach (int i in Enumerable.Range(0, _draggeditemIndexArray.Count).OrderBy(k => _draggeditemIndexArray[k]))
                        {
                            if (_draggeditemIndexArray[i] > list.Count)
                                list.Add(ds[i]);
                            else
                                list.Insert(_draggeditemIndexArray[i], ds[i]);
                        }
                    }
                    else
                        list.Insert(_draggeditemIndexArray[0], sourceData);
                }
                else if (draggedParent.Items != null && this._draggeditemIndexArray.Count != 0)
                {
                    if (sourceData is IList)
                    {
                        IList ds = sourceData as IList;
                        if (ds.Count != _draggeditemIndexArray.Count)
                            return;
                        // Uses the same ascending-index reinsertion as the bound case, applied to
                        // the Items of an unbound list box.
                        foreach (int i in Enumerable.Range(0, _draggeditemIndexArray.Count).OrderBy(k => _draggeditemIndexArray[k]))
                        {
                            if (_draggeditemIndexArray[i] > draggedParent.Items.Count)
                                draggedParent.Items.Add(ds[i]);
                            else
                                draggedParent.Items.Insert(_draggeditemIndexArray[i], ds[i]);
                        }
                    }
                    else
                        draggedParent.Items.Insert(_draggeditemIndexArray[0], sourceData);
                }
            }
            else if (this._draggedParent is Canvas)
            {
                (this._draggedParent as Canvas).Children.Add(_datawraper.Visual);
                // Puts the visual back on the Canvas at the saved pointer position.
                Canvas.SetLeft(_datawraper.Visual, _canvasPos.X);
                Canvas.SetTop(_datawraper.Visual, _canvasPos.Y);
            }
            else if (this._draggedParent is Panel)
                (this._draggedParent as Panel).Children.Insert(_draggeditemIndexArray[0], _datawraper.Visual);
        }

        /// <summary>
        /// Removes dragged items from the container that SaveDragInfo resolved, so SaveDragInfo is
        /// expected to have run first.
        /// </summary>
        public virtual void DetachData(object detachedObject)
        {
            if (this._draggedParent is ListBox)
            {
                ListBox draggedParent;

                if (this._draggedParent != this._draggedSource)
                    draggedParent = this._draggedSource as ListBox;
                else
                    draggedParent = this._draggedParent as ListBox;
                if (draggedParent.ItemsSource != null)
                {
                    IList list = null;
                    if (draggedParent.ItemsSource is ICollectionView)
                    {
                        ICollectionView temp = draggedParent.ItemsSource as ICollectionView;
                        list = temp.SourceCollection as IList;
                    }
                    else if (draggedParent.ItemsSource is IList)
                        list = draggedParent.ItemsSource as IList;
                    // A bound source has to raise collection-change notifications so the list box
                    // shows the removal. Otherwise this throws, including when the source is not
                    // an IList at all, since list is then null.
                    if (list is System.Collections.Specialized.INotifyCollectionChanged)
                    {
                        if (detachedObject is IList)
                        {
                            IList detachDataList = detachedObject as IList;
                            List<object> realRemoveDataList = new List<object>();
                            // Count is read once, so the loop covers the items that were in the
                            // dragged list when removal began.
                            int count = detachDataList.Count;
                            for (int i = 0; i < count; i++)
                            {
                                object removeobj = detachDataList[i];
                                list.Remove(removeobj);
                                realRemoveDataList.Add(removeobj);
                            }
                            detachedObject = realRemoveDataList;
                        }
                        else
                            list.Remove(detachedObject);
                    }
                    else
                        throw new Exception("Source data don't implement INotifyCollectionChange!!!.");
                }
                else if (draggedParent.Items != null)
                {
                    if (detachedObject is IList)
                    {
                        IList detachDataList = detachedObject as IList;
                        List<object> realRemoveDataList = new List<object>();
                        int count = detachDataList.Count;
                        for (int i = 0; i < count; i++)
                        {
                            object removeobj = detachDataList[i];
                            draggedParent.Items.Remove(removeobj);
                            realRemoveDataList.Add(removeobj);
                        }
                        detachedObject = realRemoveDataList;
                    }
                    else
                        draggedParent.Items.Remove(detachedObject);
                }
            }
            else if (this._draggedParent is Canvas)
                (this._draggedParent as Panel).Children.Remove(detachedObject as UIElement);
            else if (this._draggedParent is Panel)
                (this._draggedParent as Panel).Children.Remove(detachedObject as UIElement);
        }

        /// <summary>
        /// Only a ContentPresenter parent is handled: clearing its Content detaches the element
        /// from it, and any other parent is left unchanged.
        /// </summary>
        private void RemoveVisualFromParent(UIElement uie)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(uie);
            DependencyObject parent2 = LogicalTreeHelper.GetParent(uie);
            if (parent is ContentPresenter)
                (parent as ContentPresenter).Content = null;
        }

        /// <summary>
        /// Sets offsets and rotation steps of 10 on the default LayeredStackPanel and shows at most
        /// 10 items. The panel is reached through an as-cast, so it must still be a
        /// LayeredStackPanel when this runs.
        /// </summary>
        public virtual void CustomPanelSetting()
        {
            LayeredStackPanel stackPanel = this._draggedElementsPanel as LayeredStackPanel;
            stackPanel.HorizontalItemOffset = 10.0;
            stackPanel.VerticalItemOffset = 10.0;
            stackPanel.ItemRotateAngleOffset = 10.0;
            stackPanel.NumberOfItemsToShow = 10;
        }
    }
}
