using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace Connect
{
    /// <summary>
    /// The drag image as a borderless, click-through popup window that follows the pointer
    /// (the pointer stays at offset within it), so it is seen outside the program's window too.
    /// </summary>
    public class DragWindow : Window
    {
        private DragVisualContent m_content;
        private Point m_offset;

        public DragWindow(UIElement dragVisual, Point offset, int count)
        {
            m_offset = offset;
            m_content = new DragVisualContent(dragVisual, count);
            Content = m_content;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            ShowInTaskbar = false;
            ShowActivated = false;
            Topmost = true;
            IsHitTestVisible = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            SourceInitialized += OnSourceInitialized;
            UpdateWindowLocation();
        }

        public bool CancelDragCounter
        {
            get { return m_content.CancelDragCounter; }
            set { m_content.CancelDragCounter = value; }
        }

        public bool CancelDragSign
        {
            get { return m_content.CancelDragSign; }
            set { m_content.CancelDragSign = value; }
        }

        public void UpdateDragSign(DragDropEffects effects)
        {
            m_content.UpdateDragSign(effects);
        }

        /// <summary>
        /// Moves the window to the pointer; the pointer's screen pixels are turned into the
        /// window's device-independent units.
        /// </summary>
        public void UpdateWindowLocation()
        {
            Win32API.POINT cursor;
            if (!Win32API.GetCursorPos(out cursor))
                return;
            Point position = new Point(cursor.X, cursor.Y);
            PresentationSource source = PresentationSource.FromVisual(this);
            if (source != null && source.CompositionTarget != null)
                position = source.CompositionTarget.TransformFromDevice.Transform(position);
            Left = position.X - m_offset.X;
            Top = position.Y - m_offset.Y;
        }

        private void OnSourceInitialized(object sender, EventArgs e)
        {
            // The pointer lies over this window: it must let the drop targets below get the drag.
            IntPtr handle = new WindowInteropHelper(this).Handle;
            Win32API.SetWindowLong(handle, Win32API.GWL_EXSTYLE,
                Win32API.GetWindowLong(handle, Win32API.GWL_EXSTYLE) | Win32API.WS_EX_TRANSPARENT);
        }
    }
}
