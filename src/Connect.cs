/*
 * Declares the contracts for moving data between WPF elements by drag and drop, along with a few
 * small enums. IDragHelper is the source side: it can prepare the dragged data and visual, pack
 * them into a WPF data object, and detach data or roll that back. IDropHelper is the target side:
 * it can unpack that data object with the DragEventArgs, validate it, and attach or swap data.
 * Both sides filter by a list of supported types and expose an IDataWrapper that pairs a data
 * object with its UIElement.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using System.Runtime.CompilerServices;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Security;
using System.Security.Permissions;
using System.Windows.Resources;

using MSXML2;

using System.Security.Authentication;

namespace Connect
{
    public interface IDropHelper
    {
        List<Type> SupportedTypes { get; set; }
        UIElement TargetParent   { get; set; }
        IDataWrapper DataWraper { get; }
        bool IsSupportFileDrop   { get; set; }

        /// <summary>
        /// use all element of source with target
        /// </summary>
        bool IsForwardDragEvent { get; set; }
        bool IsCancelPreview { get; set; }
        bool IsSwapWithin { get; set; }

        /// <summary>
        /// Gets the same WPF data object type that PackDragData returns, so a packed object can go
        /// straight from the drag side to the drop side.
        /// </summary>
        bool UnpackDropData(System.Windows.IDataObject obj, DragEventArgs e);
        bool AttachData(object attachedObject);
        bool IsValidDataObject(object data);
        void ModifySourceData(object data);
        void SwapData(object swapdata);
    }

    /// <summary>
    /// Keeps the data and its on-screen element together, so either helper can hand over both at
    /// once.
    /// </summary>
    public interface IDataWrapper
    {
        object Data { get; set; }
        UIElement Visual { get; set; }
    }

    public delegate void DragDropEventHandler(object sender, DragDropEvenArgs e);

    public interface IDragHelper
    {
        List<Type> SupportedTypes { get; set; }
        UIElement DraggedParent { get; set; }

        IDataWrapper DataWraper { get; }
        DragVisualType DragVisualStyle   { get; set; }
        /// <summary>
        /// must set for valid drag
        /// </summary>
        Panel DraggedElementsPanel { get; set; }
        bool IsDetachWhenDrag { get; set; }
        DragDropEffects SupportedEffects { get; set; }
        bool PrepareOwnVisual   { get; set; }
        bool PrepareOwnData { get; set; }
        bool CancelDrag { get; set; }
        bool CancelDragCounter { get; set; }
        bool CancelDragEffectVisual { get; set; }
        object PrepareDraggedData();
        UIElement PrepareDraggedVisual();
        /// <summary>
        /// Returns the WPF IDataObject, written with its full name to choose that type among the
        /// imported namespaces, and the same type that UnpackDropData accepts.
        /// </summary>
        System.Windows.IDataObject PackDragData(object draggedElement, UIElement draggedElementVisual);

        void DetachData(object detachedObject);
        /// <summary>
        /// Pairs with DetachData and takes the source data to restore.
        /// </summary>
        void RollbackDetach(object souceData);

        bool IsValidDataObject(object data);
        void SaveDragInfo(object draggElement, MouseEventArgs e);
    }

    public enum DragVisualType
    {
        /// <summary>
        /// Default is the first member and so has the value zero, which is the enum's default
        /// value.
        /// </summary>
        Default,
        Adorner,
        PopupWindow
    };

    // Summary:
    //     Options for changing the DWM non-client rendering. For more information,
    //     see DWMNCRP in the MSDN Library.
    public enum DWMNCRENDERINGPOLICY
    {
    

        // Summary:
        //     Enable or disable non-client rendering based on window style.
        DWMNCRP_USEWINDOWSTYLE =0,
        //
        // Summary:
        //     Disable non-client rendering.
        DWMNCRP_DISABLED = 1,
        //
        // Summary:
        //     Enable non-client rendering.
        DWMNCRP_ENABLED= 2,
        //
        // Summary:
        //     The maximum legal DWM non-client rendering policy value.
        DWMNCRP_LAST = 3
    }

    public enum FlipStates
    {
        eExpanded,
        eCollapsed
    }

    public interface IFeatureTracker
    {		
		/// <summary>
		/// Set-only, so through this interface callers can pass a feature string but cannot read
		/// one back.
		/// </summary>
		string TrackFeature { set; }
    }
}
