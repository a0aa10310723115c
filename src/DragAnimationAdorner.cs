/*
 * Shows a drag visual as a single canvas drawn over the adorned element, moved by CanvasPosition.
 * Callers put the visual's content into DragVisualCanvas. Setting CanvasPosition stores the point
 * and asks the parent adorner layer to update, so WPF reads GetDesiredTransform again and the
 * canvas moves.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Connect
{
    /// <summary>
    /// Used to animate the drag visual when the operating system is not rendering
    /// alpha-blended drag visuals.
    /// </summary>
    public class DragAnimationAdorner : Adorner
    {
        //********************************************************************
        public DragAnimationAdorner(UIElement adornedElt)
            : base(adornedElt)
        {
            _canvas = new Canvas();

            // The canvas has a fixed 500 by 500 size, so its desired size comes from these values,
            // limited by the measure constraint, not from its content.
            _canvas.Width = 500;
            _canvas.Height = 500;
            _canvas.Opacity = 0.8f;
            // Registering the canvas as a visual child matches VisualChildrenCount returning 1 and
            // GetVisualChild returning the canvas.
            AddVisualChild(_canvas);
        }

        //********************************************************************
        public Point CanvasPosition
        {
            get
            {
                return _canvasPos;
            }
            set
            {
                _canvasPos = value;
                // Without this update the new point is only stored, and the canvas stays where it
                // was until the layer lays out again.
                this.Update();
            }
        }

        //********************************************************************
        public Canvas DragVisualCanvas
        {
            get
            {
                return _canvas;
            }
        }

        //********************************************************************
        protected override Visual GetVisualChild(int index)
        {
            // The index is ignored because the canvas is the only child.
            return _canvas;
        }

        //********************************************************************
        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup result = new GeneralTransformGroup();
            // The offset comes before the base transform, so a CanvasPosition of (10, 20) moves
            // the canvas 10 right and 20 down from the adorned element.
            result.Children.Add(new TranslateTransform(_canvasPos.X, _canvasPos.Y));
            result.Children.Add(base.GetDesiredTransform(transform));
            return result;
        }

        //********************************************************************
        protected override int VisualChildrenCount
        {
            get {
                return 1;
            }
        }

        //********************************************************************
        protected override Size MeasureOverride(Size constraint)
        {
            _canvas.Measure(constraint);
            return _canvas.DesiredSize;
        }

        //********************************************************************
        protected override Size ArrangeOverride(Size finalSize)
        {
            // The canvas is placed at the origin. Its on-screen offset comes only from
            // GetDesiredTransform.
            _canvas.Arrange(new Rect(finalSize));
            return finalSize;
        }

        //********************************************************************
        private void Update()
        {
            // Parent is null until the adorner is added to a layer. The update is then skipped,
            // but the stored point is still used by GetDesiredTransform.
            AdornerLayer adornerLayer = this.Parent as AdornerLayer;
            if (adornerLayer != null)
            {
                adornerLayer.Update(this.AdornedElement);
            }
        }

        #region Data
        //********************************************************************
        private Canvas _canvas;
        private Point _canvasPos;

        #endregion
    }
}
