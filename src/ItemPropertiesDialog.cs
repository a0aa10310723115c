/*
 * Shows a modal property sheet for search results or a folder, and writes an edited name back
 * through the item's model. PropertiesDialogUtils gathers an ItemProperties object, opens
 * ItemPropertiesDialog with it and sets IsReadOnly from the item's or provider's modification
 * rights. The dialog fills one label/value row per property and collapses the pair when the data
 * is missing. It tracks edits through the ItemName dependency property. When OK is accepted with a
 * change, the same ItemProperties object carries the new name back and is passed to
 * ModifyProperties.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Text;
using System.Linq;
using Providers;
using System.Collections.Generic;

namespace Connect
{
    /// <summary>
    /// Interaction logic for ItemPropertiesDialog.xaml
    /// </summary>
    public partial class ItemPropertiesDialog : BaseWindow
    {
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ItemPropertiesDialog), new FrameworkPropertyMetadata(true));

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        /// <summary>
        /// Any change to this value after construction runs OnPropertyChanged, which marks the
        /// dialog as edited.
        /// </summary>
        public static readonly DependencyProperty ItemNameProperty =
            DependencyProperty.Register("ItemName", typeof(string), typeof(ItemPropertiesDialog), new FrameworkPropertyMetadata("", OnPropertyChanged));

        private string ItemName
        {
            get { return (string)GetValue(ItemNameProperty); }
            set { SetValue(ItemNameProperty, value); }
        }

        private static void OnPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ItemPropertiesDialog dlg = obj as ItemPropertiesDialog;
            if (dlg == null)
                return;

            dlg.m_bChangesMade = true;
        }

        /// <summary>
        /// This holds the caller's ItemProperties object itself, so the rename made in OnOKClick is
        /// seen through ModifiedProperties and by whoever built props.
        /// </summary>
        ItemProperties m_modifiedProperties;
        bool m_bChangesMade = false;


        /// <summary>
        /// Shlwapi helper that writes a short, human-readable size into the buffer. Its return
        /// value is ignored here.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Shlwapi.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern long StrFormatByteSize(
             long fileSize,
             [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)]
        StringBuilder buffer,
            int bufferSize);


        public ItemPropertiesDialog(ItemProperties props)
        {
            InitializeComponent();
            m_modifiedProperties = props;

            // Any object type other than a file is shown as a folder, with the "File folder" type
            // text and a Contains row.
            bool bIsFile = (props.objType == Providers.ItemProperties.ObjectType.otFile);

            this.Title = string.Format(Connect.Properties.Resources.TitleProperties, props.Name);

            imgFileIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(props.thumbnailUri));
            this.ItemName = props.Name;
            if (string.IsNullOrEmpty(props.Descr))
            {
                itemDescription.Visibility = Visibility.Collapsed;
                txtDescription.Visibility = Visibility.Collapsed;
            }
            else
            {
                itemDescription.Text = props.Descr;
            }

            if (bIsFile)
                itemType.Text = props.Type;
            else
                itemType.Text = Connect.Properties.Resources.FileFolder;

            // Sizes are rounded to whole numbers. For example, 1920.4 by 1080 shows "1920 x 1080".
            if (props.Dimensions != null && !props.Dimensions.Value.IsEmpty)
            {
                itemDimensions.Text = string.Format("{0:f0} x {1:f0}", props.Dimensions.Value.Width, props.Dimensions.Value.Height);
            }
            else
            {
                itemDimensions.Visibility = Visibility.Collapsed;
                txtDimensions.Visibility = Visibility.Collapsed;
            }

            itemPath.Text = props.Path;

            // For a Size of 2048, the row shows the shell's short form followed by "(2048 bytes)".
            // The buffer's capacity of 256 is passed as its length.
            if (props.Size != null)
            {
                StringBuilder bfrSize = new StringBuilder(256);
                StrFormatByteSize((long)props.Size, bfrSize, (int)bfrSize.Capacity);
                itemSize.Text = string.Format("{0:s} ({1:d} bytes)", bfrSize.ToString(), props.Size);
            }
            else
            {
                itemSize.Visibility = Visibility.Collapsed;
                txtSize.Visibility = Visibility.Collapsed;
            }

            if (bIsFile)
            {
                itemContains.Visibility = Visibility.Collapsed;
                txtContains.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Folders show their file and subfolder counts through the FolderContains format
                // string.
                itemContains.Text = string.Format(Connect.Properties.Resources.FolderContains, props.SubFilesCount, props.SubFoldersCount);
            }

            if (props.Created != null)
            {
                itemCreated.Text = props.Created.ToString();
            }
            else
            {
                itemCreated.Visibility = Visibility.Collapsed;
                txtCreated.Visibility = Visibility.Collapsed;
            }

            if (props.Modified != null)
            {
                itemModified.Text = props.Modified.ToString();
            }
            else
            {
                itemModified.Visibility = Visibility.Collapsed;
                txtModified.Visibility = Visibility.Collapsed;
            }

            if (props.Added != null)
            {
                itemAdded.Text = props.Added.ToString();
            }
            else
            {
                itemAdded.Visibility = Visibility.Collapsed;
                txtAdded.Visibility = Visibility.Collapsed;
            }

            // Assigning ItemName above already fired OnPropertyChanged, so the flag is cleared
            // here to make the dialog start unedited.
            m_bChangesMade = false;
        }

        void OnOKClick(object sender, RoutedEventArgs e)
        {
            // The name is copied only when the dialog is editable and edited. Otherwise
            // DialogResult is false, so the callers skip ModifyProperties.
            if( !IsReadOnly && m_bChangesMade)
            {
               m_modifiedProperties.Name = ItemName;
            }
            this.DialogResult = !IsReadOnly && m_bChangesMade;
        }

        public ItemProperties ModifiedProperties
        {
            get
            {
                return m_modifiedProperties;
            }
        }
    }

    public static class PropertiesDialogUtils
    {
        public static bool Show(IEnumerable<ISearchResultViewModel> viewModels)
        {
            ItemProperties props = new ItemProperties();
            // An empty selection returns false without showing a dialog.
            if (!GetProperties(viewModels, out props)) return false;

            ItemPropertiesDialog dlg = new ItemPropertiesDialog(props);
            // The dialog is read-only if even one selected item disallows modification.
            dlg.IsReadOnly = viewModels.Any(item => !item.AllowModification);

            bool propChanged = false;
            if (dlg.ShowDialog() == true)
            {
                // Execute property modifications for each of the files
                // in the selection.
                foreach (var viewModel in viewModels)
                {
                    // The compound OR evaluates the call every time, so each item gets
                    // ModifyProperties even after an earlier one reports a change. Every item
                    // receives the same properties, which were built from the first item. The
                    // result is true if any item changed.
                    propChanged |= viewModel.Model.ModifyProperties(dlg.ModifiedProperties);
                }
            }
            return propChanged;
        }

        public static bool Show(Folder folder)
        {
            if (folder == null ||
                folder.SearchFolder == null ||
                folder.SearchFolder.SearchResultItem == null)
            {
                return false;
            }

            ItemProperties props = new ItemProperties();
            folder.SearchFolder.SearchResultItem.GetProperties(out props);

            ItemPropertiesDialog dlg = new ItemPropertiesDialog(props);

            IProvider provider = SearchProviders.Instance.FindProviderById(folder.SearchFolder.SearchResultItem.ProviderID);
            // The dialog is read-only when no provider matches the item's ProviderID, when the
            // provider forbids modification, or when the folder is a root.
            dlg.IsReadOnly = provider == null || provider.AllowItemsModification == false || folder.IsRoot;

            bool propChanged = false;

            if (dlg.ShowDialog() == true)
            {
                propChanged = folder.SearchFolder.SearchResultItem.ModifyProperties(dlg.ModifiedProperties);
            }
            return propChanged;
        }

        private static bool GetProperties(IEnumerable<ISearchResultViewModel> items, out ItemProperties props)
        {
            props = new ItemProperties();
            // Count() walks the whole sequence just to test for emptiness. A zero count makes Show
            // return false.
            if (items.Count() <= 0) return false;

            // Only the first item supplies the displayed properties, whatever the size of the
            // selection.
            ISearchResultViewModel viewModel = items.First();   // Take first item's properties to display
            viewModel.Model.GetProperties(out props);
            return true;
        }
    }
}
