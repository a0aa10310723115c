using CrlInterop;
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace Connect
{
    /// <summary>
    /// This converter determines whether to present Open or Import for the search result view's context menu entry
    /// </summary>
    public class OpenInDesignerTextConverter : IValueConverter
    {
        /// <summary>
        /// Any value that is not a search result view model falls back to the "Open" label.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null ||
                !(value is Providers.ISearchResultViewModel))
                return Properties.Resources.OpenInDesigner;

            Providers.ISearchResultViewModel viewmodel = (Providers.ISearchResultViewModel)value;

            // A null URI gives a null suffix, which matches no bitmap format, so the label is
            // "Open" unless the item is a web item.
            string fileSuffix = viewmodel.URI == null ? null : Path.GetExtension(viewmodel.URI);

            // The extension keeps its dot, e.g. ".png", and is compared case-insensitively against
            // the bitmap format list.
            if (FiltersINI.BitmapFormats.Contains(fileSuffix, StringComparer.InvariantCultureIgnoreCase) ||
                (viewmodel is Providers.WebItemViewModel))
            {
                // IF it's a bitmap or it's a web item, present "Import..." option
                return Properties.Resources.ImportInDesigner;
            }
            else
            {
                // ELSE present "Open..."
                return Properties.Resources.OpenInDesigner;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// Converts a item viewmodel to a link badge, or null
    /// </summary>
    public class BadgeSelector : IValueConverter
    {
        /// <summary>
        /// Returns null for anything that is not a web item, so local items and web folders show no
        /// badge.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Providers.WebItemViewModel viewmodel = value as Providers.WebItemViewModel;
            if (viewmodel == null)
                return null; // Null is the badge for LocalItemViewModel

            if (viewmodel.Model is Providers.WebItemFolder)
                return null; // Folders can't have badges

            // The provider maps the model's badge key to the badge object to display.
            return viewmodel.Provider.Badge(viewmodel.Model.Badge);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// MultiValueConverter for MultiBindings to a Popup. Given whether the first window is visible (values[0]),
    /// the anchor PlacementTarget (values[1]) and a visual in the first window (values[2]) returns Visible or Collapsed
    /// whether the anchor is farther up the screen than the visual.
    /// Used to determine whether to show a popup above or below the anchor element.
    /// If an element is missing or detached from the visual tree, it returns Collapsed.
    /// </summary>
    public class VisibleIfFirstWindowVerticallyAboveConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] must be a bool; any other type throws on the cast. Only this slot is unboxed
        /// directly.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool firstWindowVisible = (bool)values[0];
            if (!firstWindowVisible)
                return System.Windows.Visibility.Collapsed;

            FrameworkElement anchor = values[1] as FrameworkElement;
            FrameworkElement firstWindowVisual = values[2] as FrameworkElement;

            // If one of the elements is null/detached from visual tree, don't crash
            if (anchor == null ||
                firstWindowVisual == null ||
                PresentationSource.FromVisual(anchor) == null ||
                PresentationSource.FromVisual(firstWindowVisual) == null)
                return System.Windows.Visibility.Collapsed;

            Point firstWindowVisualPoint = firstWindowVisual.PointToScreen(new Point(0, 0));
            Point anchorPoint = anchor.PointToScreen(new Point(0, 0));

            bool firstWindowVerticallyAboveVisual = false;
            // Screen Y grows downward, so a smaller Y means the anchor sits higher on screen.
            // Equal Y gives Collapsed.
            if (anchorPoint.Y < firstWindowVisualPoint.Y)
                firstWindowVerticallyAboveVisual = true;

            if (firstWindowVerticallyAboveVisual)
                return System.Windows.Visibility.Visible;
            else
                return System.Windows.Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// Used to set the vertical offset of a popup since the popup's absolutePosition is inconsistent between platforms
    /// that use VirtualDesktopManager and those that don't. Popup is the 3rd argument
    /// </summary>
    public class PopupVerticalOffsetConverter : IMultiValueConverter
    {
        public double OffsetAmount { get; set; }

        /// <summary>
        /// values[0] and values[1] must be Visibility values, and values[2] must be the Popup. A
        /// null popup throws once either branch runs.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            System.Windows.Visibility startVis = (System.Windows.Visibility)values[0];
            System.Windows.Visibility endVis = (System.Windows.Visibility)values[1];
            System.Windows.Controls.Primitives.Popup popup = values[2] as System.Windows.Controls.Primitives.Popup;

            // The offset is set only when exactly one of the two visibilities is Visible. Any
            // other pair leaves the previous offset in place.
            if (startVis == System.Windows.Visibility.Visible && endVis == System.Windows.Visibility.Collapsed)
                popup.VerticalOffset = -1 * OffsetAmount;
            else if (endVis == System.Windows.Visibility.Visible && startVis == System.Windows.Visibility.Collapsed)
                popup.VerticalOffset = OffsetAmount;

            // Voodoo; returns a string for no reason
            return "";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// Converts the supplied visuals to a set pixel difference between the left side of the user visual and the left side of the reference visual.
    /// Whether the first window is visible is the first value in the array, the user visual the second and the reference visual the third.
    /// Adjust for when reference visual is different width than the transformed item.
    /// This is used when the visual is rotated such that the width and height values will not be accurate for size comparisons.
    /// </summary>
    public class TranslationXTransformConverter : IMultiValueConverter
    {
        public double TransformedItemWidth { get; set; }

        /// <summary>
        /// Returns 0 when the window is hidden or either visual is missing or detached, so the
        /// transform falls back to no shift.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool firstWindowVisible = (bool)values[0];
            if (!firstWindowVisible)
                return (double)0;

            FrameworkElement user = values[1] as FrameworkElement;
            FrameworkElement reference = values[2] as FrameworkElement;

            // If one of the elements is null/detached from visual tree, don't crash
            if (user == null ||
                reference == null ||
                PresentationSource.FromVisual(user) == null ||
                PresentationSource.FromVisual(reference) == null)
                return (double)0;

            Point userPoint = user.PointToScreen(new Point(0, 0));
            Point referencePoint = reference.PointToScreen(new Point(0, 0));

            // Left-edge gap plus half the width difference centers the item on the reference,
            // minus one pixel. Example: gap 40, reference 100, item 60 gives 40 + 20 - 1 = 59.
            double x = ((referencePoint.X - userPoint.X) + ((reference.ActualWidth - TransformedItemWidth) / 2)) - 1;
            return x;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// This converter converts Providers.AssetType to a string label.
    /// </summary>
    public class AssetTypeToStringConverter : IValueConverter
    {
        /// <summary>
        /// The value must be an AssetType; a null or other type throws on the unboxing cast. Values
        /// without a case give an empty label.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Providers.AssetType assetType = (Providers.AssetType)value;

            switch (assetType)
            {
                case Providers.AssetType.Fill:
                    return Properties.Resources.AssetType_Fill;
                case Providers.AssetType.Photo:
                    return Properties.Resources.AssetType_Photo;
                case Providers.AssetType.Vector:
                    return Properties.Resources.AssetType_Vector;
                case Providers.AssetType.ImageList:
                    return Properties.Resources.AssetType_ImageList;
                case Providers.AssetType.Font:
                    return Properties.Resources.AssetType_Font;
                case Providers.AssetType.Template:
                    return Properties.Resources.AssetType_Template;
                case Providers.AssetType.PhotoObject:
                    return Properties.Resources.AssetType_PhotoObject;
                case Providers.AssetType.PhotoFrame:
                    return Properties.Resources.AssetType_PhotoFrame;
                case Providers.AssetType.BitmapPattern:
                    return Properties.Resources.AssetType_BitmapPattern;
                case Providers.AssetType.VectorPattern:
                    return Properties.Resources.AssetType_VectorPattern;
                case Providers.AssetType.Application:
                    return Properties.Resources.AssetType_Application;
                case Providers.AssetType.Extension:
                    return Properties.Resources.AssetType_Extension;
                case Providers.AssetType.Plugin:
                    return Properties.Resources.AssetType_Plugin;
                case Providers.AssetType.Plan:
                    return Properties.Resources.AssetType_Plan;
                case Providers.AssetType.Unknown:
                    return Properties.Resources.AssetType_Unknown;
                default:
                    return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// This converter converts Providers.AssetSubType to a string label.
    /// </summary>
    public class AssetSubTypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be an AssetSubType; None and unlisted values give an empty label.
            Providers.AssetSubType assetSubType = (Providers.AssetSubType)value;

            switch (assetSubType)
            {
                case Providers.AssetSubType.BitmapFill:
                    return Properties.Resources.AssetSubType_BitmapFill;
                case Providers.AssetSubType.VectorFill:
                    return Properties.Resources.AssetSubType_VectorFill;
                case Providers.AssetSubType.FountainFill:
                    return Properties.Resources.AssetSubType_FountainFill;
                case Providers.AssetSubType.Generic:
                    return Properties.Resources.AssetSubType_Generic;
                case Providers.AssetSubType.VSTA:
                    return Properties.Resources.AssetSubType_VSTA;
                case Providers.AssetSubType.VBA:
                    return Properties.Resources.AssetSubType_VBA;
                case Providers.AssetSubType.CPG:
                    return Properties.Resources.AssetSubType_CPG;
                case Providers.AssetSubType.Addon:
                    return Properties.Resources.AssetSubType_Addon;
                case Providers.AssetSubType.Plugin:
                    return Properties.Resources.AssetSubType_Plugin;
                case Providers.AssetSubType.Other:
                    return Properties.Resources.AssetSubType_Other;
                case Providers.AssetSubType.None:
                default:
                    return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// Converts MultiLanguageString keywords to a UI language string if available, otherwise default language.
    /// </summary>
    public class KeywordsToUILangKeywordsConverter : IValueConverter
    {
        /// <summary>
        /// The value must be a MultiLanguageString or null. Null passes through as null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            MultiLanguageString multiLanguageKeywords = (MultiLanguageString)value;

            // Need to set the language for the data, otherwise just gets the default language string.
            string uiKeywords = multiLanguageKeywords.GetLangString(Cyrofen.Utilities.AppBoxInfo.GetInstance().AppLangDir.ToLower());

            // Fallback to default title if no UI language match; Fallback to blank if nothing found
            if (uiKeywords == null)
            {
                uiKeywords = multiLanguageKeywords.GetDefaultLangString();
                // Never returns null for a non-null input, so the bound text is at least empty.
                if (String.IsNullOrEmpty(uiKeywords))
                    uiKeywords = "";
            }

            return uiKeywords;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// Toggles labels in a paragraph (used for related header label and keywords)
    /// </summary>
    public class TextToHyperLinkConverter : IMultiValueConverter
    {
        /// <summary>
        /// This mutates the TextBlock's Inlines as a side effect. The returned string is only the
        /// binding's result, not the rendered content.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null &&
                values[0] != null &&
                values[0] is TextBlock &&
                values[1] != null &&
                values[1] is string)
            {
                TextBlock textBlock = (TextBlock)values[0];
                Style linkStyle = (Style)textBlock.FindResource("MouseOverHighlightedHyperLink");

                // Each run replaces the links of the previous one.
                textBlock.Inlines.Clear();

                // Entries are split on ';'. An empty input yields one empty entry, which still
                // produces an empty link.
                List<string> seperatedWords = new List<string>(((string)values[1]).Trim().Split(new char[] { ';' }));
                foreach (string word in seperatedWords)
                {
                    // Separators are added only between links.
                    if (textBlock.Inlines.Count > 0)
                        textBlock.Inlines.Add(", ");

                    Hyperlink hLink = new Hyperlink(new Run(word.Trim()));
                    hLink.Style = linkStyle;
                    // An entry containing a backslash is treated as a folder path, not a keyword.
                    bool isDirectory = word.Contains(@"\");
                    if (isDirectory)
                    {
                        Providers.IProvider cyrofenProvider = Providers.SearchProviders.Instance.CyrofenContentSearchProvider;
                        Folder fav = null;
                        // The content provider's library list is tried first, then local folders.
                        // A folder found in neither gets a link with no click handler.
                        if (cyrofenProvider != null)
                        {
                            fav = AppPrefsVM.GetInstance().FindFolderViewModel(AppPrefsVM.GetInstance().LibraryListViewModel, cyrofenProvider.Guid, word);
                        }

                        if (fav == null)
                        {
                            fav = AppPrefsVM.GetInstance().FindFolderViewModel(AppPrefsVM.GetInstance().Folders, Providers.SearchProviders.Instance.LocalSearchProvider.Guid, word);
                        }

                        if (fav != null)
                        {
                            // Clicked event only needed for directories; Uri event handled in xaml
                            hLink.Click += new RoutedEventHandler(delegate (object senderr, System.Windows.RoutedEventArgs routedEventArgs)
                            {
                                textBlock.RaiseEvent(new BrowseEventArgs(textBlock, fav, eProviderTree.Folders));
                            });
                        }
                    }
                    else
                    {
                        // Keywords start a search when clicked
                        hLink.Click += new RoutedEventHandler(delegate (object senderr, System.Windows.RoutedEventArgs routedEventArgs)
                        {
                            // Each handler captures its own loop word, so each link searches its
                            // own keyword.
                            textBlock.RaiseEvent(new SearchEventArgs(textBlock, word));
                        });
                    }
                    textBlock.Inlines.Add(hLink);
                }

                return values[1];
            }

            return "";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// Used to convert a asset type into a drawing image. Takes an image pointer, the asset type and the sub type.
    /// </summary>
    public class AssetTypeToDrawingImageConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] must be an Image, used only to resolve the icon resources; values[1] supplies
        /// the type and subtype.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null &&
                values[0] != null &&
                values[0] is Image &&
                values[1] != null &&
                values[1] is Providers.ISearchResultItem)
            {
                Image image = (Image)values[0];
                Providers.ISearchResultItem item = (Providers.ISearchResultItem)values[1];

                switch (item.AssetType)
                {
                    case Providers.AssetType.Vector:
                        return (DrawingImage)(image.FindResource("typeVector"));
                    case Providers.AssetType.Photo:
                        return (DrawingImage)(image.FindResource("typeBitmap"));
                    case Providers.AssetType.PhotoFrame:
                        return (DrawingImage)(image.FindResource("typePhotoFrame"));
                    case Providers.AssetType.ImageList:
                        return (DrawingImage)(image.FindResource("typeImageList"));
                    case Providers.AssetType.VectorPattern:
                        return (DrawingImage)(image.FindResource("typeVector"));
                    case Providers.AssetType.BitmapPattern:
                        return (DrawingImage)(image.FindResource("typeBitmap"));
                    case Providers.AssetType.Template:
                        return (DrawingImage)(image.FindResource("typeTemplate"));
                    case Providers.AssetType.Font:
                        return (DrawingImage)(image.FindResource("typeFont"));
                    case Providers.AssetType.PhotoObject:
                        return (DrawingImage)(image.FindResource("typePhotoObject"));
                    // Fills whose subtype has no case drop out of the switch to the unknown icon.
                    case Providers.AssetType.Fill:
                        switch (item.AssetSubType)
                        {
                            case Providers.AssetSubType.BitmapFill:
                                return (DrawingImage)(image.FindResource("typeFillBitmap"));
                            case Providers.AssetSubType.VectorFill:
                                return (DrawingImage)(image.FindResource("typeFillVector"));
                            case Providers.AssetSubType.FountainFill:
                                return (DrawingImage)(image.FindResource("typeFillFountain"));
                        }
                        break;
                }
                // If unknown, default
                return (DrawingImage)(image.FindResource("typeUnknown"));
            }
            // Returns null when the inputs are missing or of the wrong type, so no icon is shown.
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
