using System.IO;
using System.Windows;
using System.Windows.Input;

namespace Connect
{
    /// <summary>
    /// The tray tabs' close, rename and delete commands. Each acts on the tray of the tab that
    /// raised it (the tab's data context).
    /// </summary>
    public static class FavouritesTray
    {
        private static Tray GetTray(object sender)
        {
            FrameworkElement element = sender as FrameworkElement;
            return element != null ? element.DataContext as Tray : null;
        }

        /// <summary>
        /// Closing hides the tray; its file stays.
        /// </summary>
        public static void CloseCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            GetTray(sender).Visible = false;
            AppPrefs.GetInstance().SaveTrayOrder();
        }

        public static void CloseCmdCanExecuteHandler(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = GetTray(sender) != null;
        }

        public static void RenameCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            GetTray(sender).IsRenaming = true;
        }

        public static void RenameCmdCanExecuteHandler(object sender, CanExecuteRoutedEventArgs e)
        {
            Tray tray = GetTray(sender);
            e.CanExecute = tray != null && !tray.IsReadOnly;
        }

        /// <summary>
        /// Deleting removes the tray's file and the tray.
        /// </summary>
        public static void DeleteCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Tray tray = GetTray(sender);
            tray.ListenForChanges(false);
            File.Delete(tray.FullPath);
            AppPrefs.GetInstance().TrayOrder.Remove(tray);
            AppPrefs.GetInstance().SaveTrayOrder();
        }

        public static void DeleteCmdCanExecuteHandler(object sender, CanExecuteRoutedEventArgs e)
        {
            Tray tray = GetTray(sender);
            e.CanExecute = tray != null && !tray.IsReadOnly;
        }
    }
}
