/*
 * A panel that draws its children as a fanned pile. Measuring sizes the pile from the first
 * NumberOfItemsToShow children. Arranging places child i at i times the item offsets, rotated by i
 * times the angle offset. Any later child is scaled to nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Connect
{
    /// <summary>
    /// Lays its children one over the other, each next one shifted by the item offsets and turned
    /// by the angle offset; children past NumberOfItemsToShow are not shown.
    /// </summary>
    public class LayeredStackPanel : Panel
    {
        public double HorizontalItemOffset { get; set; }

        public double VerticalItemOffset { get; set; }

        public double ItemRotateAngleOffset { get; set; }

        public int NumberOfItemsToShow { get; set; } = int.MaxValue;

        protected override Size MeasureOverride(Size availableSize)
        {
            Size size = new Size();
            int shown = 0;
            foreach (UIElement child in InternalChildren)
            {
                // Every child is measured, hidden ones too, with unbounded space so each reports
                // its natural size.
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                if (shown < NumberOfItemsToShow)
                {
                    // Each shown child extends the pile by its own offset: two children 100 wide
                    // with HorizontalItemOffset 10 give max(100, 100 + 1 * 10) = 110.
                    size.Width = Math.Max(size.Width, child.DesiredSize.Width + shown * HorizontalItemOffset);
                    size.Height = Math.Max(size.Height, child.DesiredSize.Height + shown * VerticalItemOffset);
                    shown++;
                }
            }
            return size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                UIElement child = InternalChildren[i];
                if (i >= NumberOfItemsToShow)
                {
                    // A hidden child gets a zero scale and an empty rect, so it takes no room and
                    // draws nothing.
                    child.RenderTransform = new ScaleTransform(0, 0);
                    child.Arrange(new Rect());
                    continue;
                }
                // Each shown child rotates about its own centre, and the rotation is not counted
                // in the measured size.
                child.RenderTransformOrigin = new Point(0.5, 0.5);
                child.RenderTransform = new RotateTransform(i * ItemRotateAngleOffset);
                child.Arrange(new Rect(new Point(i * HorizontalItemOffset, i * VerticalItemOffset), child.DesiredSize));
            }
            return finalSize;
        }
    }
}
