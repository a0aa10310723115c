/*
 * Backs an options page whose handlers write choices into the shared AppFramePrefs and apply them
 * at once. Color scheme and border color changes go to the native window metrics. Tray folder
 * changes pass through the DefaultTrayFolder property callback, which saves prefs and reloads
 * trays. Scale changes reach the enclosing ApplicationFrame through UpdateFrameScaling.
 */
using Cyrofen.Utilities;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Providers;
using System.Reflection;

namespace Connect
{
    public partial class OptionsLandingPage : System.Windows.Controls.UserControl
    {
        public OptionsLandingPage()
        {
            InitializeComponent();
            // Dispose removes these same two dictionaries, so each construction is expected to be
            // paired with one Dispose call.
            this.Resources.MergedDictionaries.Add(SharedResourceDictionary.ColorDictionary);
            this.Resources.MergedDictionaries.Add(SharedResourceDictionary.SharedDictionary);
            // OnFolderChanged runs here only if the value differs from the default captured when
            // the property was registered.
            DefaultTrayFolder = AppPrefs.GetInstance().TrayRootDirectory;
            // The cast throws if the local search provider does not implement
            // IWindowsDesktopSearch.
            DesktopSearch = (IWindowsDesktopSearch)SearchProviders.Instance.LocalSearchProvider;
        }

        public void Dispose()
        {
            this.Resources.MergedDictionaries.Remove(SharedResourceDictionary.ColorDictionary);
            this.Resources.MergedDictionaries.Remove(SharedResourceDictionary.SharedDictionary);
        }

        public IWindowsDesktopSearch DesktopSearch
        {
            get { return (IWindowsDesktopSearch)GetValue(DesktopSearchProperty); }
            set { SetValue(DesktopSearchProperty, value); }
        }

        public static readonly DependencyProperty DesktopSearchProperty = DependencyProperty.Register("DesktopSearch", typeof(IWindowsDesktopSearch), typeof(OptionsLandingPage));


        public string DefaultTrayFolder
        {
            get { return (string)GetValue(DefaultTrayFolderProperty); }
            set { SetValue(DefaultTrayFolderProperty, value); }
        }

        /// <summary>
        /// The default is read once when the type initializes; each later change runs
        /// OnFolderChanged.
        /// </summary>
        public static readonly DependencyProperty DefaultTrayFolderProperty = DependencyProperty.Register("DefaultTrayFolder", typeof(string), typeof(OptionsLandingPage), new PropertyMetadata(AppPrefs.GetInstance().TrayRootDirectory, OnFolderChanged));

        public List<string> ColorSchemes
        {
            get { return (List<string>)GetValue(ColorSchemesProperty); }
            set { SetValue(ColorSchemesProperty, value); }
        }

        /// <summary>
        /// The scheme list is fetched once at type initialization and shared as the default by
        /// every instance.
        /// </summary>
        public static readonly DependencyProperty ColorSchemesProperty = DependencyProperty.Register("ColorSchemes", typeof(List<string>), typeof(OptionsLandingPage), new PropertyMetadata(CrlInterop.WindowMetrics.ColorSchemes()));

        public string CurrentColorScheme
        {
            get { return (string)GetValue(CurrentColorSchemeProperty); }
            set { SetValue(CurrentColorSchemeProperty, value); }
        }

        /// <summary>
        /// Also captured once at type initialization, so OnLoaded assigns the current scheme again.
        /// </summary>
        public static readonly DependencyProperty CurrentColorSchemeProperty = DependencyProperty.Register("CurrentColorScheme", typeof(string), typeof(OptionsLandingPage), new PropertyMetadata(AppPrefs.GetInstance().AppFramePrefs.ColorScheme));

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            AppFramePrefs prefs = AppPrefs.GetInstance().AppFramePrefs;

            // Find combo index from border color property name
            if (prefs.WindowBorderColor != null)
            {
                // The combo index is taken to follow the order of the Colors properties; with no
                // matching name the selection is left unchanged.
                PropertyInfo[] colors = typeof(Colors).GetProperties();
                for (int i = 0; i < colors.Length; ++i)
                {
                    if (colors[i].Name == prefs.WindowBorderColor)
                    {
                        WindowColorCombo.SelectedIndex = i;
                        break;
                    }
                }
            }

            // Notify property
            CurrentColorScheme = prefs.ColorScheme;
        }

        private void OnColorSchemeChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes raised before the page has loaded, such as initial binding, are
            // ignored.
            if (!IsLoaded) // re-entrancy guard
                return;

