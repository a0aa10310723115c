/*
 * Handles the drop side for a ListBox target. UnpackDropData works out an insertion index, moving
 * it one past an item when the pointer is in that item's second half, or records the pointer
 * position on a Canvas. AttachData then inserts the dropped data there in the bound source
 * collection or in Items, and SwapData reorders items within the same list box. The index is kept
 * in _dropTargetItemIndex, where -1 means append at the end, so UnpackDropData has to run before
 * AttachData or SwapData for each drop. The hook region adapts these methods for a provider-tree
 * helper and turns dragged search results or dropped files into transfer source data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Threading;

namespace Connect
{
    public class BasedDropHelper : IDropHelper
    {
        public bool IsSupportFileDrop
        {
            get{return this._isSupportFileDrop;}
            set { this._isSupportFileDrop = value; }
        }

        public UIElement TargetParent
        {
            get { return _targetParent; }
            set { this._targetParent = value; }
        }

        public IDataWrapper DataWraper
        {
            get { return _datawraper; }
        }

        public bool IsCancelPreview
        {
            get { return _isCancelPreview; }
            set { _isCancelPreview = value; }
        }

        public List<Type> SupportedTypes
        {
            get { return _supportedType; }
            set
            {
                _supportedType = value;
            }
        }

        public bool IsForwardDragEvent
        {
            get { return _isForwardDragEvent; }
            set { _isForwardDragEvent = value; }
        }

        public bool IsSwapWithin
        {
            get { return this._isDropWithinOnly; }
            set { this._isDropWithinOnly = value; }
        }

        protected UIElement _targetParent;
        private bool _isSupportFileDrop = false;
        /// <summary>
        /// The insertion position in the target's source list or Items. It keeps its value between
        /// drops until UnpackDropData or SwapData changes it.
        /// </summary>
        protected int _dropTargetItemIndex = 0;
        protected DataWrapper _datawraper = new DataWrapper();
        protected List<Type> _supportedType = new List<Type>();
        protected bool _isCancelPreview = false;
        protected bool _isDropWithinOnly = false;
        /// <summary>
        /// True when the pointer is in the first half of the item under it. UnpackDropData resets
        /// it to true after using it.
        /// </summary>
        protected bool _isHalfItem = true;
        protected bool _isTextDrop = false;
        /// <summary>
        /// The list box actually under the pointer, which can be nested inside TargetParent.
        /// AttachData prefers it when it differs from TargetParent.
        /// </summary>
        protected object _targetElement = null;
        private Point _canvasPos;
        private bool _isForwardDragEvent = false;

        public BasedDropHelper()
        {
        }

        public virtual bool UnpackDropData(IDataObject obj, DragEventArgs e)
        {
            // Used only in the Canvas branch; the ListBox branch measures again relative to the
            // list box it finds.
            Point pos = e.GetPosition(this._targetParent);
            if (this._targetParent is ListBox)
            {
                ListBox listbox = CommonOperation.FindAncestor(typeof(ListBox), e.OriginalSource as UIElement) as ListBox;
                if (listbox == null)
                    listbox = this._targetParent as ListBox;
                pos = e.GetPosition(listbox);
                _targetElement = listbox;
                // Null when the pointer is over empty space rather than an item, which leads to an
                // index of -1.
                ListBoxItem item = CommonOperation.FindAncestor(typeof(ListBoxItem), e.OriginalSource as UIElement) as ListBoxItem;
                if (item != null)
                {
                    Point itemPoint = e.GetPosition(item);
                    this._isHalfItem = CommonOperation.IsInFirstHalf(item, itemPoint, false);
                }
                if (listbox.ItemsSource != null)
                {
                    IList dataList = GetSourceList(listbox);
                    // For a bound list box the index is taken in the same source list that
                    // AttachData edits, falling back to Items when that source is not an IList.
                    if(item !=null)
                        _dropTargetItemIndex = (dataList ?? listbox.Items).IndexOf(item.Content);
                    else
                        _dropTargetItemIndex = -1;
                }
                else
                {
                    if(item !=null)
                        _dropTargetItemIndex = listbox.Items.IndexOf(item.Content);
                    else
                        _dropTargetItemIndex = -1;
                }
                // A drop in the second half inserts after the item. Example: the lower half of
                // item 2 gives index 3. _isHalfItem only changes when an item was found and is
                // reset here, so a drop outside any item keeps -1.
                if (!_isHalfItem)
                {
                    _dropTargetItemIndex++;
                    _isHalfItem = true;
                }
            }
            else if (this._targetParent is Canvas)
                this._canvasPos = pos;
            else if (this._targetParent is Panel)
            {
                // nothing to do
            }
            return true;
        }

        /// <summary>
        /// Returns false when no list box can be resolved, or when an unbound list box has no
        /// Items. Targets that are not a ListBox return true without any change.
        /// </summary>
        public virtual bool AttachData(object attachedObject)
        {
            if (this.TargetParent is ListBox)
            {
                ListBox targetParent;
                if (_targetElement != null && this.TargetParent != _targetElement)
                    targetParent = _targetElement as ListBox;
                else
                    targetParent = this.TargetParent as ListBox;
                if (targetParent == null)
                    return false;
                if (targetParent.ItemsSource != null)
                {
                    IList list = null;
                    // Editing the view's SourceCollection lets the view update from its source.
                    if (targetParent.ItemsSource is CollectionView)
                        list = ((targetParent.ItemsSource as CollectionView).SourceCollection) as IList;
                    else if (targetParent.ItemsSource is IList)
                        list = targetParent.ItemsSource as IList;
                    
                    // The source has to notify of changes so the list box shows the insert;
                    // otherwise this throws, and a source that is not an IList leaves list null
                    // and throws as well.
                    if (list is System.Collections.Specialized.INotifyCollectionChanged)
                    {
                        if (_dropTargetItemIndex >= 0)
                        {
                            if (attachedObject is IList)
                            {
                                IList attachDataList = attachedObject as IList;
                                for (int i = 0; i < attachDataList.Count; i++)
                                {
                                    // Dropped items take consecutive positions from the drop index
                                    // and keep their order. Example: index 1 into [a, b, c] with
                                    // [x, y] gives [a, x, y, b, c]; positions at or past the end
                                    // are appended.
                                    if (_dropTargetItemIndex + i >= list.Count)
                                        list.Add(attachDataList[i]);
                                    else
                                        list.Insert(_dropTargetItemIndex + i, attachDataList[i]);
                                }
                            }
                            else
                            {
                                // An index equal to Count still goes through Insert, which places
                                // the item at the end.
                                if (_dropTargetItemIndex > list.Count)
                                    list.Add(attachedObject);
                                else
                                    list.Insert(_dropTargetItemIndex, attachedObject);
                            }
                        }
                        else
                        {
                            // An index of -1 appends everything at the end.
                            if (attachedObject is IList)
                            {
                                foreach (object item in (IList)attachedObject)
                                    list.Add(item);
                            }
                            else
                                list.Add(attachedObject);
                        }
                    }
                    else
                        throw new Exception("Target data don't implement INotifyCollectionChange!!!.");
                }
                else if (targetParent.Items != null)
                {
                    // Without a source, items are inserted into Items directly, from the drop
                    // index upward.
                    if (_dropTargetItemIndex >= 0)
                    {
                        if (attachedObject is IList)
                        {
                            IList attachDataList = attachedObject as IList;
                            for (int i = 0; i < attachDataList.Count; i++)
                                targetParent.Items.Insert(_dropTargetItemIndex + i, attachDataList[i]);
                        }
                        else
                            targetParent.Items.Insert(_dropTargetItemIndex, attachedObject);
                    }
                    else
                    {
                        if (attachedObject is IList)
                        {
                            IList attachDataList = attachedObject as IList;
                            for (int i = 0; i < attachDataList.Count; i++)
                                targetParent.Items.Add(attachDataList[i]);
                        }
                        else
                            targetParent.Items.Add(attachedObject);
                    }

                }
                else
                    return false;
            }
            return true;
        }
        
        /// <summary>
        /// Unlike the drag helper, this also accepts an object when any interface its runtime type
        /// implements is in SupportedTypes; base classes are not checked. Example: with [IList]
        /// listed, a List&lt;int&gt; passes through its interface.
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
                    if (!this.SupportedTypes.Contains(oneData.GetType()))//如果不包含此类型
                    {
                        Type[] types = oneData.GetType().GetInterfaces();
                        foreach (Type t1 in types)
                        {
                            Type type = t1;
                            if (this.SupportedTypes.Contains(type))//如果它的接口包含此类型
                                isSupported = true;
                        }
                    }
                    else
                        isSupported = true;
                    if (!isSupported)
                        return false;
                    // Resetting the flag for each element stops one element's match from carrying
                    // over to the next.
                    isSupported = false;
                }
            }
            else
            {
                if (this.SupportedTypes.Contains(data.GetType()))
                    isSupported = true;
                else
                {
                    Type[] types = data.GetType().GetInterfaces();
                    foreach (Type t1 in types)
                    {
                        Type type = t1;
                        if (this.SupportedTypes.Contains(type))
                            isSupported = true;
                    }
                }
                return isSupported;
            }
            return true;
        }

        /// <summary>
        /// The list a bound list box edits: a collection view's source collection, else the items
        /// source itself; null when that is no IList.
        /// </summary>
        private static IList GetSourceList(ListBox listbox)
        {
            CollectionView view = listbox.ItemsSource as CollectionView;
            return ((view != null) ? view.SourceCollection : listbox.ItemsSource) as IList;
        }

        public virtual void ModifySourceData(object data)
        {
        }

        #region Hooks of the provider-tree drop helper
        /// <summary>
        /// The insertion index for the drop, as UnpackDropData resolves it.
        /// </summary>
        public virtual int GetDropIndex(DragEventArgs e)
        {
            // Called for its side effects, which also refresh _targetElement and the Canvas
            // position just as a full unpack would.
            UnpackDropData(e.Data, e);
            return _dropTargetItemIndex;
        }

        public virtual object GetDraggedOverObject(DragEventArgs e)
        {
            return e.OriginalSource;
        }

        /// <summary>
        /// Maps the tree helper's effect check onto the type check.
        /// </summary>
        public virtual bool UpdateEffects(object data, DragEventArgs e)
        {
            return IsValidDataObject(data);
        }

        /// <summary>
        /// Maps the tree helper's drop onto AttachData.
        /// </summary>
        public virtual bool HandleDrop(object data, DragEventArgs e)
        {
            return AttachData(data);
        }

        /// <summary>
        /// The dragged search results as transfer data, or null when the data is not all results.
        /// </summary>
        public Transfers.ISourceData GetTransfersSourceData(object data)
        {
            // A single search result is wrapped in a one-element array. Other data has to be a
            // non-empty enumerable made up only of search results, so a string gives null because
            // its characters are not results.
            IEnumerable items = (data is Providers.ISearchResultViewModel) ? new object[] { data } : data as IEnumerable;
            if (items == null || !items.Cast<object>().Any() || !items.Cast<object>().All(item => item is Providers.ISearchResultViewModel))
                return null;
            return new Transfers.FileSourceData(items.Cast<Providers.ISearchResultViewModel>());
        }

        /// <summary>
        /// As above; files dropped from outside the program are taken as items of the local file system.
        /// </summary>
        public Transfers.ISourceData GetTransfersSourceData(object data, DragEventArgs e)
        {
            // The file-drop path is taken only when there is no in-program data, file drops are
            // enabled and the FileDrop format is present; otherwise this falls back to the
            // single-argument form.
            if (data != null || !IsSupportFileDrop || !e.Data.GetDataPresent(DataFormats.FileDrop))
                return GetTransfersSourceData(data);
            // Each dropped path becomes an item of the local search provider. An existing
            // directory becomes a folder result and any other path becomes a file result.
            Providers.IProvider provider = Providers.SearchProviders.Instance.LocalSearchProvider;
            return new Transfers.FileSourceData(((string[])e.Data.GetData(DataFormats.FileDrop)).Select(path =>
                new Providers.FileSystemItemViewModel(provider, System.IO.Directory.Exists(path) ? new Providers.FileSystemFolderResult(path, provider.Guid) : new Providers.FileSystemResult(path, provider.Guid))));
        }
        #endregion

        /// <summary>
        /// Reorders items within the target list box's own source list, using the index that
        /// UnpackDropData set.
        /// </summary>
        public virtual void SwapData(object swapdata)
        {
            // A multi-item drag: each dragged item that sits before the original target index
            // lowers the index by one, because removing it shifts the target left. Example: moving
            // b and c to index 4 in [a, b, c, d, e] gives index 2, removal leaves [a, d, e], and
            // the result is [a, d, b, c, e].
            if (swapdata is DraggedElementList)
            {
                List<object> swapList = new List<object>();
                IList swapdataList = swapdata as IList;
                IList sourceItemSource = GetSourceList(this.TargetParent as ListBox);
                int targetIndex = _dropTargetItemIndex;
                foreach (object item in swapdataList)
                {
                    swapList.Add(item);
                    int refIndex = sourceItemSource.IndexOf(item);
                    // 修正targetindex
                    if (refIndex < targetIndex)
                        _dropTargetItemIndex--;
                }
                // An index below zero is clamped to 0.
                if (_dropTargetItemIndex <= 0)
                    _dropTargetItemIndex = 0;

                for (int i = 0; i < swapList.Count; i++)
                    sourceItemSource.Remove(swapList[i]);
                for (int i = 0; i < swapList.Count; i++)
                {
                    if (_dropTargetItemIndex + i >= sourceItemSource.Count)
                        sourceItemSource.Add(swapList[i]);
                    else
                    {
                        sourceItemSource.Insert(_dropTargetItemIndex + i, swapList[i]);
                    }
                }
            }
            else
            {
                // A single item uses the same correction. Example: moving a to index 3 in [a, b,
                // c, d] gives index 2, removal leaves [b, c, d], and the result is [b, c, a, d];
                // an index of -1 appends instead.
                if (this.TargetParent is ListBox)
                {
                    IList sourceItemSource = GetSourceList(this.TargetParent as ListBox);
                    //修正targetindex
                    int refIndex = sourceItemSource.IndexOf(swapdata);
                    if (refIndex < _dropTargetItemIndex)
                        _dropTargetItemIndex--;

                    sourceItemSource.Remove(swapdata);
                    if(_dropTargetItemIndex == -1)
                        sourceItemSource.Add(swapdata);
                    else
                        sourceItemSource.Insert(_dropTargetItemIndex, swapdata);
                }
            }
        }
    }
}
