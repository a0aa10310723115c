/*
 * Shows three tree views (libraries, favourites and local folders) in three grid rows that can be
 * resized and collapsed, and keeps their contents in step with the AppPrefs singleton.
 * Left-clicking a tree item raises navigation or browse routed events. A folder that has children
 * first has them loaded on a background worker, then is browsed. ResetUI expands the trees toward
 * the folder in InitialNavArgs one level at a time, and TreeItemsCreated re-runs it whenever child
 * containers are generated. Section heights are kept as star values and saved to preferences
 * through SavePanelPrefs. A right-click stores rightClickItem and sets the header and enabled
 * properties used by the context-menu handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Connect
{
    public partial class ProvidersPanel : UserControl, IDisposable
    {
        /// <summary>
        /// The tree item under the last right-click. The context-menu handlers act on it.
        /// OnClosingContextMenu or the next left-button release in a tree deselects it and sets it
        /// back to null.
        /// </summary>
        private TreeViewItem rightClickItem = null;
        /// <summary>
        /// Created once, so the same delegate is passed to LoadChildrenAsynchronously and then
        /// removed from the worker in BrowseWhenChildrenLoaded.
        /// </summary>
        private RunWorkerCompletedEventHandler m_RunCompletedEventHander = null;

        public ProvidersPanel()
        {
            // The shared dictionaries are merged before InitializeComponent, so their resources
            // are already in place while the markup loads.
            this.Resources.MergedDictionaries.Add(SharedResourceDictionary.SharedDictionary);
            this.Resources.MergedDictionaries.Add(SharedResourceDictionary.TreeDictionary);

            InitializeComponent();

            // All three trees share one drag helper, but only the favourites tree gets a drop
            // helper, and it has file drops turned off.
            FavouritesListDragHelper dragHelper = new FavouritesListDragHelper();
            DragDropManager.SetDragHelper(foldersTree, dragHelper);
            DragDropManager.SetDragHelper(favoriteTree, dragHelper);
            DragDropManager.SetDragHelper(libraryTree, dragHelper);

            FavoritesListDropHelper dropHelper = new FavoritesListDropHelper(this);
            dropHelper.IsSupportFileDrop = false;
            DragDropManager.SetDropHelper(favoriteTree, dropHelper);

            m_RunCompletedEventHander = new RunWorkerCompletedEventHandler(BrowseWhenChildrenLoaded);

            // This subscription is never removed. Each time the folders tree generates its
            // top-level containers, ResetUI runs again.
            foldersTree.ItemContainerGenerator.StatusChanged += new EventHandler(TreeItemsCreated);
            libraryTree.MouseLeftButtonUp += new MouseButtonEventHandler(TreeViewMouseUp);
            favoriteTree.MouseLeftButtonUp += new MouseButtonEventHandler(TreeViewMouseUp);
            foldersTree.MouseLeftButtonUp += new MouseButtonEventHandler(TreeViewMouseUp);

            // Dispose removes this subscription. Removal with a new delegate works because
            // delegates compare by target and method.
            AppPrefs.GetInstance().PropertyChanged += new PropertyChangedEventHandler(AppPrefsPropertyChanged);

            PopulateLibraryList();

            // A context menu is not part of the visual tree, so it does not inherit the control's
            // name scope; sharing the scope lets names inside the menu resolve.
            NameScope.SetNameScope(foldersTree.ContextMenu, NameScope.GetNameScope(this));
            // The handler is registered on the control, so Expanded events bubbling up from tree
            // items in any of the three trees reach it.
            this.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(OnTreeViewExpanded));
        }

        /// <summary>
        /// Reverses parts of the constructor's setup: it removes the merged dictionaries, detaches
        /// the drag and drop helpers, clears the trees' ItemsSource bindings, unsubscribes from
        /// preference changes and drops the content.
        /// </summary>
        public void Dispose()
        {
            this.Resources.MergedDictionaries.Remove(SharedResourceDictionary.SharedDictionary);
            this.Resources.MergedDictionaries.Remove(SharedResourceDictionary.TreeDictionary);

            DragDropManager.SetDragHelper(foldersTree, null);
            DragDropManager.SetDragHelper(favoriteTree, null);
            DragDropManager.SetDragHelper(libraryTree, null);
            DragDropManager.SetDropHelper(favoriteTree, null);

            BindingOperations.ClearBinding(libraryTree, ItemsControl.ItemsSourceProperty);
            BindingOperations.ClearBinding(favoriteTree, ItemsControl.ItemsSourceProperty);
            BindingOperations.ClearBinding(foldersTree, ItemsControl.ItemsSourceProperty);

            AppPrefs.GetInstance().PropertyChanged -= new PropertyChangedEventHandler(AppPrefsPropertyChanged);

            this.Content = null;
        }

        /// <summary>
        /// Context-menu state, written by OnMouseRightButtonDown. These are dependency properties,
        /// so setting one raises a property-change notification.
        /// </summary>
        public bool IsExpandOrCollapseEnabled
        {
            get { return (bool)GetValue(IsExpandOrCollapseEnabledProperty); }
            set { SetValue(IsExpandOrCollapseEnabledProperty, value); }
        }

        public bool IsOpenFileLocationEnabled
        {
            get { return (bool)GetValue(IsOpenFileLocationEnabledProperty); }
            set { SetValue(IsOpenFileLocationEnabledProperty, value); }
        }

        public bool IsAddOrRemoveEnabled
        {
            get { return (bool)GetValue(IsAddOrRemoveEnabledProperty); }
            set { SetValue(IsAddOrRemoveEnabledProperty, value); }
        }

        public bool IsPropertiesEnabled
        {
            get { return (bool)GetValue(IsPropertiesEnabledProperty); }
            set { SetValue(IsPropertiesEnabledProperty, value); }
        }

        public string ExpandOrCollapseHeader
        {
            get { return (string)GetValue(ExpandOrCollapseHeaderProperty); }
            set { SetValue(ExpandOrCollapseHeaderProperty, value); }
        }

        public string AddOrRemoveHeader
        {
            get { return (string)GetValue(AddOrRemoveHeaderProperty); }
            set { SetValue(AddOrRemoveHeaderProperty, value); }
        }

        /// <summary>
        /// Dispatcher.Invoke runs each update on the control's dispatcher thread and waits for it
        /// to finish, whichever thread raised the change. A ContentFolders change rebuilds the
        /// library list in place. Folders and Favorites changes replace the bound collections. Any
        /// other property name is ignored.
        /// </summary>
        private void AppPrefsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ContentFolders")
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    PopulateLibraryList();
                }));
            }
            else if (e.PropertyName == "Folders")
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    LocalFolderList = AppPrefs.GetInstance().Folders;
                }));
            }
            else if (e.PropertyName == "Favorites")
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    FavoritesList = AppPrefs.GetInstance().Favorites;
                }));
            }
        }

        private void TreeItemsCreated(object sender, EventArgs e)
        {
            // Fires on every status change, but only the ContainersGenerated status matters.
            ItemContainerGenerator generator = (ItemContainerGenerator)sender;
            if (generator.Status == GeneratorStatus.ContainersGenerated)
            {
                // A tree item's generator is watched only until its children exist, the folders
                // tree's own for good.
                if (generator != foldersTree.ItemContainerGenerator)
                    generator.StatusChanged -= new EventHandler(TreeItemsCreated);
                // ResetUI starts again from the top of each tree, so every generation pass lets
                // ExpandToFolder go one level deeper.
                ResetUI();
            }
        }

        /// <summary>
        /// Read through NavigationPage's property identifier. InitialSearchArgsProperty adds this
        /// class as an owner of that same property.
        /// </summary>
        public InitialNavigationArguments InitialNavArgs
        {
            get { return (InitialNavigationArguments)GetValue(NavigationPage.InitialNavigationArgsProperty); }
        }

        /// <summary>
        /// Refills the existing collection instead of replacing it: libraries first, then content
        /// folders. The tree's ItemsSource is then set directly to that collection.
        /// </summary>
        public void PopulateLibraryList()
        {
            LibraryList.Clear();
            foreach (Library library in AppPrefs.GetInstance().Libraries)
            {
                LibraryList.Add(library);
            }
            foreach (Folder folder in AppPrefs.GetInstance().ContentFolders)
            {
                LibraryList.Add(folder);
            }
            libraryTree.ItemsSource = LibraryList;
        }

        public SearchableCollection LibraryList
        {
            get { return (SearchableCollection)GetValue(LibraryListProperty); }
            set { SetValue(LibraryListProperty, value); }
        }

        public SearchableCollection FavoritesList
        {
            get { return (SearchableCollection)GetValue(FavoritesListProperty); }
            set { SetValue(FavoritesListProperty, value); }
        }

        public SearchableCollection LocalFolderList
        {
            get { return (SearchableCollection)GetValue(LocalFolderListProperty); }
            set { SetValue(LocalFolderListProperty, value); }
        }

        /// <summary>
        /// Acts only when the initial selection is an available Folder. The favourites tree is
        /// searched first, then the library tree, then the folders tree, and only the first tree
        /// that finds the exact path selects it. For example, if favourites holds the folder, the
        /// other two trees still expand toward it but select nothing. The folders tree's result is
        /// not used. Each tree's scroll offset is restored only when InitialNavArgs holds a value
        /// for it.
        /// </summary>
        public void ResetUI()
        {
            if (InitialNavArgs.SelectedItem is Folder)
            {
                Folder folder = (Folder)InitialNavArgs.SelectedItem;
                if (!InitialNavArgs.SelectedItem.IsAvailable)
                    return;

                UnselectTree(favoriteTree);
                bool found = ExpandToFolder(favoriteTree, (SearchableCollection)favoriteTree.ItemsSource, folder.Path, true);
                UnselectTree(libraryTree);
                found |= ExpandToFolder(libraryTree, (SearchableCollection)libraryTree.ItemsSource, folder.Path, !found);
                UnselectTree(foldersTree);
                ExpandToFolder(foldersTree, (SearchableCollection)foldersTree.ItemsSource, folder.Path, !found);

                SetTreeScrollPosition(libraryTree, InitialNavArgs.LibraryScrollOffset);
                SetTreeScrollPosition(favoriteTree, InitialNavArgs.FavoritesScrollOffset);
                SetTreeScrollPosition(foldersTree, InitialNavArgs.FoldersScrollOffset);
            }
        }

        /// <summary>
        /// Turns the three rows into star sizes equal to their current pixel heights, so the rows
        /// keep their proportions as the panel changes size. For example, 200, 150 and 250 in a
        /// 600-high panel become 400, 300 and 500 when it grows to 1200.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            libraryRow.Height = new GridLength(libraryRow.ActualHeight, GridUnitType.Star);
            favoritesRow.Height = new GridLength(favoritesRow.ActualHeight, GridUnitType.Star);
            foldersRow.Height = new GridLength(foldersRow.ActualHeight, GridUnitType.Star);
        }

        private void OnSectionClick(object sender, RoutedEventArgs e)
        {
            // ClearValue removes the local IsChecked value that the click left on the button.
            ToggleButton toggle = (ToggleButton)sender;
            toggle.ClearValue(ToggleButton.IsCheckedProperty);

            // Each row's height is pinned to its current pixel height as a star value, so the
            // section and neighbour heights computed below are in pixels.
            libraryRow.Height = new GridLength(libraryRow.ActualHeight, GridUnitType.Star);
            favoritesRow.Height = new GridLength(favoritesRow.ActualHeight, GridUnitType.Star);
            foldersRow.Height = new GridLength(foldersRow.ActualHeight, GridUnitType.Star);

            AppPrefs prefs = AppPrefs.GetInstance();

            List<double> sizes = new List<double>();
            sizes.Add(Convert.ToDouble(prefs.SearchWindow.Panel.LibrarySize));
            sizes.Add(Convert.ToDouble(prefs.SearchWindow.Panel.FavoritesSize));
            sizes.Add(Convert.ToDouble(prefs.SearchWindow.Panel.FoldersSize));

            List<bool> collapsed = new List<bool>();
            collapsed.Add(prefs.SearchWindow.Panel.LibraryCollapsed);
            collapsed.Add(prefs.SearchWindow.Panel.FavoritesCollapsed);
            collapsed.Add(prefs.SearchWindow.Panel.FoldersCollapsed);

            List<RowDefinition> rows = new List<RowDefinition>();
            rows.Add(libraryRow);
            rows.Add(favoritesRow);
            rows.Add(foldersRow);

            // If the pointer is over neither the library panel nor the favourites panel, the click
            // counts as the folders section.
            int section = 2;
            if (libraryPanel.IsMouseOver)
                section = 0;
            else if (favoritePanel.IsMouseOver)
                section = 1;

            // Find the nearest expanded section below, or else above, the clicked one
            int neighbour = section + 1;
            // Example: clicking library with favourites collapsed and folders expanded gives
            // neighbour 2. Clicking folders starts at 3, skips this loop and searches above. If
            // every other section is collapsed, neighbour ends at -1 and the click changes
            // nothing.
            while (neighbour <= 2 && collapsed[neighbour])
            {
                neighbour++;
            }
            if (neighbour == 3)
            {
                neighbour = section - 1;
                while (neighbour >= 0 && collapsed[neighbour])
                {
                    neighbour--;
                }
            }

            if (neighbour != -1)
            {
                // Only the clicked section and its neighbour trade height, so their combined
                // height stays the same and the third row is untouched.
                double available = rows[section].ActualHeight + rows[neighbour].ActualHeight;
                if (collapsed[section])
                {
                    // Expanding uses the saved height, unless it is below 28, which is near the
                    // collapsed height; then it uses half of the available height. With 300
                    // available and a saved 20, both rows get 150. With a saved 290, the neighbour
                    // is kept at its floor of 46 and the section gets 254.
                    if (sizes[section] < kMinSectionHeight + 5d)
                    {
                        sizes[section] = available / 2d;
                    }
                    double neighbourHeight = Math.Max(available - sizes[section], kMinSectionHeight * 2d);
                    double sectionHeight = Math.Max(available - neighbourHeight, kMinSectionHeight * 2d);
                    rows[section].Height = new GridLength(sectionHeight, GridUnitType.Star);
                    rows[neighbour].Height = new GridLength(neighbourHeight, GridUnitType.Star);
                }
                else
                {
                    // Collapsing shrinks the section to the minimum height and hands the freed
                    // height to the neighbour. For example, 300 available gives 23 and 277.
                    // The height it had is the one it reopens at.
                    sizes[section] = rows[section].ActualHeight;
                    rows[section].Height = new GridLength(kMinSectionHeight, GridUnitType.Star);
                    rows[neighbour].Height = new GridLength(Math.Max(available - kMinSectionHeight, 0d), GridUnitType.Star);
                }
                // The flag flips only after the heights are set. The saved size list then holds
                // the height the section reopens at.
                collapsed[section] = !collapsed[section];
                SavePanelPrefs(sizes, collapsed);
            }
        }

        /// <summary>
        /// Writes the sections' heights and collapsed flags back to the preferences, so that the
        /// panel comes back as it was left.
        /// </summary>
        private static void SavePanelPrefs(List<double> sizes, List<bool> collapsed)
        {
            // Index 0 is library, 1 is favourites and 2 is folders; every caller builds its lists
            // in that order.
            PanelPrefs panel = AppPrefs.GetInstance().SearchWindow.Panel;
            panel.LibrarySize = sizes[0];
            panel.FavoritesSize = sizes[1];
            panel.FoldersSize = sizes[2];
            panel.LibraryCollapsed = collapsed[0];
            panel.FavoritesCollapsed = collapsed[1];
            panel.FoldersCollapsed = collapsed[2];
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Size changes before the control is loaded are ignored; OnLoaded sets the first star
            // heights.
            if (!this.IsLoaded)
                return;

            // The current total height of the three rows. It is shared out again below from the
            // saved sizes.
            double remaining = libraryRow.ActualHeight + favoritesRow.ActualHeight + foldersRow.ActualHeight;

            AppPrefs prefs = AppPrefs.GetInstance();

            List<double> sizes = new List<double>();
            sizes.Add(Convert.ToDouble(prefs.SearchWindow.Panel.LibrarySize));
            sizes.Add(Convert.ToDouble(prefs.SearchWindow.Panel.FavoritesSize));
            sizes.Add(Convert.ToDouble(prefs.SearchWindow.Panel.FoldersSize));

            List<bool> collapsed = new List<bool>();
            collapsed.Add(prefs.SearchWindow.Panel.LibraryCollapsed);
            collapsed.Add(prefs.SearchWindow.Panel.FavoritesCollapsed);
            collapsed.Add(prefs.SearchWindow.Panel.FoldersCollapsed);

            List<RowDefinition> rows = new List<RowDefinition>();
            rows.Add(libraryRow);
            rows.Add(favoritesRow);
            rows.Add(foldersRow);

            // The last expanded section takes whatever height is left
            int fillSection = 2;
            // Example: with folders collapsed and favourites expanded, favourites becomes the fill
            // section. If all three sections are collapsed, nothing is found and folders stays the
            // fill section, which still gets at least the minimum height.
            for (int index = 2; index >= 0; index--)
            {
                if (!collapsed[index])
                {
                    fillSection = index;
                    break;
                }
            }

            for (int index = 0; index <= 2; index++)
            {
                // A collapsed section takes the minimum height. The fill section's height is
                // overwritten below with whatever the others leave, but never less than the minimum
                // height. For example, a total of 600 with library at 200 and favourites at 150
                // leaves 250 for folders.
                double height = collapsed[index] ? kMinSectionHeight : sizes[index];
                rows[index].Height = new GridLength(height, GridUnitType.Star);
                if (index != fillSection)
                {
                    remaining -= height;
                }
            }
            rows[fillSection].Height = new GridLength(Math.Max(remaining, kMinSectionHeight), GridUnitType.Star);
        }

        /// <summary>
        /// When a splitter drag ends, each row's current pixel height is fixed as a star value and
        /// the heights are saved.
        /// </summary>
        private void SplitterDragCompleted(object sender, DragCompletedEventArgs e)
        {
            libraryRow.Height = new GridLength(libraryRow.ActualHeight, GridUnitType.Star);
            favoritesRow.Height = new GridLength(favoritesRow.ActualHeight, GridUnitType.Star);
            foldersRow.Height = new GridLength(foldersRow.ActualHeight, GridUnitType.Star);

            // A collapsed section keeps the height it reopens at.
            PanelPrefs panel = AppPrefs.GetInstance().SearchWindow.Panel;
            SavePanelPrefs(new List<double> {
                panel.LibraryCollapsed ? panel.LibrarySize : libraryRow.ActualHeight,
                panel.FavoritesCollapsed ? panel.FavoritesSize : favoritesRow.ActualHeight,
                panel.FoldersCollapsed ? panel.FoldersSize : foldersRow.ActualHeight },
                new List<bool> { panel.LibraryCollapsed, panel.FavoritesCollapsed, panel.FoldersCollapsed });
        }

        /// <summary>
        /// Handles the splitter below the library section. If library is collapsed, or both
        /// sections below it are, the event is marked handled and no height changes.
        /// </summary>
        private void OnLibrarySplitterDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Pinning every row to its current pixel height makes the star values pixels, so the
            // drag change can be added and subtracted directly.
            libraryRow.Height = new GridLength(libraryRow.ActualHeight, GridUnitType.Star);
            favoritesRow.Height = new GridLength(favoritesRow.ActualHeight, GridUnitType.Star);
            foldersRow.Height = new GridLength(foldersRow.ActualHeight, GridUnitType.Star);

            AppPrefs prefs = AppPrefs.GetInstance();
            if (prefs.SearchWindow.Panel.LibraryCollapsed)
            {
                e.Handled = true;
            }
            else if (prefs.SearchWindow.Panel.FavoritesCollapsed && prefs.SearchWindow.Panel.FoldersCollapsed)
            {
                e.Handled = true;
            }
            else
            {
                // The library grows by the drag amount, and the nearest expanded section below it
                // shrinks by the same amount, so the total stays constant. The amount is limited to
                // the two rows' heights, so neither row goes below zero.
                double change = Math.Max(-libraryRow.ActualHeight, Math.Min(e.VerticalChange,
                    (prefs.SearchWindow.Panel.FavoritesCollapsed ? foldersRow : favoritesRow).ActualHeight));
                libraryRow.Height = new GridLength(libraryRow.ActualHeight + change, GridUnitType.Star);
                if (!prefs.SearchWindow.Panel.FavoritesCollapsed)
                {
                    favoritesRow.Height = new GridLength(favoritesRow.ActualHeight - change, GridUnitType.Star);
                }
                else
                {
                    foldersRow.Height = new GridLength(foldersRow.ActualHeight - change, GridUnitType.Star);
                }
            }
        }

        /// <summary>
        /// Handles the splitter above the folders section, mirroring OnLibrarySplitterDragDelta.
        /// Folders shrinks by the change and the nearest expanded section above it grows by the
        /// same amount. Example: folders 100 and favourites 150 with a drag of 130 limited to 100
        /// gives 0 and 250. A drag of -200 is limited to -150, giving 250 and 0.
        /// </summary>
        private void OnFolderSplitterDragDelta(object sender, DragDeltaEventArgs e)
        {
            libraryRow.Height = new GridLength(libraryRow.ActualHeight, GridUnitType.Star);
            favoritesRow.Height = new GridLength(favoritesRow.ActualHeight, GridUnitType.Star);
            foldersRow.Height = new GridLength(foldersRow.ActualHeight, GridUnitType.Star);

            AppPrefs prefs = AppPrefs.GetInstance();
            if (prefs.SearchWindow.Panel.FoldersCollapsed)
            {
                e.Handled = true;
            }
            else if (prefs.SearchWindow.Panel.FavoritesCollapsed && prefs.SearchWindow.Panel.LibraryCollapsed)
            {
                e.Handled = true;
            }
            else
            {
                double change = Math.Max(-(prefs.SearchWindow.Panel.FavoritesCollapsed ? libraryRow : favoritesRow).ActualHeight,
                    Math.Min(e.VerticalChange, foldersRow.ActualHeight));
                foldersRow.Height = new GridLength(foldersRow.ActualHeight - change, GridUnitType.Star);
                if (!prefs.SearchWindow.Panel.FavoritesCollapsed)
                {
                    favoritesRow.Height = new GridLength(favoritesRow.ActualHeight + change, GridUnitType.Star);
                }
                else
                {
                    libraryRow.Height = new GridLength(libraryRow.ActualHeight + change, GridUnitType.Star);
                }
            }
        }

        /// <summary>
        /// Raises the libraries navigation only for an event raised on the sender itself, not for
        /// one that bubbled up from an element inside it. No item is passed.
        /// </summary>
        private void OnLibrariesSelected(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource == sender)
            {
                this.RaiseEvent(new NavigateEventArgs(this, eLandingPage.eLibraries, null));
            }
        }

        /// <summary>
        /// Same rule as OnLibrariesSelected, but for the folders landing page.
        /// </summary>
        private void OnFoldersSelected(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource == sender)
            {
                this.RaiseEvent(new NavigateEventArgs(this, eLandingPage.eFolders, null));
            }
        }

        private void TreeViewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The first left-button release after a right-click only clears the right-click
            // selection and does not navigate.
            if (rightClickItem != null)
            {
                rightClickItem.IsSelected = false;
                rightClickItem = null;
            }
            else
            {
                TreeView tree = (TreeView)sender;
                // The cast requires every tree item to be a Searchable. A selection that is
                // neither a Library nor a Folder does nothing.
                Searchable selected = (Searchable)tree.SelectedItem;
                if (selected == null)
                    return;

                // A Folder is also a Library, so only a library that is no folder opens the
                // libraries page.
                if (selected is Library && !(selected is Folder))
                {
                    this.RaiseEvent(new NavigateEventArgs(this, eLandingPage.eLibraries, selected));
                }
                else if (selected is Folder)
                {
                    if (!selected.IsAvailable)
                        return;

                    Folder folder = (Folder)selected;
                    // A folder with children is browsed only after its children load on the
                    // worker. A folder without children is browsed at once.
                    if (folder.SearchFolder.HasChildren)
                    {
                        folder.LoadChildrenAsynchronously(m_RunCompletedEventHander);
                    }
                    else
                    {
                        BrowseToFolder(folder);
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the worker started by LoadChildrenAsynchronously completes. The worker's
        /// result is the folder to browse. The handler is removed from that worker so it runs once
        /// per load. Any override cursor is cleared.
        /// </summary>
        private void BrowseWhenChildrenLoaded(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorker worker = (BackgroundWorker)sender;
            worker.RunWorkerCompleted -= m_RunCompletedEventHander;
            BrowseToFolder((Folder)e.Result);
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Records each tree's vertical scroll offset, using 0 when no ScrollViewer is found inside
        /// a tree. It then raises a BrowseEventArgs that carries these offsets together with the
        /// folder.
        /// </summary>
        private void BrowseToFolder(Folder folder)
        {
            double libraryOffset = 0d;
            ScrollViewer scrollViewer = CommonOperation.FindDecendent(typeof(ScrollViewer), libraryTree) as ScrollViewer;
            if (scrollViewer != null)
            {
                libraryOffset = scrollViewer.VerticalOffset;
            }

            double favoritesOffset = 0d;
            scrollViewer = CommonOperation.FindDecendent(typeof(ScrollViewer), favoriteTree) as ScrollViewer;
            if (scrollViewer != null)
            {
                favoritesOffset = scrollViewer.VerticalOffset;
            }

            double foldersOffset = 0d;
            scrollViewer = CommonOperation.FindDecendent(typeof(ScrollViewer), foldersTree) as ScrollViewer;
            if (scrollViewer != null)
            {
                foldersOffset = scrollViewer.VerticalOffset;
            }

            this.RaiseEvent(new BrowseEventArgs(this, folder, libraryOffset, favoritesOffset, foldersOffset));
        }

        private void FavoriteTreeKeyUp(object sender, KeyEventArgs e)
        {
            // The Delete key removes a favourite only while the favourites tree has a selection.
            if (e.Key == Key.Delete && favoriteTree.SelectedItem != null)
            {
                DeleteItemFromFavorites();
            }
        }

        /// <summary>
        /// The index is taken before removal, so after removing, the item that was just before the
        /// deleted one is at index - 1 and gets the selection and focus. Example: deleting index 3
        /// selects the item now at 2. Deleting index 0 selects nothing. The favourites are then
        /// marked as customised, and a GeneralSettings change is raised.
        /// </summary>
        private void DeleteItemFromFavorites()
        {
            Searchable selected = (Searchable)favoriteTree.SelectedItem;
            int index = FavoritesList.IndexOf(selected);
            FavoritesList.Remove(selected);
            if (index > 0)
            {
                TreeViewItem previous = TreeViewExtensions.ContainerFromItem(favoriteTree, FavoritesList[index - 1]);
                previous.IsSelected = true;
                previous.Focus();
            }

            AppPrefs.GetInstance().GeneralSettings.FavoritesCustomized = true;
            AppPrefs.GetInstance().NotifyPropertyChanged("GeneralSettings");
        }

        private void UnselectTree(TreeView selectedTree)
        {
            // If the selected item has no generated container, the tree's selection is left as it
            // is.
            TreeViewItem selectedItem = TreeViewExtensions.ContainerFromItem(selectedTree, selectedTree.SelectedItem);
            if (selectedItem != null)
            {
                selectedItem.IsSelected = false;
            }
        }

        private void SetTreeScrollPosition(TreeView tree, double? scrollPosition)
        {
            // A null offset means that tree's scroll position is left unchanged.
            if (!scrollPosition.HasValue)
                return;

            ScrollViewer scrollViewer = CommonOperation.FindDecendent(typeof(ScrollViewer), tree) as ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollPosition.Value);
            }
        }

        /// <summary>
        /// Searches one level of the tree for the first available Folder whose IsEqualOrChildPath
        /// returns true for the path. An exact match is selected when bSelect is set, and the
        /// method returns true. If the matching item's children already have containers, the search
        /// continues one level down. If they do not, the children are loaded, the item is expanded,
        /// and the method stops and returns false; TreeItemsCreated later calls ResetUI, which
        /// resumes the search. If the matching item has no container yet, the search stops and
        /// returns false.
        /// </summary>
        private bool ExpandToFolder(TreeView tree, SearchableCollection folders, string strPath, bool bSelect)
        {
            if (folders == null)
                return false;

            foreach (Searchable item in folders)
            {
                if (!(item is Folder) || !item.IsAvailable)
                    continue;

                Folder folder = (Folder)item;
                if (!folder.IsEqualOrChildPath(strPath))
                    continue;

                TreeViewItem container = TreeViewExtensions.ContainerFromItem(tree, folder);
                if (container == null)
                    break;

                if (strPath == folder.SearchFolder.Path)
                {
                    if (bSelect)
                    {
                        container.IsSelected = true;
                        container.Focus();
                        // The item gets the tree's own context menu.
                        container.ContextMenu = tree.ContextMenu;
                    }
                    return true;
                }

                if (container.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                {
                    // A root network path is expanded only in the tree that selects. Otherwise the
                    // loop moves on to the next item.
                    if (!folder.IsRootNetworkPath || bSelect)
                    {
                        // Expansion continues once the child containers have been generated
                        folder.LoadChildren();
                        container.IsExpanded = true;
                        container.ItemContainerGenerator.StatusChanged += new EventHandler(TreeItemsCreated);
                        container.ContextMenu = tree.ContextMenu;
                        break;
                    }
                }
                else
                {
                    return ExpandToFolder(tree, folder.Children, strPath, bSelect);
                }
            }
            return false;
        }

        /// <summary>
        /// The first time an item expands, its folder loads its sub-folders. When the child
        /// containers appear, this handler is removed. Setting Handled stops the Expanded event
        /// from bubbling further.
        /// </summary>
        private void OnTreeViewExpanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem sourceItem = e.OriginalSource as TreeViewItem;
            if (sourceItem != null && sourceItem.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
            {
                // The folder holds only a placeholder until its sub-folders are listed.
                Folder expandedFolder = sourceItem.Header as Folder;
                if (expandedFolder != null)
                {
                    expandedFolder.LoadChildren();
                }

                // When an item's children are first generated, each child container gets this
                // Expanded handler and the folders tree's container style, so deeper levels behave
                // the same way.
                EventHandler statusChanged = null;
                // Declared before it is assigned, so the lambda can remove itself once the
                // containers exist.
                statusChanged = (obj, args) =>
                {
                    if ((obj as ItemContainerGenerator).Status == GeneratorStatus.ContainersGenerated)
                    {
                        sourceItem.ItemContainerGenerator.StatusChanged -= statusChanged;
                        foreach (Folder child in sourceItem.Items)
                        {
                            TreeViewItem childItem = (TreeViewItem)sourceItem.ItemContainerGenerator.ContainerFromItem(child);
                            if (childItem != null)
                            {
                                childItem.Expanded += new RoutedEventHandler(OnTreeViewExpanded);
                                childItem.ItemContainerStyle = foldersTree.ItemContainerStyle;
                            }
                        }
                    }
                };
                sourceItem.ItemContainerGenerator.StatusChanged += statusChanged;
            }
            e.Handled = true;
        }

        private void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Walks up the visual tree from the clicked element to the first element whose type is
            // exactly TreeViewItem. The result is null if the click was outside any item.
            rightClickItem = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
            if (rightClickItem != null)
            {
                if (rightClickItem.IsExpanded)
                    ExpandOrCollapseHeader = kCollapse;
                else
                    ExpandOrCollapseHeader = kExpand;

                // Expand or collapse is enabled only for an item that has child items.
                if (rightClickItem.Items.Count > 0)
                    IsExpandOrCollapseEnabled = true;
                else
                    IsExpandOrCollapseEnabled = false;

                // Selecting the item also makes it its tree's SelectedItem. OnAddOrRemove relies
                // on this when it deletes from favourites.
                rightClickItem.IsSelected = true;

                // Only an item in the library tree can turn off the file-system entries: it must
                // be the selected library item and a Library that is not a Folder.
                Searchable selectedLibraryItem = (Searchable)libraryTree.SelectedItem;
                TreeViewItem libraryContainer = TreeViewExtensions.ContainerFromItem(libraryTree, selectedLibraryItem);
                bool isFileSystemItem = true;
                // A Library entry in the library tree has no file-system location, so Open file
                // location and Properties are disabled for it; a Folder (also a Library) keeps them.
                if (libraryContainer != null && libraryContainer == rightClickItem)
                {
                    isFileSystemItem = !(selectedLibraryItem is Library) || selectedLibraryItem is Folder;
                }

                IsOpenFileLocationEnabled = isFileSystemItem;
                IsAddOrRemoveEnabled = true;
                IsPropertiesEnabled = isFileSystemItem;
                e.Handled = true;
            }
            else
            {
                ExpandOrCollapseHeader = kExpand;
                IsExpandOrCollapseEnabled = false;
                IsOpenFileLocationEnabled = false;
                IsAddOrRemoveEnabled = false;
                IsPropertiesEnabled = false;
            }

            // The add-or-remove header depends only on whether the pointer is over the favourites
            // panel, not on the clicked item.
            if (favoritePanel.IsMouseOver)
                AddOrRemoveHeader = kRemoveFromFav;
            else
                AddOrRemoveHeader = kAddToFav;
        }

        /// <summary>
        /// Uses an exact type test, so an element whose type derives from T is passed over. The
        /// result is null when no such ancestor exists.
        /// </summary>
        private static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            while (source != null && source.GetType() != typeof(T))
            {
                source = VisualTreeHelper.GetParent(source);
            }
            return source;
        }

        private void OnExpandOrCollapse(object sender, RoutedEventArgs e)
        {
            if (rightClickItem != null)
            {
                // The menu header shown at right-click decides the direction: Expand expands the
                // item, and the collapse header collapses it.
                rightClickItem.IsExpanded = ExpandOrCollapseHeader == kExpand;
            }
        }

        private void OnOpenFileLocation(object sender, RoutedEventArgs e)
        {
            if (rightClickItem != null)
            {
                // A direct cast, so the item's header must be a Folder or null. A null header does
                // nothing.
                Folder folder = (Folder)rightClickItem.Header;
                if (folder != null)
                    AppLauncher.GetInstance().Open(folder.Path);
            }
        }

        private void OnAddOrRemove(object sender, RoutedEventArgs e)
        {
            if (rightClickItem != null)
            {
                // The header is read with "as", so adding does nothing for a non-folder item or
                // for a folder already in the favourites. Removing deletes whatever the favourites
                // tree has selected.
                Folder folder = rightClickItem.Header as Folder;
                if (AddOrRemoveHeader == kAddToFav)
                {
                    if (folder != null && !FavoritesList.Contains(folder))
                    {
                        FavoritesList.Add(folder);
                    }
                }
                else
                {
                    DeleteItemFromFavorites();
                }
            }
        }

        private void OnProperties(object sender, RoutedEventArgs e)
        {
            if (rightClickItem != null)
            {
                // Like OnOpenFileLocation, but opens the folder's properties instead of its
                // location.
                Folder folder = (Folder)rightClickItem.Header;
                if (folder != null)
                    AppLauncher.GetInstance().ShowProperties(folder.Path);
            }
        }

        private void OnClosingContextMenu(object sender, RoutedEventArgs e)
        {
            if (rightClickItem != null)
            {
                // Clearing the item here means the next left-button release in a tree navigates
                // normally.
                rightClickItem.IsSelected = false;
                rightClickItem = null;
            }
        }

        /// <summary>
        /// Shares NavigationPage's property instead of registering a new one, which is why
        /// InitialNavArgs reads it through NavigationPage's identifier.
        /// </summary>
        public static readonly DependencyProperty InitialSearchArgsProperty =
            NavigationPage.InitialNavigationArgsProperty.AddOwner(typeof(ProvidersPanel));

        /// <summary>
        /// The default is the Favorites collection as it is when the class is initialised. Later
        /// replacements arrive through AppPrefsPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty FavoritesListProperty =
            DependencyProperty.Register("FavoritesList", typeof(SearchableCollection), typeof(ProvidersPanel),
                new FrameworkPropertyMetadata(AppPrefs.GetInstance().Favorites));

        /// <summary>
        /// A metadata default is one object, so every instance of this control starts with the same
        /// collection, and PopulateLibraryList clears and refills it in place.
        /// </summary>
        public static readonly DependencyProperty LibraryListProperty =
            DependencyProperty.Register("LibraryList", typeof(SearchableCollection), typeof(ProvidersPanel),
                new FrameworkPropertyMetadata(new SearchableCollection()));

        public static readonly DependencyProperty LocalFolderListProperty =
            DependencyProperty.Register("LocalFolderList", typeof(SearchableCollection), typeof(ProvidersPanel),
                new FrameworkPropertyMetadata(AppPrefs.GetInstance().Folders));

        /// <summary>
        /// Both header defaults are the same resource strings as kExpand and kAddToFav, so the
        /// header comparisons hold before any right-click.
        /// </summary>
        public static readonly DependencyProperty ExpandOrCollapseHeaderProperty =
            DependencyProperty.Register("ExpandOrCollapseHeader", typeof(string), typeof(ProvidersPanel),
                new FrameworkPropertyMetadata(Connect.Properties.Resources.Expand));

        public static readonly DependencyProperty AddOrRemoveHeaderProperty =
            DependencyProperty.Register("AddOrRemoveHeader", typeof(string), typeof(ProvidersPanel),
                new FrameworkPropertyMetadata(Connect.Properties.Resources.AddToFavorites));

        public static readonly DependencyProperty IsExpandOrCollapseEnabledProperty =
            DependencyProperty.Register("IsExpandOrCollapseEnabled", typeof(bool), typeof(ProvidersPanel),
                new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsOpenFileLocationEnabledProperty =
            DependencyProperty.Register("IsOpenFileLocationEnabled", typeof(bool), typeof(ProvidersPanel),
                new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsAddOrRemoveEnabledProperty =
            DependencyProperty.Register("IsAddOrRemoveEnabled", typeof(bool), typeof(ProvidersPanel),
                new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsPropertiesEnabledProperty =
            DependencyProperty.Register("IsPropertiesEnabled", typeof(bool), typeof(ProvidersPanel),
                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// The menu handlers compare the header properties with these values by string value to
        /// tell which action the menu shows.
        /// </summary>
        private static readonly string kExpand = Connect.Properties.Resources.Expand;
        private static readonly string kCollapse = Connect.Properties.Resources.Collapse;
        private static readonly string kAddToFav = Connect.Properties.Resources.AddToFavorites;
        private static readonly string kRemoveFromFav = Connect.Properties.Resources.RemoveFromFavorites;
        /// <summary>
        /// The height a collapsed section takes. OnSectionClick also uses 28 (this + 5) as the
        /// threshold for reopening at half height, and 46 (twice this) as the floor for an
        /// expanding pair.
        /// </summary>
        private static readonly double kMinSectionHeight = 23d;
    }
}
