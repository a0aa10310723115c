/*
 * Extends the base drop logic for a ListBox target. A pointer over an item defers to the base
 * calculation; over empty space in a populated bound list box, it hit-tests leftward and upward
 * for the nearest earlier item and places the drop just after it. After a swap it selects the item
 * at the drop index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Connect
{
    public class ListBoxDropHelper : BasedDropHelper
    {
        public override void SwapData(object swapdata)
        {
            base.SwapData(swapdata);
            //select
            ListBox listbox = this._targetParent as ListBox;
            // Clears the selection and then selects the drop index, which is the first moved
            // item's new position; an index of -1 leaves nothing selected.
            listbox.SelectedItems.Clear();
            if (_dropTargetItemIndex >= -1)
                listbox.SelectedIndex = _dropTargetItemIndex;
        }

        public override bool UnpackDropData(IDataObject obj, DragEventArgs e)
        {
            ListBox listbox = this._targetParent as ListBox;
            double width = listbox.RenderSize.Width;
            if (listbox == null)
                throw new Exception("Drop Target should be ListBox");
            // An unbound or empty list box returns without changing the index, so the previous
            // drop's value remains.
            if (listbox.ItemsSource == null || listbox.Items.Count == 0)
                return true;
            Point pos = e.GetPosition(listbox);
            UIElement direvent = listbox.InputHitTest(pos) as UIElement;
            object lbtItem = CommonOperation.FindAncestor(typeof(ListBoxItem), direvent);
            if (lbtItem != null)
                return base.UnpackDropData(obj, e);
            this._dropTargetItemIndex = this.CalcDropTargetIndex(pos);
            return true;
        }

        /// <summary>
        /// Treats the size of the first container as the size of every item. A pointer inside that
        /// box from the top-left gives index 0; when container 0 is not generated the sizes stay
        /// NaN, every comparison with NaN is false, and this shortcut never applies.
        /// </summary>
        protected int CalcDropTargetIndex(Point pos)
        {
            ListBox listbox = this.TargetParent as ListBox;
            double itemWidth = double.NaN;
            double itemHeight = double.NaN;
            ListBoxItem anylistboxitem = listbox.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
            if (anylistboxitem != null)
            {
                itemWidth = anylistboxitem.RenderSize.Width;
                itemHeight = anylistboxitem.RenderSize.Height;
            }
            if (pos.X < itemWidth && pos.Y < itemHeight)
            {
                return 0;
            }
            double width = listbox.RenderSize.Width;
            ListBoxItem lbtItem = SearchNearestListBoxItem(listbox, pos, itemWidth, itemHeight, width);
            int index = -1;
            if (lbtItem != null)
            {
                // The drop goes just after the item found, capped at the source Count; the index
                // stays -1 when no item is found, which means append.
                index = listbox.ItemContainerGenerator.IndexFromContainer(lbtItem) + 1;
                if (index >= (listbox.ItemsSource as IList).Count)
                    index = (listbox.ItemsSource as IList).Count;
            }
            return index;
        }

        /// <summary>
        /// Steps left 20 units at a time, starting 20 left of the pointer. On passing x = 0 it
        /// moves up one item height and restarts at the right edge, and it stops once y reaches the
        /// top, with 30 used when the height is unknown. Example: from (50, 70) with height 30 it
        /// tests (30, 70) and (10, 70), then moves up to y = 40 at x = width.
        /// </summary>
        protected ListBoxItem SearchNearestListBoxItem(ListBox listbox, Point pos, double itemWidth, double itemHeight, double width)
        {
            if (double.IsNaN(itemHeight))
                itemHeight = 30;
            bool isTraversing = true;
            double currentX = pos.X - 20;
            double currentY = pos.Y;
            while (isTraversing)
            {
                if (currentX < 0)
                {
                    currentY = currentY - itemHeight;
                    if (currentY <= 0)
                        isTraversing = false;
                    else
                        currentX = width;
                }
                Point point = new Point(currentX, currentY);
                UIElement uie = listbox.InputHitTest(point) as UIElement;
                object lbtItem = CommonOperation.FindAncestor(typeof(ListBoxItem), uie);
                if (lbtItem != null)
                {
                    isTraversing = false;
                    return lbtItem as ListBoxItem;
                }
                currentX -= 20;
            }
            return null;
        }
    }
}
