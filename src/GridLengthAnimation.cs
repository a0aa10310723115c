/*
 * Animates a GridLength, such as a grid row or column size, by interpolating between From and To
 * as the animation clock advances.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Connect
{
    internal class GridLengthAnimation : AnimationTimeline
    {
        static GridLengthAnimation()
        {
            FromProperty =
                DependencyProperty.Register("From", typeof (GridLength), typeof (GridLengthAnimation));
            ToProperty =
                DependencyProperty.Register("To", typeof (GridLength), typeof (GridLengthAnimation));
        }

        /// <summary>
        /// Freezable cloning calls this to create a fresh instance of the concrete animation type.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new GridLengthAnimation();
        }

        public override Type TargetPropertyType
        {
            get { return typeof (GridLength); }
        }

        public static readonly DependencyProperty FromProperty;

        public GridLength From
        {
            get { return (GridLength) GetValue(FromProperty); }
            set { SetValue(FromProperty, (object) value); }
        }

        public static readonly DependencyProperty ToProperty;

        public GridLength To
        {
            get { return (GridLength) GetValue(ToProperty); }
            set { SetValue(ToProperty, (object) value); }
        }

        public override Object GetCurrentValue(Object defaultOriginValue,
                                               Object defaultDestinationValue, AnimationClock animationClock)
        {
            // Only the numeric values are used. Each result takes its unit from To (Star if To is
            // star-sized, otherwise Pixel), so From's unit is ignored.
            double fromVal = ((GridLength) GetValue(FromProperty)).Value;
            double toVal = ((GridLength) GetValue(ToProperty)).Value;

            // Both branches compute From plus progress times the difference, clamped at zero. For
            // example, 200 to 50 at progress 0.4 gives 0.6*150+50 = 140.
            if (fromVal > toVal)
                return new GridLength(
                    Math.Max((1 - animationClock.CurrentProgress.Value)*(fromVal - toVal) + toVal, 0),
                    To.IsStar ? GridUnitType.Star : GridUnitType.Pixel);

            // Growing case: 50 to 200 at progress 0.4 gives 0.4*150+50 = 110.
            return new GridLength(
                Math.Max(animationClock.CurrentProgress.Value*(toVal - fromVal) + fromVal, 0),
                To.IsStar ? GridUnitType.Star : GridUnitType.Pixel);
        }
    }
}
