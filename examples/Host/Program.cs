// Plays the graphics application that hosts Connect's components, as the host does it: no WPF
// Application, one window on this thread's dispatcher. It hands Connect its subscription and feature
// manager (not initialised: nobody signed in, no feature granted) and its content access, and shows
// the docker, the categories and portal, the fill picker button and the image-list/photo-frame chooser.
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Microsoft.Win32;
using Connect;

namespace ConnectHost
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            // Background searches hand their results to this thread, as on the host's UI thread.
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext());
            BaseServices.Subscription = IPMAppComponent.GetInstance();
            BaseServices.FeatureManager = IPMAppComponent.GetInstance();
            // Hands itself to the content provider.
            new DigitalAssetManagerFromApp();

            AssetManagerDocker docker = new AssetManagerDocker();
            HeadsUpDisplayButton fillPicker = new HeadsUpDisplayButton(null) { FilterBy = "bitmapPatterns", Width = 32 };
            fillPicker.OnBrowse = () => fillPicker.FilePath = Browse() ?? fillPicker.FilePath;
            TextBlock answer = new TextBlock { Margin = new Thickness(8, 0, 0, 0) };
            answer.SetBinding(TextBlock.TextProperty, new Binding("FilePath") { Source = fillPicker });
            Window window = new Window { Title = "Connect host", Width = 1200, Height = 800 };

            StackPanel tools = new StackPanel { Orientation = Orientation.Horizontal };
            tools.Children.Add(fillPicker);
            foreach (string kind in new[] { "IMAGELISTS", "PHOTOFRAMES" })
            {
                Button open = new Button { Content = kind, Margin = new Thickness(8, 0, 0, 0) };
                open.Click += (sender, e) => answer.SetCurrentValue(TextBlock.TextProperty, Choose(window, kind) ?? answer.Text);
                tools.Children.Add(open);
            }
            tools.Children.Add(answer);

            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            DockPanel right = new DockPanel();
            DockPanel.SetDock(tools, Dock.Top);
            right.Children.Add(tools);
            right.Children.Add(new CategoriesAndPortal(null));
            Grid.SetColumn(right, 1);
            grid.Children.Add(docker);
            grid.Children.Add(right);
            window.Content = grid;

            window.Closed += (sender, e) =>
            {
                docker.Dispose();
                fillPicker.Dispose();
                Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Normal);
            };
            window.Show();
            Dispatcher.Run();
        }

        /// <summary>
        /// Shows the chooser of image lists or photo frames; the chosen file, or null.
        /// </summary>
        private static string Choose(Window owner, string kind)
        {
            GenericResults dialog = new GenericResults { DialogType = kind, Owner = owner };
            dialog.OnBrowse = () =>
            {
                dialog.DownloadedItem = Browse();
                dialog.SetValue(GenericResults.BrowseDialogResultProperty, dialog.DownloadedItem != null);
            };
            string chosen = dialog.ShowDialog() == true ? dialog.DownloadedItem : null;
            dialog.Dispose();
            return chosen;
        }

        private static string Browse()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }
    }
}
