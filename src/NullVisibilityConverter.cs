/*
 * A one-way converter that hides a bound element when its source value is null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Connect
{
    /// <summary>
    /// Collapsed for a null value, otherwise Visible.
    /// </summary>
    public class NullVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value == null) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the forward direction is supported; a binding that writes back gets
            // NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
