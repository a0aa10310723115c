/*
 * Draws a translucent rectangle over the adorned element, anchored at its top-left corner and
 * sized by DragSize, which starts at 10 by 10.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace Connect
{
    public class MarqueeSelectAdorner : Adorner
    {
        private Size dt;
        public MarqueeSelectAdorner(UIElement adornedElement) 
            : base(adornedElement)
        {
            DragSize = new Size(10, 10);
        }
        public Size DragSize
        {
            get { return dt; }
            set { dt = value; }
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect dragRect = new Rect(0.0, 0.0, DragSize.Width, DragSize.Height);
            // The brush is cloned before Opacity is set to 0.4, because a resource brush may be
            // shared or frozen, so changing it directly could affect other users or throw.
            Brush dragBrush = ((Brush)FindResource("SelectedBorderBrush")).Clone();
            dragBrush.Opacity = 0.4;
            // FindResource throws if either brush key cannot be resolved from this element's
            // resource lookup.
            Pen dragPen = new Pen((Brush)FindResource("GeneralBorderBrush"), 1);
            drawingContext.DrawRectangle(dragBrush, dragPen, dragRect);
        }
    }
}
