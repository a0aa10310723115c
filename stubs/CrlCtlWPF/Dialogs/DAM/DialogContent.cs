// Part of the control library's dialog stand-ins: lays out their content above OK and Cancel.
using System.Windows;
using System.Windows.Controls;

namespace CrlCtlWPF.Dialogs.DAM
{
    /// <summary>
    /// Stacks the given elements above right-aligned OK and Cancel buttons; OK sets DialogResult
    /// true, which closes a dialog shown modally.
    /// </summary>
    internal static class DialogContent
    {
        public static void Show(Window window, params UIElement[] content)
        {
            StackPanel panel = new StackPanel { Margin = new Thickness(12) };
            foreach (UIElement element in content)
                panel.Children.Add(element);

            Button ok = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(0, 12, 8, 0) };
            ok.Click += (sender, e) => window.DialogResult = true;
            Button cancel = new Button { Content = "Cancel", IsCancel = true, MinWidth = 75, Margin = new Thickness(0, 12, 0, 0) };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            panel.Children.Add(buttons);

            window.Content = panel;
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.ResizeMode = ResizeMode.NoResize;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}
