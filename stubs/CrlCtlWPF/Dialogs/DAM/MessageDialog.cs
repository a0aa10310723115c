// Stand-in for the control library's message dialog: a plain window with a message, OK and Cancel.
using System.Windows;
using System.Windows.Controls;

namespace CrlCtlWPF.Dialogs.DAM
{
    public class MessageDialog : Window
    {
        public MessageDialog(string text, string caption)
        {
            Title = caption;
            DialogContent.Show(this, new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap });
        }
    }
}
