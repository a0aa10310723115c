/*
 * Runs drag and drop for WPF elements that carry attached IDragHelper and IDropHelper objects,
 * keeping the drag in progress in one shared set of static fields. Setting DragHelper hooks mouse
 * handlers on a source. A left press records the pressed element and grab offset, and a move past
 * the system drag distance calls StartDrag. StartDrag gathers the dragged data, picks Move or
 * Copy, builds an adorner or popup visual and blocks in DragDrop.DoDragDrop. Setting DropHelper
 * hooks preview drag handlers on a target: DragEnter caches the target's helper, UpdateEffects
 * filters every event, and PreviewDrop swaps, moves or copies the data through the helpers, after
 * which StartDrag tears down the visual, raises DropEnd and rolls back a detach that no drop
 * completed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Documents;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Connect
{
    public static class DragDropManager
    {
        #region Private members
        /// <summary>
        /// Y-offset animation of the latest item added by AddItemToDragAnimatedCanvas; its
        /// Completed event runs da1_Completed.
        /// </summary>
        private static DoubleAnimation _draggingShiftAnimation = null;

        /// <summary>
        /// Mouse position at the left press, relative to the element that raised it;
        /// PreviewMouseMove measures the drag distance from here.
        /// </summary>
        private static Point _startPoint;
        //The position that mouse occur relative to item
        private static Point _offsetPoint;
        /// <summary>
        /// Source element of the current drag, set by StartDrag and exposed through DraggedSource.
        /// </summary>
        private static UIElement _draggedParent = null;
        /// <summary>
        /// Data being dragged. It first holds the pressed element, and StartDrag may replace it
        /// with a DraggedElementList, a helper-prepared object or a selected tree item; it is reset
        /// to null when the drag ends.
        /// </summary>
        private static object _draggedElement;
        /// <summary>
        /// Innermost ListBox under the mouse, recorded by InitDraggedData; while non-null,
        /// CreateDragVisual builds the animation adorner on it instead of on the source.
        /// </summary>
        private static object _nestedDraggedParent = null;
        /// <summary>
        /// Copy made for a Copy drag; PreviewDrop attaches this instead of the original.
        /// </summary>
        private static object _cloneElement;
        /// <summary>
        /// Item count passed to the drag visual: the list count for a DraggedElementList, otherwise
        /// 1.
        /// </summary>
        private static int _elementCount = -1;

        //Visual item that is dragged
        private static UIElement _draggedElementVisual;
        //DragHelper is a helper interface
        private static IDragHelper _currentDragHelper;
        //DropHelper is a helper interface
        private static IDropHelper _currentDropHelper;

        /// <summary>
        /// Arms a drag. It is set on a valid left press and cleared on button up, on a press
        /// outside a list item and when StartDrag begins, so one press starts at most one drag.
        /// </summary>
        private static bool _isMouseDown = true;
        /// <summary>
        /// Set by PreviewDrop when the target helper accepted the data; StartDrag reads it after
        /// the loop for DropEnd and the rollback, then clears it.
        /// </summary>
        private static bool _isDropDone = false;
        /// <summary>
        /// True only while DoDragDrop is running inside StartDrag.
        /// </summary>
        private static bool _isDragging = false;
        /// <summary>
        /// Element that received the left press; moves reported by any other source are ignored, so
        /// a drag starts only where it was pressed.
        /// </summary>
        private static object _triggerStartDragElement = null;

        //Store the adorner layer and adorner
        private static AdornerLayer _adornerLayer = null;
        /// <summary>
        /// Only one of _dragAdorner and _dragWindow is built per drag, depending on _visualType;
        /// _daAdorner holds the fly-in snapshots made by InitDraggedVisual.
        /// </summary>
        private static DragAdorner _dragAdorner = null;
        private static DragAnimationAdorner _daAdorner = null;
        private static DragWindow _dragWindow = null;

        /// <summary>
        /// Window AllowDrop value saved when an adorner visual is created and restored by
        /// DestroyDragVisual.
        /// </summary>
        private static bool _backupAllowDrop = false;
        /// <summary>
        /// Visual style of the current drag, copied from the drag helper in StartDrag; the show,
        /// hide and destroy code all branch on it.
        /// </summary>
        private static DragVisualType _visualType = DragVisualType.Adorner;

        /// <summary>
        /// Last target element and event args seen in PreviewDragOver, published for code outside
        /// this class.
        /// </summary>
        public static object CurrentSender;
        public static DragEventArgs CurrentDragEventArgs;

        /// <summary>
        /// True when the data came from InitDraggedData or from a list returned by
        /// PrepareDraggedData; when false, InitDraggedVisual asks the helper for the visual.
        /// </summary>
        private static bool _isInitSuccess = false;
        /// <summary>
        /// Window hosting the source. It is resolved when a drag helper is attached and re-resolved
        /// in StartDrag when it no longer contains the source.
        /// </summary>
        private static Window _currentWindow = null;
        private static ScrollViewer _currentScrollViewer = null;

        private static DoubleAnimation _DraggingAnime = null;
        #endregion

        #region Define events
        //Defined events
        public static event DragDropEventHandler DragBegin = null;
        /// <summary>
        /// DragBegin fires just before DoDragDrop with the chosen effect; DropEnd fires after the
        /// loop with the drop result and an effect of None.
        /// </summary>
        public static event DragDropEventHandler DropEnd = null;
        #endregion

        #region Constructor
        /// <summary>
        /// Builds a shared animation that runs from 0.25 to 0.75 in two seconds, reverses and
        /// repeats forever, so one full cycle takes four seconds.
        /// </summary>
        static DragDropManager()
        {
            _DraggingAnime = new DoubleAnimation(0.75, new Duration(TimeSpan.FromMilliseconds(2000)));
            _DraggingAnime.From = 0.25;
            _DraggingAnime.AutoReverse = true;
            _DraggingAnime.RepeatBehavior = RepeatBehavior.Forever;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// DraggedSource is a read-only property, it will get the root source parent where dragged element is
        /// </summary>
        public static object DraggedSource
        {
            // Returns the source of the current drag, or of the last drag after it ends, since
            // StartDrag never clears it.
            get
            { return _draggedParent; }
        }

        public static bool IsDragging
        {
            get { return _isDragging; }
        }
        #endregion

        #region Dependency properties
        /// <summary>
        /// Attaching a non-null IDragHelper makes the element a drag source; see
        /// OnDragHelperChanged.
        /// </summary>
        public static readonly DependencyProperty DragHelperProperty =
            DependencyProperty.RegisterAttached("DragHelper",
                typeof(IDragHelper),
                typeof(DragDropManager),
                new FrameworkPropertyMetadata(new PropertyChangedCallback(OnDragHelperChanged)));

        /// <summary>
        /// Attaching a non-null IDropHelper makes the element a drop target and turns on AllowDrop;
        /// see OnDropHelperChanged.
        /// </summary>
        public static readonly DependencyProperty DropHelperProperty =
            DependencyProperty.RegisterAttached("DropHelper",
            typeof(IDropHelper),
            typeof(DragDropManager),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(OnDropHelperChanged)));
        #endregion

        #region Property setter & getter
        public static IDragHelper GetDragHelper(DependencyObject obj)
        {
            // Returns null when no helper is attached; callers such as PreviewMouseMove use the
            // result without a null check, so only elements with a helper should reach them.
            return (obj.GetValue(DragHelperProperty) as IDragHelper);
        }

        public static void SetDragHelper(DependencyObject obj, IDragHelper value)
        {
            obj.SetValue(DragHelperProperty, value);
        }

        public static IDropHelper GetDropHelper(DependencyObject obj)
        {
            return (IDropHelper)obj.GetValue(DropHelperProperty);
        }

        public static void SetDropHelper(DependencyObject obj, IDropHelper value)
        {
            obj.SetValue(DropHelperProperty, value);
        }
        #endregion

        #region Dependency properties changed
        /// <summary>
        /// Handlers are hooked only on a change from null to a helper and unhooked only on a change
        /// back to null. Swapping one helper for another keeps the handlers and does not set
        /// DraggedParent on the new helper, while the window lookup runs on every change.
        /// </summary>
        private static void OnDragHelperChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            //Get the root parent window
            _currentWindow = Window.GetWindow(obj);
            if (_currentWindow == null)
                _currentWindow = CommonOperation.FindAncestor(typeof(Window), obj as UIElement) as Window;

            // obj must be a UIElement whenever a helper is set or cleared, since parent is
            // dereferenced without a check.
            UIElement parent = obj as UIElement;
            //Register the event handler
            if (e.NewValue != null && e.OldValue == null)
            {
                parent.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(SourceElement_PreviewMouseLeftButtonDown);
                parent.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(SourceElement_PreviewMouseLeftButtonUp);
                parent.PreviewMouseMove += new MouseEventHandler(SourceElement_PreviewMouseMove);

                IDragHelper dragHelper = e.NewValue as IDragHelper;
                // Gives the helper its owning element, so PreviewDrop can compare it with a
                // target's TargetParent for in-place swaps.
                dragHelper.DraggedParent = parent;
            }
            //Unregister the event handler
            else if (e.NewValue == null && e.OldValue != null)
            {
                // Removing a freshly created delegate works because delegates to the same static
                // method compare equal.
                parent.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(SourceElement_PreviewMouseLeftButtonUp);
                parent.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(SourceElement_PreviewMouseLeftButtonDown);
                parent.PreviewMouseMove -= new MouseEventHandler(SourceElement_PreviewMouseMove);

            }
        }

        /// <summary>
        /// Releasing the button disarms the drag, so later moves without a new press do nothing.
        /// </summary>
        static void SourceElement_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _isMouseDown = false;
        }

        /// <summary>
        /// Follows the same null-to-value rule as OnDragHelperChanged. Only the first helper hooks
        /// the four preview drag events and sets AllowDrop, and clearing it unhooks them and sets
        /// AllowDrop back to false.
        /// </summary>
        private static void OnDropHelperChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            UIElement parent = obj as UIElement;
            if (e.NewValue != null && e.OldValue == null)
            {
                parent.PreviewDragEnter += new DragEventHandler(DropTarget_PreviewDragEnter);
                parent.PreviewDragOver += new DragEventHandler(DropTarget_PreviewDragOver);
                parent.PreviewDragLeave += new DragEventHandler(DropTarget_PreviewDragLeave);
                parent.PreviewDrop += new DragEventHandler(DropTarget_PreviewDrop);
                parent.AllowDrop = true;

                IDropHelper dropHelper = e.NewValue as IDropHelper;
                dropHelper.TargetParent = parent;
            }
            else if (e.NewValue == null && e.OldValue != null)
            {
                parent.PreviewDragEnter -= new DragEventHandler(DropTarget_PreviewDragEnter);
                parent.PreviewDragOver -= new DragEventHandler(DropTarget_PreviewDragOver);
                parent.PreviewDragLeave -= new DragEventHandler(DropTarget_PreviewDragLeave);
                parent.PreviewDrop -= new DragEventHandler(DropTarget_PreviewDrop);
                parent.AllowDrop = false;
            }
        }
        #endregion

        #region Trigger source element event handler
        /// <summary>
        /// Init the start point and offset point when mouse down on source elemenet
        /// </summary>
        private static void SourceElement_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Nearest ListBoxItem above the element directly under the mouse; it is null when the
            // press lands on empty space or anywhere outside an item.
            ListBoxItem RootSourceElement = CommonOperation.FindAncestor(typeof(ListBoxItem),
                e.MouseDevice.DirectlyOver as UIElement) as ListBoxItem;

            if (sender is ListBox)
            {
                //The mouse is out side of a valid list item
                if (RootSourceElement == null)
                {
                    _isMouseDown = false;
                    return;
                }

                // Offset of the press inside the item, so the drag visual keeps the point where
                // the item was grabbed under the cursor; pressing 30 px right and 10 px down in an
                // item keeps the visual at the cursor minus (30, 10).
                _offsetPoint = e.GetPosition(RootSourceElement);
            }
            else if (sender is TreeView)
            {
                // Tree sources use a fixed 15 by 15 offset; other sources keep whatever offset the
                // previous press left.
                _offsetPoint.Y = 15;
                _offsetPoint.X = 15;
            }

            // e.Source is stored as the provisional dragged element. Panel sources keep it as the
            // visual, while list and tree sources replace it in InitDraggedData.
            _draggedElement = e.Source;
            _startPoint = e.GetPosition(e.Source as UIElement);
            _triggerStartDragElement = sender;
            _isMouseDown = true;
        }

        /// <summary>
        /// Watch the position of the mouse and show feedback. Trigger the start drag event when distance between mouse current position and the mouse down position is over a looked up value.
        /// </summary>
        private static void SourceElement_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // A move only counts while the button is down, the press armed a drag, and the move
            // arrives at the same source that saw the press.
            if (e.LeftButton == MouseButtonState.Pressed
                && _isMouseDown
                && _triggerStartDragElement == sender)
            {
                IDragHelper dragHelper = GetDragHelper(sender as DependencyObject);
                // Lets the helper veto the start of a drag.
                if (dragHelper.CancelDrag)
                    return;
                Point pos = e.GetPosition(e.Source as UIElement);
                // Either axis past its system minimum starts the drag; with a horizontal minimum
                // of 4, a press at (10, 10) and a move to (15, 11) gives 5 > 4, so StartDrag runs.
                if (Math.Abs(pos.X - _startPoint.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(pos.Y - _startPoint.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    StartDrag(sender as UIElement, e);
                }
            }
        }
        #endregion Trigger source element event handler

        #region Drop target element event handler
        /// <summary>
        /// Inner private DragDrop implement
        /// </summary>
        private static void DropTarget_PreviewDrop(object sender, System.Windows.DragEventArgs e)
        {
            // Hides the drag visual before the drop is handled, so it does not stay over the
            // target while the helpers update the data.
            switch (_visualType)
            {
                case DragVisualType.Adorner:
                    if (_dragAdorner != null)
                        _dragAdorner.Visibility = Visibility.Hidden;
                    break;
                case DragVisualType.PopupWindow:
                    if (_dragWindow != null)
                        _dragWindow.Visibility = Visibility.Hidden;
                    break;
            }

            bool sameTarget = false;
            // A rejected drop attaches nothing, so StartDrag rolls back a move detached at drag
            // start. The event is only marked handled when the helper does not forward drag events.
            if (!UpdateEffects(sender, e))
            {
                if (!_currentDropHelper.IsForwardDragEvent)
                    e.Handled = true;
                return;
            }

            // Helper of the element receiving the drop; _currentDropHelper comes from the last
            // DragEnter.
            IDropHelper dropHelper = GetDropHelper(sender as DependencyObject);

            #region InternalSwap
            // A swap applies only when the target allows swaps and its TargetParent is the very
            // element the drag came from.
            if (dropHelper.IsSwapWithin)
            {
                if (_currentDragHelper.DraggedParent != dropHelper.TargetParent)
                    sameTarget = false;
                else
                    sameTarget = true;
            }
            #endregion InternalSwap

            // The helper unpacks the transferred data before any swap, attach or detach.
            dropHelper.UnpackDropData(e.Data, e);

            if (dropHelper.IsSwapWithin && sameTarget)
            {
                // With the same source and target, the helper reorders in place and the drop
                // counts as done without a detach or attach.
                dropHelper.SwapData(_draggedElement);
                _isDropDone = true;
            }
            else
            {
                #region Handle move operation
                // The branch follows e.Effects as UpdateEffects just set it, and for this
                // manager's own drags that is the one effect StartDrag allowed; a drag started as
                // Copy has only Copy allowed, so the copy branch runs.
                if ((e.Effects & DragDropEffects.Move) == DragDropEffects.Move)
                {
                    // Data not already detached at drag start is detached here, just before the
                    // attach.
                    if (!_currentDragHelper.IsDetachWhenDrag)
                        _currentDragHelper.DetachData(_draggedElement);
                    // The result of AttachData decides whether the drop counts as done.
                    _isDropDone = dropHelper.AttachData(_draggedElement);
                }
                #endregion Handle move operation

                #region Handle copy operation
                else if ((e.Effects & DragDropEffects.Copy) == DragDropEffects.Copy)
                    _isDropDone = dropHelper.AttachData(_cloneElement);
                #endregion Handle copy operation
            }

            // A failed attach restores what this drop detached (a detach at drag start is restored
            // after the drag loop); a successful one lets the drop helper adjust the source data.
            // Both run after UnpackDropData, so the helper sees the unpacked data first.
            if (!_isDropDone && (e.Effects & DragDropEffects.Move) == DragDropEffects.Move && !_currentDragHelper.IsDetachWhenDrag)
                _currentDragHelper.RollbackDetach(_draggedElement);
            else if (_isDropDone)
                _currentDropHelper.ModifySourceData(_draggedElement);
        }

        /// <summary>
        /// Inner private DragDrop implement
        /// </summary>
        private static void DropTarget_PreviewDragLeave(object sender, System.Windows.DragEventArgs e)
        {
            // Shows or hides the visual according to the drop helper cached by DragEnter, which is
            // not necessarily the helper of the element being left.
            if (_currentDropHelper.IsCancelPreview)
                HideDragVisual();
            else
                ShowDragVisual();

            // Both outcomes mark the event handled unless the helper forwards drag events;
            // UpdateEffects has already set e.Effects and the highlight.
            if (!UpdateEffects(sender, e))
            {
                if (!_currentDropHelper.IsForwardDragEvent)
                    e.Handled = true;
            }
            else
            {
                if (!_currentDropHelper.IsForwardDragEvent)
                    e.Handled = true;
            }
        }

        /// <summary>
        /// Inner private DragDrop implement
        /// </summary>
        private static void DropTarget_PreviewDragOver(object sender, System.Windows.DragEventArgs e)
        {
            // Updated on every over event so outside code can read the current target and args.
            CurrentSender = sender;
            CurrentDragEventArgs = e;

            //In sender and drag data source are the same
            if (sender == DraggedSource)
            {
                // Over its own source, the ScrollViewer around the hovered element is found and
                // passed to CheckScrollable with the pointer position relative to the source.
                _currentScrollViewer = CommonOperation.FindAncestor(typeof(ScrollViewer), e.OriginalSource as UIElement) as ScrollViewer;

                if (_currentScrollViewer != null)
                    CheckScrollable(_currentScrollViewer, e.GetPosition(_draggedParent));
            }

            if (!UpdateEffects(sender, e))
            {
                if (!_currentDropHelper.IsForwardDragEvent)
                    e.Handled = true;
            }
            else
            {
                if (!_currentDropHelper.IsForwardDragEvent)
                    e.Handled = true;
            }
        }

        /// <summary>
        /// Inner private DragDrop implement
        /// </summary>
        private static void DropTarget_PreviewDragEnter(object sender, System.Windows.DragEventArgs e)
        {
            // Caches the target's helper; DragOver, DragLeave and PreviewDrop all read
            // _currentDropHelper, so they rely on a DragEnter having run first.
            _currentDropHelper = GetDropHelper(sender as DependencyObject);

            // A helper with IsCancelPreview hides the drag visual while the pointer is over its
            // element.
            if (_currentDropHelper.IsCancelPreview)
                HideDragVisual();
            else
                ShowDragVisual();

            if (!UpdateEffects(sender, e))
            {
                if (!_currentDropHelper.IsForwardDragEvent)
                    e.Handled = true;
            }
            else
            {
                if (!_currentDropHelper.IsForwardDragEvent)
                    e.Handled = true;
            }
        }
        #endregion

        #region Drag utlity method
        /// <summary>
        /// Start to drag the selected item
        /// </summary>
        /// <param name="DraggedParent">
        /// Defined the root parent element where drag is generated
        /// DraggedParent in fact is the IdragHelper parent
        /// </param>
        private static void StartDrag(UIElement DraggedParent, System.Windows.Input.MouseEventArgs e)
        {
            // Records a Copy drag so the rollback after the loop is skipped, because copies never
            // detach the source.
            bool isSourceCopy = false;

            //Release the mouse is down flag to control drag start
            _isMouseDown = false;
            // Kept for DraggedSource, the visual builders and the event arguments raised after the
            // loop.
            _draggedParent = DraggedParent;

            //Cache the IDragHelper interface of the root source parent
            _currentDragHelper = GetDragHelper(DraggedParent);

            // A helper that prepares its own data skips the built-in ListBox, Panel and TreeView
            // extraction.
            if (_currentDragHelper.PrepareOwnData)
                _isInitSuccess = false;
            else
                _isInitSuccess = InitDraggedData();

            if (!_isInitSuccess)
            {
                // Fallback when extraction is skipped or fails. A list result is wrapped in a
                // DraggedElementList and counts as success; anything else leaves _isInitSuccess
                // false, so the helper also supplies the visual.
                _draggedElement = _currentDragHelper.PrepareDraggedData();

                if (_draggedElement is System.Collections.IList)
                {
                    //If it's a list, support multiselection  
                    DraggedElementList elementList = new DraggedElementList();

                    foreach (Object item in _draggedElement as System.Collections.IList)
                        elementList.Add(item);

                    _draggedElement = elementList;

                    _isInitSuccess = true;
                }
            }

            // No data means no drag; _isMouseDown is already cleared, so this press will not
            // retry.
            if (_draggedElement == null)
                return;

            // A rejection by the helper ends the drag before any visual exists, so there is
            // nothing to tear down.
            if (!_currentDragHelper.IsValidDataObject(_draggedElement))
            {
                return;
            }
            //Decide what kind of action is; copy or move
            DragDropEffects finalDropEffect = DecideDragDropEffect(_currentDragHelper);

            // Fixed for the whole drag; the show, hide and destroy code reads it.
            _visualType = _currentDragHelper.DragVisualStyle;

            IDataObject dataObject = null;
            Object cloneElement = null;
            UIElement visualElement = null;

            //get the root parent window
            if (_currentWindow == null || !_currentWindow.IsAncestorOf(DraggedParent))
            {
                // Re-resolves the window when none is cached or the source is no longer inside the
                // cached one.
                _currentWindow = Window.GetWindow(DraggedParent);
                if (_currentWindow == null)
                    _currentWindow = CommonOperation.FindAncestor(typeof(Window), DraggedParent) as Window;
            }

            // Three selected list items give a count of 3; any single object gives 1.
            if (_draggedElement is DraggedElementList)
                _elementCount = (_draggedElement as System.Collections.IList).Count;
            else
                _elementCount = 1;

            //Init the visual that display during dragging
            CreateDragVisual();

            //Save drag info before pack drag data
            _currentDragHelper.SaveDragInfo(_draggedElement, e);



            //Handle copy and move operation
            if (finalDropEffect == DragDropEffects.Copy)
            {
                // Set before the clones are made, so the rollback check after the loop sees a copy
                // drag.
                isSourceCopy = true;

                #region Prepare clone element
                //To implement copy functionalites, we need prepare the clone data
                if (_draggedElement is DraggedElementList)
                {
                    // The selection is cloned item by item below.
                    System.Collections.IList elements = _draggedElement as System.Collections.IList;

                    // An empty selection ends the drag before any data is packed, and removes the
                    // drag visual created above.
                    if (elements.Count <= 0)
                    {
                        DestroyDragVisual();
                        return;
                    }

                    // Each element is cloned separately into a plain List, so the packed data is a
                    // list of clones rather than a DraggedElementList.
                    cloneElement = new List<Object>();
                    System.Collections.IList clones = cloneElement as System.Collections.IList;
                    foreach (Object element in elements)
                        clones.Add(PrepareCloneData(element));
                }
                else
                    cloneElement = PrepareCloneData(_draggedElement);
                #endregion Prepare clone element

                //Capture the visual cloned element
                if (_draggedElement == _draggedElementVisual)
                    visualElement = cloneElement as UIElement;

                // Kept for PreviewDrop, which attaches it on a copy drop. For a Panel source the
                // dragged element is its own visual, so its clone is packed as the visual; a
                // non-cloneable element's clone is a snapshot Rectangle.
                _cloneElement = cloneElement;
                dataObject = _currentDragHelper.PackDragData(cloneElement, visualElement);
                // Cleared so only a drop during this drag can set it.
                _isDropDone = false;
            }
            else if (finalDropEffect == DragDropEffects.Move)
            {
                //Capture the visual element
                dataObject = _currentDragHelper.PackDragData(_draggedElement, _draggedElementVisual);
                // Detaching at drag start removes the item from the source while dragging; the
                // rollback after the drag loop restores it unless a drop attaches it.
                if (_currentDragHelper.IsDetachWhenDrag)
                    _currentDragHelper.DetachData(_draggedElement);
                _isDropDone = false;
            }
            else if (finalDropEffect == DragDropEffects.None)
            {
                // Reached when the helper supports neither Move nor Copy: the visual built above
                // is removed and no drag runs.
                DestroyDragVisual();
                return;
            }

            // Captures the mouse on the source for the drag; the capture is released after the
            // loop.
            Mouse.Capture(DraggedParent);

            //Defined the drag begin events
            if (DragBegin != null)
                DragBegin(_draggedParent, new DragDropEvenArgs(_draggedElement, _currentDragHelper, null, finalDropEffect, false));

            // Stays true only for the duration of DoDragDrop.
            _isDragging = true;
            // Any exception from packing or the drag loop is swallowed, so the cleanup after the
            // block still runs.
            try
            {
                // The process id is stamped on the data so UpdateEffects can refuse data that was
                // packed by another process.
                string localComputerProcess = Process.GetCurrentProcess().Id.ToString();
                dataObject.SetData("ProcessName", localComputerProcess);
                // Dragger decides on each query whether to continue, drop or cancel; its handler
                // is removed after the loop so later drags do not stack handlers.
                Dragger dragger = new Dragger(dataObject);
                DragDrop.AddQueryContinueDragHandler(DraggedParent, dragger.QueryContinueDrag);
                //Start dragging
                DragDropEffects resultDropEffect = DragDrop.DoDragDrop(DraggedParent, dataObject, finalDropEffect);
                DragDrop.RemoveQueryContinueDragHandler(DraggedParent, dragger.QueryContinueDrag);
            }
            catch (Exception)
            {
            }

            // Teardown runs after a drop, a cancel or a swallowed exception alike.
            _isDragging = false;

            //Destroy the drag visual
            DestroyDragVisual();

            //Define the drag end events
            if (DropEnd != null)
                DropEnd(_draggedParent, new DragDropEvenArgs(_draggedElement, null, _currentDropHelper, DragDropEffects.None, _isDropDone));

            //Checking move operation, restore the data detached at drag start when no drop attached it
            if (!_isDropDone && !isSourceCopy && _currentDragHelper.IsDetachWhenDrag)
                _currentDragHelper.RollbackDetach(_draggedElement);



            // Reset so a later drop cannot act on this drag's data; mouse capture is released
            // last.
            _isDropDone = false;
            _draggedElement = null;
            Mouse.Capture(null);
        }


        //Prepare the clone data for copy operation

        private static object PrepareCloneData(object data)
        {
            // ICloneable data gets its own Clone and a Visual becomes a snapshot Rectangle. Any
            // other object is returned as is, so a copy of such data shares the same instance with
            // the source.
            object cloneData = null;
            if (data is ICloneable)
                cloneData = (data as ICloneable).Clone();
            else if (data is Visual)
                cloneData = CommonOperation.CreateItemVisaulRectange(data as UIElement);
            else
                cloneData = data;

            return cloneData;
        }

        //Decide what kind of DragDropEffect the draggedsource/droptarget will be
        private static DragDropEffects DecideDragDropEffect(IDragHelper dragHelper)
        {
            //Get the DragDropEffect supported by the dragHelper; a drag runs as Move or Copy only
            DragDropEffects originalDragDropEffect = dragHelper.SupportedEffects & ~DragDropEffects.Link;

            // Exactly Copy or exactly Move is used as is. Move and Copy together, All included,
            // give Move, or Copy while either Ctrl key is held; any other mix, such as Scroll with
            // Move, gives None. Copy|Move|Link masks to Copy|Move, so a plain drag moves and a
            // Ctrl drag copies.
            if ((originalDragDropEffect == DragDropEffects.Copy) ||
                (originalDragDropEffect == DragDropEffects.Move))
                return originalDragDropEffect;
            else
                if ((originalDragDropEffect == DragDropEffects.All) ||
                ((originalDragDropEffect & DragDropEffects.Move) == DragDropEffects.Move &&
                  (originalDragDropEffect & DragDropEffects.Copy) == DragDropEffects.Copy))
            {
                DragDropEffects result = DragDropEffects.Move;

                bool ctrlKeyIsDown =
                    Keyboard.IsKeyDown(Key.LeftCtrl) ||
                    Keyboard.IsKeyDown(Key.RightCtrl);

                if (ctrlKeyIsDown)
                {
                    result = DragDropEffects.Copy;
                }
                return result;
            }
            else
                return DragDropEffects.None;
        }

        /// <summary>
        /// Filters every target event. It returns false when the drop must be refused (foreign
        /// process, data invalid for the helper, a file drop the helper does not accept, or text).
        /// Otherwise it sets e.Effects from the allowed effects and Ctrl and returns true, updating
        /// the drag visual highlight on the way.
        /// </summary>
        private static bool UpdateEffects(object sender, System.Windows.DragEventArgs e)
        {
            string processName = null;
            if (e.Data.GetData("ProcessName") != null)
                processName = e.Data.GetData("ProcessName").ToString();

            string localComputerProcess = Process.GetCurrentProcess().Id.ToString();
            // Data without the stamp, such as a drag not started by this manager, skips the
            // process check.
            if (processName != null)
            {
                // Comparing process ids means a second instance of the same program is treated as
                // a foreign process.
                if (processName != localComputerProcess)
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                    return false;
                }
            }

            // Text data gets None and is marked handled here even for forwarding helpers; the
            // later CheckTextDrop then returns false.
            if (e.Data.GetData(DataFormats.Text) != null)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }

            IDropHelper dropHelper = GetDropHelper(sender as DependencyObject);


            // Validity is judged on this manager's own _draggedElement, not on e.Data.
            if (!dropHelper.IsValidDataObject(_draggedElement))
            {
                HighLightDragVisual(false);
                e.Effects = DragDropEffects.None;
                if (!dropHelper.IsForwardDragEvent)
                    e.Handled = true;
                return false;
            }
            else
                HighLightDragVisual(true);

            // File drops are refused unless the helper opts in.
            if (!dropHelper.IsSupportFileDrop)
                if (CheckFileDrop(e.Data))
                {
                    e.Effects = DragDropEffects.None;
                    return false;
                }

            if (CheckTextDrop(e.Data))
            {
                e.Effects = DragDropEffects.None;
                return false;
            }
            //If the DoDragDrop allowed effects are None, we should disable the drop.
            else
            {
                //Drop operation depends on the DragDropEffect is Copy or Move

                //Update the drag sign
                if ((e.AllowedEffects & DragDropEffects.Move) == 0 &&
                   (e.AllowedEffects & DragDropEffects.Copy) == 0)
                {
                    // With neither effect allowed the drop is not refused but shows no effect, and
                    // a non-swap drop then attaches nothing.
                    e.Effects = DragDropEffects.None;
                    return true;
                }
                else if ((e.AllowedEffects & DragDropEffects.Move) != 0 &&
                    (e.AllowedEffects & DragDropEffects.Copy) != 0)
                {
                    // With both effects allowed, Ctrl in the event's key states picks Copy,
                    // otherwise Move.
                    e.Effects = ((e.KeyStates & DragDropKeyStates.ControlKey) != 0) ? DragDropEffects.Copy : DragDropEffects.Move;
                    return true;
                }
                else
                {
                    // Only one of Move or Copy is allowed here, so that allowed effect is reported.
                    e.Effects = e.AllowedEffects & (DragDropEffects.Move | DragDropEffects.Copy);
                    return true;
                }
            }
        }
        #endregion

        #region Drag visual utlity

        //Generate the drag visual element and chache
        private static void CreateDragVisual()
        {
            // Without a window there is no visual, no handlers and no animation adorner.
            if (_currentWindow == null)
                return;

            //Get the source parent to fetch the DamnayAdormer
            if (_nestedDraggedParent == null)
                _daAdorner = new DragAnimationAdorner(_draggedParent);
            else
                _daAdorner = new DragAnimationAdorner(_nestedDraggedParent as UIElement);

            //Get the AdornerLayer
            if (_adornerLayer == null || !_currentWindow.IsAncestorOf(_adornerLayer))
                _adornerLayer = AdornerLayer.GetAdornerLayer(_currentWindow.Content as UIElement);

            // The adorner layer is cached and fetched again only when it is missing or not inside
            // the current window. The animation adorner is added before InitDraggedVisual, which
            // clears and fills its canvas.
            _adornerLayer.Add(_daAdorner);

            UIElement dragElement = InitDraggedVisual();

            // When no visual is produced, the animation adorner stays and no feedback or window
            // handlers are hooked.
            if (dragElement == null)
                return;

            // These hooks are removed again in DestroyDragVisual.
            _draggedParent.PreviewQueryContinueDrag += new QueryContinueDragEventHandler(_draggedParent_PreviewQueryContinueDrag);
            _draggedParent.PreviewGiveFeedback += new GiveFeedbackEventHandler(_draggedParent_PreviewGiveFeedback);
            _currentWindow.PreviewDragOver += new DragEventHandler(MainWindow_PreviewDragOver);

            if (_visualType == DragVisualType.PopupWindow)
            {
                // The popup gets the visual, the grab offset, the item count and the helper's
                // cancel settings.
                _dragWindow = null;
                _dragWindow = new DragWindow(dragElement, _offsetPoint, _elementCount);
                _dragWindow.CancelDragCounter = _currentDragHelper.CancelDragCounter;
                _dragWindow.CancelDragSign = _currentDragHelper.CancelDragEffectVisual;
                _dragWindow.Show();
            }
            else if (_visualType == DragVisualType.Adorner)
            {
                // Removes any adorner left from an earlier drag before a new one is added.
                RemovePreviewAdorner();
                _dragAdorner = new DragAdorner(dragElement,
                    _currentWindow.Content as UIElement, _elementCount);
                _adornerLayer.Add(_dragAdorner);
                _dragAdorner.CancelDragCounter = _currentDragHelper.CancelDragCounter;
                _dragAdorner.CancelDragSign = _currentDragHelper.CancelDragEffectVisual;

                // Restored by DestroyDragVisual.
                _backupAllowDrop = _currentWindow.AllowDrop;
                Point pos = Mouse.GetPosition(_currentWindow.Content as UIElement);
                // The first position is the mouse in the window content minus the grab offset; a
                // mouse at (200, 150) with an offset of (30, 10) puts the adorner at left 170, top
                // 140.
                _dragAdorner.Top = pos.Y - _offsetPoint.Y;
                _dragAdorner.Left = pos.X - _offsetPoint.X;
            }
        }

        //Destroy the drag visual element and release cache
        private static void DestroyDragVisual()
        {
            // Undoes CreateDragVisual and returns early when there is no window.
            if (_currentWindow == null)
                return;

            _currentWindow.PreviewDragOver -= new DragEventHandler(MainWindow_PreviewDragOver);

            // Empties the snapshot panel; DraggedElementsPanel must exist, which InitDraggedVisual
            // ensures.
            _currentDragHelper.DraggedElementsPanel.Children.Clear();



            _draggedParent.PreviewQueryContinueDrag -= new QueryContinueDragEventHandler(_draggedParent_PreviewQueryContinueDrag);
            _draggedParent.PreviewGiveFeedback -= new GiveFeedbackEventHandler(_draggedParent_PreviewGiveFeedback);

            if (_visualType == DragVisualType.PopupWindow)
            {
                if (_dragWindow != null)
                {
                    _dragWindow.Hide();
                    _dragWindow.Close();
                    _dragWindow = null;
                }
            }
            else if (_visualType == DragVisualType.Adorner)
            {
                RemovePreviewAdorner();

                // Puts back the AllowDrop value saved when the adorner was created.
                _currentWindow.AllowDrop = _backupAllowDrop;
            }
            // The animation adorner may already be gone after da1_Completed; RemoveDragAniAdorer
            // tolerates that.
            RemoveDragAniAdorer();
        }

        //Remove the preview adnorder
        private static void RemovePreviewAdorner()
        {
            // The null check and reset make repeated calls harmless.
            if (_dragAdorner != null)
            {
                _adornerLayer.Remove(_dragAdorner);
                _dragAdorner = null;
            }
        }

        private static void RemoveDragAniAdorer()
        {
            if (_daAdorner != null)
            {
                _adornerLayer.Remove(_daAdorner);
                _daAdorner = null;
            }
        }

        //Called on start drag or dragenter or dragleave
        private static void ShowDragVisual()
        {
            // Only the visual of the current style is toggled.
            if (_visualType == DragVisualType.Adorner && _dragAdorner != null)
                _dragAdorner.Visibility = Visibility.Visible;
            else
                if (_visualType == DragVisualType.PopupWindow && _dragWindow != null)
                _dragWindow.Visibility = Visibility.Visible;
        }

        //Called on drop and dragleave
        private static void HideDragVisual()
        {
            if (_visualType == DragVisualType.Adorner && _dragAdorner != null)
                _dragAdorner.Visibility = Visibility.Hidden;
            else
                if (_visualType == DragVisualType.PopupWindow && _dragWindow != null)
                _dragWindow.Visibility = Visibility.Hidden;
        }

        //Called on window dragover
        private static void MainWindow_PreviewDragOver(object sender, DragEventArgs e)
        {
            // Moves the adorner with the pointer during the drag; the popup style is moved by the
            // feedback handler instead.
            if (_currentDragHelper.DragVisualStyle == DragVisualType.Adorner && _dragAdorner != null)
            {
                if (_currentWindow == null)
                {
                    _currentWindow = Window.GetWindow(sender as UIElement);
                    if (_currentWindow == null)
                        return;
                }

                Point pos = e.GetPosition(_currentWindow.Content as UIElement);

                // The horizontal grab offset is capped at 125, so grabbing 300 px into a wide item
                // leaves the adorner's left edge 125 px left of the pointer. The cap changes
                // _offsetPoint itself, so it holds until the next press.
                if (_offsetPoint.X > 125)
                {
                    _offsetPoint.X = 125;
                }

                _dragAdorner.Top = pos.Y - _offsetPoint.Y;
                _dragAdorner.Left = pos.X - _offsetPoint.X;
            }
        }


        //Called on drag source element prepare dragging
        private static void _draggedParent_PreviewQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            // Cancels the drag while either checked key is down.
            if (Keyboard.IsKeyDown(Key.A) || Keyboard.IsKeyDown(Key.Escape))
            {
                e.Action = DragAction.Cancel;
                e.Handled = true;
            }
        }

        //Called on drag source element dragging
        private static void _draggedParent_PreviewGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // Default cursors are suppressed and the event is marked handled, so feedback comes
            // only from the drag visual.
            e.UseDefaultCursors = false;
            Point pos = Mouse.GetPosition(sender as UIElement);

            // The adorner style is positioned by MainWindow_PreviewDragOver; the popup style
            // repositions itself on each feedback event.
            if (_visualType == DragVisualType.Adorner)
            {
            }
            else
                if (_visualType == DragVisualType.PopupWindow)
                _dragWindow.UpdateWindowLocation();
            e.Handled = true;
        }


        //Init the drag data
        private static bool InitDraggedData()
        {
            #region Init the drag list data
            // Extracts the dragged data and visual from a ListBox, Panel or TreeView source and
            // returns false when none can be found, so StartDrag falls back to the helper.
            if (_draggedParent is ListBox)
            {
                bool sameParent = false;
                ListBox RootSourceElement = null;

                sameParent = (_draggedParent == _draggedElement);

                // Innermost ListBox under the mouse, which may be a list nested inside one of the
                // source's items.
                ListBox inner_elementlist = CommonOperation.FindAncestor(typeof(ListBox),
                    Mouse.DirectlyOver as UIElement) as ListBox;

                if (inner_elementlist != null)
                    _nestedDraggedParent = inner_elementlist;

                // RootSourceElement is that inner list when it differs from the source, otherwise
                // the source itself.
                RootSourceElement = inner_elementlist != _draggedParent as ListBox ? inner_elementlist : _draggedParent as ListBox;

                ListBoxItem RootDraggedItem = CommonOperation.FindAncestor(typeof(ListBoxItem),
                       Mouse.DirectlyOver as UIElement) as ListBoxItem;

                //Mouse out of list items
                if (RootDraggedItem == null)
                    return false;

                object contentData = RootDraggedItem.Content;
                // An item with null content cannot be dragged; clearing _draggedElement lets
                // StartDrag fall back to the helper.
                if (contentData == null)
                {
                    _draggedElement = null;
                    return false;
                }

                //Here we could add content convert, for there something we need a dragged converter
                DraggedElementList data = null;

                // On the outer list with at most one selection, only the pressed item is dragged,
                // whether selected or not.
                if (RootSourceElement.SelectedItems.Count <= 1 && RootSourceElement == _draggedParent)
                {
                    data = new DraggedElementList();
                    data.Add(contentData);
                    _draggedElement = data;
                }
                else
                {
                    // Otherwise the pressed item must be selected, and all selected items are
                    // dragged in SelectedItems order; with A and B selected, pressing B drags [A,
                    // B], while pressing unselected C fails.
                    if (RootSourceElement.SelectedItems.Contains(contentData))
                    {
                        data = new DraggedElementList();
                        foreach (Object item in RootSourceElement.SelectedItems)
                            data.Add(item);
                        _draggedElement = data;
                    }
                    else
                    {
                        _draggedElement = null;
                        return false;
                    }
                }
                return true;
            }
            #endregion Init the drag list data

            #region Init the drag panel data
            else if (_draggedParent is Panel)
            {
                // For a Panel, the pressed element is both the data and the visual.
                _draggedElementVisual = _draggedElement as UIElement;
                return true;
            }
            #endregion Init the drag panel data

            #region Init the drag treeview data
            else if (_draggedParent is TreeView)
            {
                // For a TreeView, the selected item becomes the data and the TreeViewItem under
                // the mouse becomes the visual; with no item under the mouse the method falls
                // through to false.
                TreeViewItem RootDraggedItem = CommonOperation.FindAncestor(typeof(TreeViewItem),
                    Mouse.DirectlyOver as UIElement) as TreeViewItem;
                if (RootDraggedItem != null)
                {
                    _draggedElement = (_draggedParent as TreeView).SelectedItem;
                    _draggedElementVisual = RootDraggedItem;
                    return true;
                }
            }
            #endregion
            return false;
        }


        //Init the visual object that will drag
        private static UIElement InitDraggedVisual()
        {

            //Get the temp panal, it's a visual container
            Panel draggedsp = _currentDragHelper.DraggedElementsPanel;

            // A helper without a panel gets a WrapPanel, which later drags reuse.
            if (draggedsp == null)
                _currentDragHelper.DraggedElementsPanel = draggedsp = new WrapPanel();

            // Drops snapshots from the previous drag before new ones are added.
            draggedsp.Children.Clear();

            _daAdorner.DragVisualCanvas.Children.Clear();

            // Built-in visuals are made only when extraction succeeded and the helper does not
            // build its own.
            if (_isInitSuccess && !_currentDragHelper.PrepareOwnVisual)
            {
                if (_draggedParent is ListBox)
                {
                    // Pressed item and the nearest ItemsControl above the mouse, used below to
                    // find the item containers.
                    ListBoxItem RootDraggedItem = CommonOperation.FindAncestor(typeof(ListBoxItem),
                    Mouse.DirectlyOver as UIElement) as ListBoxItem;
                    ItemsControl RootSourceElement = CommonOperation.FindAncestor(typeof(ItemsControl),
                         Mouse.DirectlyOver as UIElement) as ItemsControl;

                    if (RootDraggedItem == null)
                        return null;

                    double actulaWidth = RootDraggedItem.ActualWidth;
                    double actualheight = RootDraggedItem.ActualHeight;

                    // Top-left of the pressed item in source coordinates; every snapshot animates
                    // towards it.
                    Point draggedstartpoint = _draggedParent.PointFromScreen(RootDraggedItem.PointToScreen(new Point(0, 0)));

                    if (_draggedElement is DraggedElementList)
                    {
                        System.Collections.IList iList = _draggedElement as System.Collections.IList;
                        foreach (object item in iList)
                        {
                            UIElement uie = null;
                            // When the nearest ItemsControl is not the source, the item lives in a
                            // ListBox nested inside one of the source's items. Each outer
                            // container is searched for a descendant ListBox that has a container
                            // for the item, and the first match wins.
                            if (_draggedParent != RootSourceElement)
                            {
                                ListBox pltv = (ListBox)_draggedParent;
                                for (int i = 0; i < pltv.Items.Count; i++)
                                {
                                    ListBoxItem lvitem = (ListBoxItem)pltv.ItemContainerGenerator.ContainerFromIndex(i);
                                    ListBox pltvin = (ListBox)CommonOperation.FindDecendent(typeof(ListBox), lvitem);

                                    if (pltvin != null)
                                    {
                                        uie = pltvin.ItemContainerGenerator.ContainerFromItem(item) as UIElement;
                                        if (uie != null)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                uie = RootSourceElement.ItemContainerGenerator.ContainerFromItem(item) as UIElement;
                            }

                            // Items without a container get no snapshot and no animation.
                            if (uie == null)
                            {
                                continue;
                            }

                            // Snapshots are rendered at 96 DPI with sizes truncated to whole
                            // pixels; an item with zero width or height gives an empty bitmap.
                            RenderTargetBitmap rtb = new RenderTargetBitmap(
                                Math.Max(1, (int)(uie.RenderSize.Width)), Math.Max(1, (int)(uie.RenderSize.Height)),
                                96, 96, PixelFormats.Pbgra32);

                            // Render the DrawingVisual
                            DrawingVisual dv = new DrawingVisual();
                            // Paints the item through a VisualBrush into a DrawingVisual, so the
                            // bitmap captures it at its rendered size.
                            using (DrawingContext dc
                                = dv.RenderOpen())
                            {
                                VisualBrush vb = new VisualBrush(uie);
                                dc.DrawRectangle(vb, null, new Rect(0, 0, uie.RenderSize.Width, uie.RenderSize.Height));
                            }
                            rtb.Render(dv);

                            // The image shows the bitmap at the item's render size.
                            Image item1 = new Image();
                            item1.Height = uie.RenderSize.Height;
                            item1.Width = uie.RenderSize.Width;
                            item1.Source = rtb;

                            // Top-left of this item in source coordinates, the start of its
                            // fly-in.
                            Point dragChildstartpoint = _draggedParent.PointFromScreen(uie.PointToScreen(new Point(0, 0)));

                            // Clamped vertically into the source: a Y below 0 becomes 0, and a Y
                            // past the bottom becomes source height minus item height; a source
                            // 300 tall and an item 20 tall at Y 320 give 280.
                            dragChildstartpoint.Y = Math.Max(dragChildstartpoint.Y, 0);

                            dragChildstartpoint.Y = Math.Min(dragChildstartpoint.Y, _draggedParent.DesiredSize.Height - uie.DesiredSize.Height);

                            // The copy slides from this item's position to the pressed item's
                            // position.
                            AddItemToDragAnimatedCanvas(uie, dragChildstartpoint, draggedstartpoint);

                            draggedsp.Children.Add(item1);
                            // The panel stays hidden until the fly-in finishes, when da1_Completed
                            // shows it.
                            draggedsp.Visibility = Visibility.Hidden;
                        }
                    }
                    else
                    {
                        // Non-list data gets one snapshot of the pressed item, with no fly-in
                        // animation and without hiding the panel.
                        RenderTargetBitmap rtb = new RenderTargetBitmap(
                            (int)(RootDraggedItem.RenderSize.Width), (int)(RootDraggedItem.RenderSize.Height),
                            96, 96, PixelFormats.Pbgra32);

                        // Render the DrawingVisual
                        DrawingVisual dv = new DrawingVisual();
                        using (DrawingContext dc
                            = dv.RenderOpen())
                        {
                            VisualBrush vb = new VisualBrush(RootDraggedItem);
                            dc.DrawRectangle(vb, null, new Rect(0, 0, RootDraggedItem.RenderSize.Width, RootDraggedItem.RenderSize.Height));
                        }
                        rtb.Render(dv);

                        Image item = new Image();
                        item.Height = RootDraggedItem.RenderSize.Height;
                        item.Width = RootDraggedItem.RenderSize.Width;
                        item.Source = rtb;

                        draggedsp.Children.Add(item);
                    }

                    // The panel of snapshots is the drag visual for list sources.
                    return draggedsp;
                }
                else
                    if (_draggedParent is Panel)
                    return _draggedElementVisual;
                else
                    if (_draggedParent is TreeView)
                {
                    // For a tree, the visual is a TextBlock with the selected item's ToString
                    // text.
                    TextBlock re = new TextBlock();
                    re.Text = _draggedElement.ToString();
                    return re;
                }
            }
            else
            {
                // Helper-built visual, used when extraction failed or the helper prepares its own
                // visual.
                IDragHelper dragHelper = GetDragHelper(_draggedParent);

                return dragHelper.PrepareDraggedVisual();
            }

            // Reached only when built-in extraction succeeded for a source that is none of the
            // three handled types; the panel returned has no children at this point.
            return draggedsp;
        }

        /// <summary>
        /// Places a snapshot Rectangle of uie on the animation canvas at pos and slides it to
        /// desPos over 200 ms with a TranslateTransform; pos (0, 120) and desPos (0, 40) give a
        /// vector of (0, -80), so the copy rises 80 px.
        /// </summary>
        private static void AddItemToDragAnimatedCanvas(UIElement uie, Point pos, Point desPos)
        {
            //container for copies of visual items
            Rectangle item = CommonOperation.CreateItemVisaulRectange(uie);

            _daAdorner.DragVisualCanvas.Children.Add(item);

            Canvas.SetLeft(item, pos.X);
            Canvas.SetTop(item, pos.Y);

            //Create animation
            Vector vec = (Vector)(desPos - pos);

            TranslateTransform ct = new TranslateTransform(0, 0);
            item.RenderTransform = ct;
            DoubleAnimation da = new DoubleAnimation(vec.X, new Duration(TimeSpan.FromMilliseconds(200)));
            ct.BeginAnimation(TranslateTransform.XProperty, da);
            _draggingShiftAnimation = new DoubleAnimation(vec.Y, new Duration(TimeSpan.FromMilliseconds(200)));
            // Each item's Y animation gets the completion handler, but the field keeps only the
            // last one.
            _draggingShiftAnimation.Completed += new EventHandler(da1_Completed);
            ct.BeginAnimation(TranslateTransform.YProperty, _draggingShiftAnimation);
        }

        //Finish the animation of dragged item.we use it to do some post work.
        static void da1_Completed(object sender, EventArgs e)
        {
            // The first completion removes the whole animation adorner and reveals the snapshot
            // panel; later completions find the adorner already removed.
            RemoveDragAniAdorer();
            _currentDragHelper.DraggedElementsPanel.Visibility = Visibility.Visible;
            // Detaches from the animation held in the field, which is the last one created.
            _draggingShiftAnimation.Completed -= new EventHandler(da1_Completed);
        }

        //Used to highlight drag target elements
        private static void HightLightDropTarget(UIElement targetElement, bool ShiftRight)
        {
            // Slides a ListBoxItem 10 px right or left over 0.3 s with an eased start and end,
            // replacing its RenderTransform; other elements are ignored.
            double offset = 0;
            if (ShiftRight)
                offset = 10;
            else
                offset = -10;

            if (targetElement is ListBoxItem)
            {
                ListBoxItem rootTarget = targetElement as ListBoxItem;
                TimeSpan time = TimeSpan.FromSeconds(0.3);
                TimeSpan begin = TimeSpan.FromSeconds(0);

                TranslateTransform tt = new TranslateTransform(0, 0);
                rootTarget.RenderTransform = tt;

                DoubleAnimation j = new DoubleAnimation(0, offset, time);
                j.BeginTime = begin;
                j.AccelerationRatio = 0.2;
                j.DecelerationRatio = 0.2;

                tt.BeginAnimation(TranslateTransform.XProperty, j);
            }
        }

        //Used to deHighlight the drag target element after dragleave
        private static void DeHightLightDropTarget(UIElement targetElement, bool ShiftRight)
        {
            // Reverse slide from the ±10 px offset back to 0, matching HightLightDropTarget when
            // given the same ShiftRight value.
            double offset = 0;
            if (ShiftRight)
                offset = 10;
            else
                offset = -10;

            if (targetElement is ListBoxItem)
            {
                ListBoxItem rootTarget = targetElement as ListBoxItem;

                TimeSpan time = TimeSpan.FromSeconds(0.3);
                TimeSpan begin = TimeSpan.FromSeconds(0);

                TranslateTransform tt = new TranslateTransform(0, 0);
                rootTarget.RenderTransform = tt;

                DoubleAnimation j = new DoubleAnimation(offset, 0, time);
                j.BeginTime = begin;
                j.AccelerationRatio = 0.2;
                j.DecelerationRatio = 0.2;

                tt.BeginAnimation(TranslateTransform.XProperty, j);
            }
        }
        #endregion Drag visual utlity

        #region Common checking utlity
        //Check if the user drag from outside and drop into the ListView
        private static bool CheckFileDrop(IDataObject data)
        {
            // True when the data offers a file list in the FileDrop format.
            return data.GetDataPresent(DataFormats.FileDrop);
        }

        private static bool CheckTextDrop(IDataObject data)
        {
            // Any data in the Text format counts as a text drop.
            bool result = false;
            Object str = data.GetData(DataFormats.Text);
            if (str != null)
                result = true;
            return result;
        }

        private static bool CheckScrollable(ScrollViewer scrollviewer, Point pos)
        {
            return false;
        }
        #endregion

        #region Helper methods for drag only
        //Scenario 1:Highlight the drag visual if the drag source and drop target parent are the same
        //Scenario 2:Highlight the drag visual if the target is the same as the DragAdorner
        private static void HighLightDragVisual(bool iSHighLight)
        {
            // Without a drag helper there is no drag visual to change.
            if (_currentDragHelper == null)
                return;

            if (_currentDragHelper.DragVisualStyle == DragVisualType.Adorner)
            {
                if (_dragAdorner != null)
                {
                    // An accepted target gives opacity 0.8 and the Copy sign, a refused one
                    // opacity 0.5 and the None sign; the Copy sign is shown for any accepted
                    // target, moves included.
                    if (iSHighLight)
                    {
                        _dragAdorner.Opacity = 0.8;
                        _dragAdorner.UpdateDragSign(DragDropEffects.Copy);
                    }
                    else
                    {
                        _dragAdorner.Opacity = 0.5;
                        _dragAdorner.UpdateDragSign(DragDropEffects.None);
                    }
                }
            }
            else
            {
                if (_dragWindow != null)
                {
                    if (iSHighLight)
                    {
                        _dragWindow.Opacity = 0.8;
                        _dragWindow.UpdateDragSign(DragDropEffects.Copy);
                    }
                    else
                    {
                        _dragWindow.Opacity = 0.5;
                        _dragWindow.UpdateDragSign(DragDropEffects.None);
                    }
                }
            }
        }
        #endregion

        #region Register and unregister dragdrop managed elements
        public static IDragHelper AttachDragHelper(DependencyObject obj)
        {
            return null;
        }

        public static IDragHelper AttachDragHelper(DependencyObject obj, Type objType)
        {
            return null;
        }

        public static IDragHelper AttachDropHelper(DependencyObject obj)
        {
            return null;
        }

        public static IDragHelper AttachDropHelper(DependencyObject obj, Type objType)
        {
            return null;
        }
        #endregion
        /// <summary>
        /// Carries the packed data object for the QueryContinueDrag handler that StartDrag adds
        /// before the loop and removes after it.
        /// </summary>
        class Dragger
        {
            private IDataObject _data;

            public Dragger(IDataObject data)
            {
                _data = data;
            }

            public void QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
            {
                // Escape cancels, a held left button continues the drag with no further work, and
                // a released button drops.
                if (e.EscapePressed)
                {
                    e.Action = DragAction.Cancel;
                }
                else
                {
                    if ((e.KeyStates & DragDropKeyStates.LeftMouseButton)
                        == DragDropKeyStates.LeftMouseButton)
                    {
                        // Returns before the cleanup below, which runs only on a cancel or a drop.
                        return;
                    }
                    else
                    {
                        e.Action = DragAction.Drop;
                    }
                }
                try
                {
                    // Reads the "InShellDragLoop" entry as a pointer, passes it to
                    // Win32API.GlobalFree and resets the entry to 0. When the entry is missing or
                    // not an IntPtr, the unboxing cast throws and the catch ignores it.
                    IntPtr medium = (IntPtr)_data.GetData("InShellDragLoop");
                    bool isDummy = IntPtr.Zero == medium;
                    Win32API.GlobalFree(medium);
                    _data.SetData("InShellDragLoop", 0);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
