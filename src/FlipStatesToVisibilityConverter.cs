/*
 * Two one-way converters turn a FlipStates value into arrow visibility with opposite mappings: the
 * left arrow shows when expanded, and the right arrow shows when collapsed.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Connect
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class FlipStatesToLeftArrowVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed FlipStates, or the cast fails. Any state besides the two
            // listed falls through to Visible.
            switch ((FlipStates) value)
            {
                case FlipStates.eCollapsed:
                    return Visibility.Collapsed;
                case FlipStates.eExpanded:
                    return Visibility.Visible;
            }
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            // Only source-to-target binding is supported.
            throw new NotSupportedException();
        }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class FlipStatesToRightArrowVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            // Mirrors the left converter: expanded hides this arrow, collapsed shows it, and other
            // states stay visible.
            switch ((FlipStates) value)
            {
                case FlipStates.eExpanded:
                    return Visibility.Collapsed;
                case FlipStates.eCollapsed:
                    return Visibility.Visible;
            }
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            // Same one-way restriction as the left converter.
            throw new NotSupportedException();
        }
    }

}
