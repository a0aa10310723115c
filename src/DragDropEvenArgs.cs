using System;
using System.Windows;

namespace Connect
{
    /// <summary>
    /// Data that is passed in the DropFinished event to the handling method.  
    /// It provides the drop helper which holds the drop target number and other
    /// data set by sender of the drop.
    /// </summary>
    public class DragDropEvenArgs : EventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public DragDropEvenArgs(object dragData, IDragHelper dragger, IDropHelper dropper, DragDropEffects effects, bool isDropSuccess)
        {
            // Every value is set once here and held in readonly fields, so the event data cannot
            // change after it is raised.
            _dragData = dragData;
            _dragHelper = dragger;
            _dropHelper = dropper;
            _effects = effects;
            _isDropSuccess = isDropSuccess;
        }

        /// <summary>
        /// Returns the IDragHelper value that was supplied by the 
        /// caller that initiated the drop.
        /// </summary>
        public IDragHelper DragHelper
        {
            get
            {
                return _dragHelper;
            }
        }

        /// <summary>
        /// Returns the IDropHelper value that was supplied by the 
        /// caller that initiated the drag.
        /// </summary>
        public IDropHelper DropHelper
        {
            get
            {
                return _dropHelper;
            }
        }

        /// <summary>
        /// The object that was dragged, passed through as given.
        /// </summary>
        public object DragData
        {
            get
            {
                return _dragData;
            }
        }

        /// <summary>
        /// The drop effects passed to the constructor; the DragDropEffects.All field initializer is
        /// always overwritten here.
        /// </summary>
        public DragDropEffects Effects
        {
            get
            {
                return _effects;
            }
        }

        /// <summary>
        /// True when the drop completed as reported by whoever raised the event.
        /// </summary>
        public bool IsDropSuccess
        {
            get
            {
                return this._isDropSuccess;
            }
        }

        //#####################################################################
        // Data

        private readonly IDragHelper _dragHelper = null;
        private readonly IDropHelper _dropHelper = null;
        private readonly object _dragData = null;
        private readonly DragDropEffects _effects = DragDropEffects.All;
        private readonly bool _isDropSuccess = false;
    }
}