            // Change color scheme if contrast selection changed
            AppFramePrefs prefs = AppPrefs.GetInstance().AppFramePrefs;
            // ContrastCombo's index is used directly as an index into the same scheme list.
            string scheme = CrlInterop.WindowMetrics.ColorSchemes()[ContrastCombo.SelectedIndex];
            if (scheme != prefs.ColorScheme)
            {
                prefs.ColorScheme = scheme;
                // A new scheme clears the custom border color; the resulting deselection raises
                // OnWindowColorChanged with no added items, which it ignores.
                prefs.WindowBorderColor = null;
                WindowColorCombo.SelectedIndex = -1;
                CrlInterop.WindowMetrics.SwitchToColorScheme(prefs.ColorScheme);
            }
        }

        private void OnWindowColorChanged(object sender, SelectionChangedEventArgs e)
        {
            // Change Border color if color combo box changed
            AppFramePrefs prefs = AppPrefs.GetInstance().AppFramePrefs;
            // Combo items are PropertyInfo entries of Colors, and the property name is stored as
            // the border color.
            if (e.AddedItems.Count > 0)
            {
                PropertyInfo info = (PropertyInfo)e.AddedItems[0];
                prefs.WindowBorderColor = info.Name;
                CrlInterop.WindowMetrics.SetWindowBorderColor(prefs.WindowBorderColor);
            }
        }

        private void OnDownload(object sender, RoutedEventArgs e)
        {
            DesktopSearch.Download(AppBoxInfo.GetInstance().AppLangDir);
        }

        private void OnConfigure(object sender, RoutedEventArgs e)
        {
            DesktopSearch.Configure();
        }

        private void OnBrowseFolder(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog())
            {
                dlg.Description = Properties.Resources.SelectDefaultTrayLocation;
                dlg.SelectedPath = DefaultTrayFolder;
                // Only OK stores the folder, which then goes through OnFolderChanged.
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    DefaultTrayFolder = dlg.SelectedPath;
                }
            }
        }

        private void OnPreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Note: Setting focus on another element does not work when we handle it in OnPreviewKeyUp
                // (async issue?). Luckily tray settings are applied when the editbox loses focus.
                if (trayLocationEditBox.IsFocused)
                {
                    FocusNavigationDirection direction = FocusNavigationDirection.Up;
                    TraversalRequest request = new TraversalRequest(direction);
                    // Moving focus up takes it off the edit box so its lost-focus handling applies
                    // the tray setting.
                    trayLocationEditBox.MoveFocus(request);
                }
            }
        }

        private static void OnFolderChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // A null stored folder or a different value triggers a store, then a save, then a tray
            // reload, in that order.
            if (AppPrefs.GetInstance().TrayRootDirectory == null || AppPrefs.GetInstance().TrayRootDirectory != (string)e.NewValue)
            {
                AppPrefs.GetInstance().TrayRootDirectory = (string)e.NewValue;
                AppPrefsVM.GetInstance().SavePrefs(false);
                AppPrefsVM.GetInstance().LoadTrays();
            }
        }

        private void OnClearThumbnailCache(object sender, RoutedEventArgs e)
        {
            ICyrofenContentProvider lcProvider = SearchProviders.Instance.CyrofenContentSearchProvider as ICyrofenContentProvider;
            if (lcProvider != null)
            {
                lcProvider.ClearThumbnailCache();
            }
        }

        private void OnResetScaling(object sender, RoutedEventArgs e)
        {
            // The button click leaves the slider unfocused, so OnScalingChanged applies this reset
            // at once.
            scaleSlider.Value = 100.0;
        }

        private void OnScalingChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // While the slider has focus, changes are left for OnLostMouseCapture to apply.
            if (!scaleSlider.IsFocused)
                UpdateFrameScaling();
        }
            
        private void OnLostMouseCapture(object sender, System.Windows.Input.MouseEventArgs e)
        {
            UpdateFrameScaling();
        }

        protected override void OnPreviewKeyUp(System.Windows.Input.KeyEventArgs e)
        {
            double value;
            // Pressing Return with a number in scaleEdit, e.g. "150", moves the slider to 150;
            // text that does not parse is ignored.
            if (e.Key == Key.Return && double.TryParse(scaleEdit.Text, out value))
                scaleSlider.Value = value;
        }

        private void UpdateFrameScaling()
        {
            ApplicationFrame frame = CommonOperation.FindAncestor(typeof(ApplicationFrame), this) as ApplicationFrame;
            // When no ApplicationFrame ancestor is found, the scaling is left as it is.
            if (frame != null)
                frame.UpdateScaling();
        }
	}
}
