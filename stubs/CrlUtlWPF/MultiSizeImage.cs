// Stand-in for the utility library's MultiSizeImage control: its content with an icon docked beside it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Cyrofen.Utilities
{
    public class MultiSizeImage : ContentControl
    {
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(MultiSizeImage));

        public static readonly DependencyProperty IsDockedToRightProperty =
            DependencyProperty.Register("IsDockedToRight", typeof(bool), typeof(MultiSizeImage),
                new FrameworkPropertyMetadata(false, (d, e) => ((MultiSizeImage)d).DockImage()));

        public static readonly DependencyProperty SearchRootFoldersProperty =
            DependencyProperty.Register("SearchRootFolders", typeof(bool), typeof(MultiSizeImage));

        static MultiSizeImage()
        {
            FrameworkElementFactory image = new FrameworkElementFactory(typeof(Image), "PART_Image");
            image.SetValue(FrameworkElement.WidthProperty, 16.0);
            image.SetValue(FrameworkElement.HeightProperty, 16.0);
            image.SetValue(FrameworkElement.MarginProperty, new Thickness(2, 0, 2, 0));
            image.SetValue(Image.SourceProperty, new TemplateBindingExtension(ImageSourceProperty));
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(DockPanel));
            panel.AppendChild(image);
            panel.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            TemplateProperty.OverrideMetadata(typeof(MultiSizeImage),
                new FrameworkPropertyMetadata(new ControlTemplate(typeof(MultiSizeImage)) { VisualTree = panel }));
        }

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public bool IsDockedToRight
        {
            get { return (bool)GetValue(IsDockedToRightProperty); }
            set { SetValue(IsDockedToRightProperty, value); }
        }

        public bool SearchRootFolders
        {
            get { return (bool)GetValue(SearchRootFoldersProperty); }
            set { SetValue(SearchRootFoldersProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            DockImage();
        }

        private void DockImage()
        {
            UIElement image = GetTemplateChild("PART_Image") as UIElement;
            if (image != null)
                DockPanel.SetDock(image, IsDockedToRight ? Dock.Right : Dock.Left);
        }
    }
}
