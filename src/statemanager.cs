/*
 * Turns an attached string property into visual state changes: setting it moves the element into
 * the state with that name, with transitions. Because the property inherits, descendants get the
 * value too, and each FrameworkElement among them switches state as well.
 */
using System.Windows;

namespace Connect
{
    /// <summary>
    /// Sets visual states using VisualStateManager on reversed properties upon change.
    /// </summary>
    public class StateManager : DependencyObject
    {
        public static readonly DependencyProperty VisualStatePropertyProperty =
            DependencyProperty.RegisterAttached("VisualStateProperty", typeof(string), typeof(StateManager),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, (s,e) => 
            {
                string newValue = (string)e.NewValue;
                FrameworkElement control = s as FrameworkElement;

                // Null or empty values are skipped, so clearing the property leaves the element in
                // its current state.
                if (control != null && !string.IsNullOrEmpty(newValue))
                {
                    // The result of GoToState is ignored, so a state name the control lacks does
                    // nothing.
                    VisualStateManager.GoToState(control, (string)e.NewValue, true);
                }
            }));
        
        public static string GetVisualStateProperty(DependencyObject obj)
        {
            return (string)obj.GetValue(VisualStatePropertyProperty);
        }

        public static void SetVisualStateProperty(DependencyObject obj, string value)
        {
            obj.SetValue(VisualStatePropertyProperty, value);
        }
    }
}
