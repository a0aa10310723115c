using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;

namespace Connect
{
    /// <summary>
    /// This custom IValueconverter class will be used to show the tooltip only when the text does not fit in
    /// rightprapertyset rectangel area to show.
    /// </summary>
    public class TooltipVisIfHeightConverter : IValueConverter
    {
        /// <summary>
        /// Shows the tooltip only when the TextBlock needs more height than it has at its current
        /// width. The binding source must be the TextBlock itself, not its text.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || !(value is TextBlock))
                return Visibility.Collapsed;

            FrameworkElement element = (FrameworkElement)value;

            // Re-measures at the current width with unbounded height, so DesiredSize.Height is the
            // full wrapped height. For example, 3 lines needed but 2 shown gives Visible.
            element.Measure(new Size(element.ActualWidth, double.PositiveInfinity));

            if (element.ActualHeight < element.DesiredSize.Height)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
