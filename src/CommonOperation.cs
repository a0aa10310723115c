using System;
using System.Windows;
using System.Windows.Media;

namespace Connect
{
    /// <summary>
    /// Walks the element trees for the controls: ancestors upward, descendants downward.
    /// </summary>
    public static class CommonOperation
    {
        /// <summary>
        /// Returns the nearest ancestor of the element (the element itself included) that is an
        /// instance of the type, or null. Elements outside the visual tree (e.g. in a popup) are
        /// followed up through their logical parent.
        /// </summary>
        public static object FindAncestor(Type type, DependencyObject element)
        {
            DependencyObject current = element;
            while (current != null)
            {
                if (type.IsInstanceOfType(current))
                {
                    return current;
                }
                current = GetParent(current);
            }
            return null;
        }

        /// <summary>
        /// Returns the nearest ancestor of the element (the element itself included) whose Tag is
        /// the given tag, or null.
        /// </summary>
        public static FrameworkElement FindAncestorByTag(object tag, FrameworkElement element)
        {
            DependencyObject current = element;
            while (current != null)
            {
                FrameworkElement frameworkElement = current as FrameworkElement;
                if (frameworkElement != null && Equals(frameworkElement.Tag, tag))
                {
                    return frameworkElement;
                }
                current = GetParent(current);
            }
            return null;
        }

        /// <summary>
        /// Returns the first visual descendant of the element (breadth first, the element itself
        /// excluded) that is an instance of the type, or null.
        /// </summary>
        public static object FindDecendent(Type type, DependencyObject element)
        {
            if (element == null)
                return null;

            System.Collections.Generic.Queue<DependencyObject> pending = new System.Collections.Generic.Queue<DependencyObject>();
            pending.Enqueue(element);
            while (pending.Count > 0)
            {
                DependencyObject current = pending.Dequeue();
                int count = VisualTreeHelper.GetChildrenCount(current);
                for (int i = 0; i < count; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(current, i);
                    if (type.IsInstanceOfType(child))
                    {
                        return child;
                    }
                    pending.Enqueue(child);
                }
            }
            return null;
        }

        /// <summary>
        /// True when the point (in the element's coordinates) lies in the element's first half:
        /// the left half when horizontal, else the top half.
        /// </summary>
        public static bool IsInFirstHalf(FrameworkElement element, Point point, bool horizontal)
        {
            if (horizontal)
                return point.X < element.ActualWidth / 2;
            return point.Y < element.ActualHeight / 2;
        }

        /// <summary>
        /// A rectangle of the element's size painted with a picture of the element.
        /// </summary>
        public static System.Windows.Shapes.Rectangle CreateItemVisaulRectange(UIElement element)
        {
            System.Windows.Shapes.Rectangle rectangle = new System.Windows.Shapes.Rectangle();
            rectangle.Width = element.RenderSize.Width;
            rectangle.Height = element.RenderSize.Height;
            rectangle.Fill = new VisualBrush(element);
            return rectangle;
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            DependencyObject parent = null;
            if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
            {
                parent = VisualTreeHelper.GetParent(element);
            }
            if (parent == null)
            {
                parent = LogicalTreeHelper.GetParent(element);
            }
            if (parent == null && element is FrameworkContentElement)
            {
                parent = ((FrameworkContentElement)element).Parent;
            }
            return parent;
        }
    }
}
