/*
 * Both classes build the drag image shown during a drag. DragAdorner holds one DragVisualContent
 * as its only visual child, measures it at unlimited size and arranges it at its desired size.
 * Left and Top set a translation that goes before the adorner layer's own transform, and each
 * change asks the layer to place the adorner again. DragVisualContent stacks the dragged visual, a
 * count badge and an add or stop sign in one grid cell.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Connect
{
    /// <summary>
    /// The drag image drawn on the window's adorner layer: the dragged visual with the item
    /// counter and the add/stop sign, placed at Left/Top of the adorned element.
    /// </summary>
    public class DragAdorner : Adorner
    {
        /// <summary>
        /// This is the single visual child: the constructor registers it with AddVisualChild, and
        /// VisualChildrenCount and GetVisualChild expose it so that it is rendered.
        /// </summary>
        private DragVisualContent m_content;
        private double m_left;
        private double m_top;

        public DragAdorner(UIElement dragVisual, UIElement adornedElement, int count)
            : base(adornedElement)
        {
            m_content = new DragVisualContent(dragVisual, count);
            AddVisualChild(m_content);
            // With hit testing off, the image under the pointer does not take mouse input from the
            // elements beneath it.
            IsHitTestVisible = false;
        }

        public bool CancelDragCounter
        {
            get { return m_content.CancelDragCounter; }
            set { m_content.CancelDragCounter = value; }
        }

        public bool CancelDragSign
        {
            get { return m_content.CancelDragSign; }
            set { m_content.CancelDragSign = value; }
        }

        public double Left
        {
            get { return m_left; }
            set
            {
                m_left = value;
                UpdatePosition();
            }
        }

        public double Top
        {
            get { return m_top; }
            set
            {
                m_top = value;
                UpdatePosition();
            }
        }

        public void UpdateDragSign(DragDropEffects effects)
        {
            m_content.UpdateDragSign(effects);
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup result = new GeneralTransformGroup();
            // The translation comes before the base transform, so Left 10 and Top 20 place the
            // image 10 right and 20 down from the adorned element's origin.
            result.Children.Add(new TranslateTransform(m_left, m_top));
            result.Children.Add(base.GetDesiredTransform(transform));
            return result;
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            // The index is ignored because the count is always 1.
            return m_content;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // Measuring at infinite size lets the image keep its natural size, whatever the size
            // of the adorned element.
            m_content.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return m_content.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            m_content.Arrange(new Rect(m_content.DesiredSize));
            return finalSize;
        }

        private void UpdatePosition()
        {
            // Parent is null until the adorner is added to a layer. Until then the position is
            // only stored, and it takes effect at the next layout.
            AdornerLayer adornerLayer = Parent as AdornerLayer;
            if (adornerLayer != null)
                adornerLayer.Update(AdornedElement);
        }
    }

    /// <summary>
    /// What the drag adorner and the drag window show: the dragged visual, the counter (more than
    /// one item) at the top right and the add or stop sign at the bottom right.
    /// </summary>
    internal class DragVisualContent : Grid
    {
        private DragCounter m_counter = new DragCounter();
        private DragAddSign m_addSign = new DragAddSign();
        private DragStopSign m_stopSign = new DragStopSign();
        private bool m_cancelDragCounter;
        private bool m_cancelDragSign;

        public DragVisualContent(UIElement dragVisual, int count)
        {
            // The helper's shared panel may still sit in the last drag's image.
            Panel oldParent = VisualTreeHelper.GetParent(dragVisual) as Panel;
            // A UIElement can have only one visual parent, so Children.Add below would throw if
            // the visual were not detached first.
            if (oldParent != null)
                oldParent.Children.Remove(dragVisual);
            Children.Add(dragVisual);

            m_counter.CounterTextBox.Text = count.ToString();
            m_counter.HorizontalAlignment = HorizontalAlignment.Right;
            m_counter.VerticalAlignment = VerticalAlignment.Top;
            // With count 1 the badge is collapsed; with count 3 it shows "3".
            m_counter.Visibility = (count > 1) ? Visibility.Visible : Visibility.Collapsed;
            Children.Add(m_counter);

            foreach (FrameworkElement sign in new FrameworkElement[] { m_addSign, m_stopSign })
            {
                sign.HorizontalAlignment = HorizontalAlignment.Right;
                sign.VerticalAlignment = VerticalAlignment.Bottom;
                // Both signs stay hidden until the first UpdateDragSign.
                sign.Visibility = Visibility.Collapsed;
                Children.Add(sign);
            }
        }

        public bool CancelDragCounter
        {
            get { return m_cancelDragCounter; }
            set
            {
                m_cancelDragCounter = value;
                // Setting false does not show the counter again; it stays collapsed.
                if (value)
                    m_counter.Visibility = Visibility.Collapsed;
            }
        }

        public bool CancelDragSign
        {
            get { return m_cancelDragSign; }
            set
            {
                m_cancelDragSign = value;
                if (value)
                {
                    m_addSign.Visibility = Visibility.Collapsed;
                    m_stopSign.Visibility = Visibility.Collapsed;
                }
            }
        }

        public void UpdateDragSign(DragDropEffects effects)
        {
            // Once cancelled, later effects are ignored, so the signs stay hidden.
            if (m_cancelDragSign)
                return;
            // Exactly one sign shows: Copy or Move gives the add sign, and None gives the stop
            // sign.
            m_addSign.Visibility = (effects != DragDropEffects.None) ? Visibility.Visible : Visibility.Collapsed;
            m_stopSign.Visibility = (effects == DragDropEffects.None) ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
