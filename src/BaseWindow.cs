using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;  //MousePoint
using Cyrofen.Utilities;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Interop;
using Cyrofen.Utilities.NativeTypes;
using CrlInterop;

namespace Connect
{
    /// <summary>
    /// Base window class for all Connect dialogs.
    /// Config CyrofenRIFF dialog base metric
    /// </summary>
    public class BaseWindow : Window, IDisposable
    {
        private const int WM_DPICHANGED = 0x02E0;
        private const int WM_NCHITTEST = 0x0084;
        private const int HTCLIENT = 1;
        private const int HTCAPTION = 2;

        public double m_currentDPI = 0;
        public double m_wpfDPI = 0;
        public double m_scaleFactor = 0;          // saved scales factor for layoutTransform
        public PerMonitorDPIHelper m_DpiHelper;   // windows use this class to get the DPIs
        public bool m_bIsMonitorAware;            // save if SetProcessDpiAware is configurated
        // save the windows handler used to do the hook when build a monitor aware CyrofenRIFF dialog
        private HwndSource m_hWndSrc = null;

        public BaseWindow()
        {
            Logger.Log("BaseWindow - Load WindowStyle.xaml");
            ResourceDictionary wndStyles = new ResourceDictionary();
            wndStyles.Source = new Uri("/Connect;component/UI/Dialog/WindowStyles.xaml", UriKind.RelativeOrAbsolute);
            Resources.MergedDictionaries.Add(wndStyles);
            Resources.MergedDictionaries.Add(CrlInterop.WindowMetrics.ColorDictionary());
            Resources.MergedDictionaries.Add(CrlInterop.WindowMetrics.DimensionDictionary());
            SetResourceReference(StyleProperty, typeof(BaseWindow));

            Logger.Log("BaseWindow - FrameCmds");
            MinimizeWindowCommand = new MinimizeWindowCmd(this);
            MaximizeWindowCommand = new MaximizeWindowCmd(this);
            CloseWindowCommand = new CloseWindowCmd(this);

            this.CommandBindings.Add(new CommandBinding(SystemCommands.ShowSystemMenuCommand, OnShowSystemMenu));

            Loaded += OnBaseLoaded;
            Logger.Log("BaseWindow - End");
        }

        public ICommand MinimizeWindowCommand { get; set; }
        public ICommand MaximizeWindowCommand { get; set; }
        public ICommand CloseWindowCommand { get; set; }

        public double GetCurrentScaleFactor()
        {
            return m_scaleFactor;
        }

        public virtual void Dispose()
        {
            // Clearing the dictionaries and content drops the resources and the visual tree this
            // window holds.
            Resources.MergedDictionaries.Clear();
            Content = null;
        }

        public void OnBaseLoaded(object sender, RoutedEventArgs e)
        {
            // Deferred so the window has a presentation source and an HWND by the time the helper
            // queries it.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new System.Threading.SendOrPostCallback(delegate
                {
                    Logger.Log("BaseWindow::OnBaseLoaded - StartAsync");

                    m_DpiHelper = new PerMonitorDPIHelper();
                    m_DpiHelper.Init();

                    m_bIsMonitorAware = m_DpiHelper.IsPerMonitorDPIAware();
                    if (m_bIsMonitorAware)
                    {
                        //  to save the CyrofenRIFF dialog Windows Handle for perMonitorDPI
                        m_hWndSrc = PresentationSource.FromVisual(this) as HwndSource;

                        // Without a source no hook is added and the scale factor stays 0; the font
                        // and layout steps below are skipped for this window.
                        if (m_hWndSrc == null) return;

                        // Create hook for after WNDPROC processing to handle DPI changes and hit testing
                        m_hWndSrc.AddHook(HandleMessages);

                        // TransformToDevice.M11 is WPF's own device scale, so 1.25 gives 96 * 1.25
                        // = 120.
                        m_wpfDPI = 96 * m_hWndSrc.CompositionTarget.TransformToDevice.M11;

                        m_currentDPI = m_DpiHelper.GetDpiForWindow(m_hWndSrc.Handle);
                        // Ratio of the monitor's real DPI to the DPI WPF already renders at, e.g.
                        // 144 / 96 = 1.5 when WPF renders at 96 on a 150% monitor.
                        m_scaleFactor = m_currentDPI / m_wpfDPI;
                    }

                    OnScaleFactorUpdateFontRenderProperties();

                    // call this function here becase wm_dpichanged won't get called when a GPU accelerated window move from small screen to high dpi scale screen
                    if (m_bIsMonitorAware)
                    {
                        // The layout transform is applied here as well as on WM_DPICHANGED because
                        // that message is not always sent when the window first appears on a
                        // high-DPI screen.
                        UpdateLayoutTransform(m_scaleFactor);
                    }

                    Logger.Log("BaseWindow::OnBaseLoaded - EndAsync");
                }), null);
        }

        public void OnDPIChanged()
        {
            m_scaleFactor = m_currentDPI / m_wpfDPI;
            OnScaleFactorUpdateFontRenderProperties();
            UpdateLayoutTransform(m_scaleFactor);
        }

        void OnScaleFactorUpdateFontRenderProperties()
        {
            // this is to handle case where wpf dialog is loaded in screen 0 with 100% dpi, the wpf dialog text might rendered as blur
            if (m_wpfDPI == 96 && m_scaleFactor == 1)
            {
                TextOptions.SetTextFormattingMode(this, TextFormattingMode.Display);
            }
            else
            {
                TextOptions.SetTextFormattingMode(this, TextFormattingMode.Ideal);
            }
        }

        /// <summary>
        /// The integer cast truncates, e.g. 5 * 120 / 96 = 6.25 gives 6. If no DPI has been read
        /// yet the result is 0.
        /// </summary>
        public int DpiScale(int x)
        {
            // in windows 10 one monitor DPIAware app such as Connect can default get dpi awared scaled metric from GetSystemMetrics.
            // but no harm to manually call DpiScale anyway
            return ((int)((x * m_currentDPI) / 96));
        }

        private int GetIntUnchecked(IntPtr value)
        {
            // On 64-bit the value is narrowed with ToInt64 because ToInt32 throws when the pointer
            // does not fit in 32 bits.
            return ((IntPtr.Size is 8) ? (int)value.ToInt64() : value.ToInt32());
        }

        // LowWord and HiWord macros
        private int Low16(IntPtr value)
        {
            return (short)GetIntUnchecked(value);
        }
        private int High16(IntPtr value)
        {
            return (short)(GetIntUnchecked(value) >> 16);

        }
        // function to handle the resize a Windows
        private IntPtr HandleMessages(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool bHandled)
        {
            bHandled = false;

            switch (msg)
            {
                case WM_DPICHANGED:
                    double OldPYScale = m_currentDPI;
                    // The low word of wParam holds the new DPI for the X axis, so 0x00780078 gives
                    // 120.
                    m_currentDPI = (uint)(wParam.ToInt32() & 0xFFFF);

                    // See http:// msdn.microsoft.com/en-us/library/windows/desktop/dn312083.aspx
                    // "We recommend that you use SetWindowPos to position the window in the final state"
                    if (lParam != IntPtr.Zero)
                    {
                       m_DpiHelper.SetWinPos(hwnd, lParam);
                    }
                    // if the main thread process is DPIUnaware and a monitor aware window open up and moved to high DPI monitor
                    // we need to call OnDPIChanged.
                    if (OldPYScale != m_currentDPI)
                    {
                        OnDPIChanged();
                    }
                    // Marked handled so the default window procedure does not also rescale the
                    // window.
                    bHandled = true;
                    break;

                case WM_NCHITTEST:
                    // hit test for the custom dialog frame
                    int x = Low16(lParam);
                    int y = High16(lParam);

                    // use WindowMetrics value connect PerMonitorDPI dialog will work for  high dpi screen
                    int fixedFrameSizeY = this.DpiScale(CrlInterop.WindowMetrics.GetNonDPIAwarePixelDimension(DimensionTypes.SM_CYFIXEDFRAME));
                    int edge = this.DpiScale(CrlInterop.WindowMetrics.GetNonDPIAwarePixelDimension(DimensionTypes.SM_CYEDGE));
                    int borderSizeY = this.DpiScale(CrlInterop.WindowMetrics.GetNonDPIAwarePixelDimension(DimensionTypes.SM_CYSIZEFRAME));
                    int borderSizeX = this.DpiScale(CrlInterop.WindowMetrics.GetNonDPIAwarePixelDimension(DimensionTypes.SM_CXSIZEFRAME));
                    // Every metric is scaled from its 96-DPI value by the window's current DPI, so
                    // at 144 DPI a 4 pixel edge becomes 6.
                    int captionSizeY = this.DpiScale(16 + CrlInterop.WindowMetrics.GetNonDPIAwarePixelDimension(DimensionTypes.SM_CYEDGE));
                    // The width covers three small caption buttons plus their edges, so clicks
                    // over minimize, maximize and close are not reported as caption.
                    int buttonSizeX = this.DpiScale((CrlInterop.WindowMetrics.GetNonDPIAwarePixelDimension(DimensionTypes.SM_CXSMSIZE) + CrlInterop.WindowMetrics.GetNonDPIAwarePixelDimension(DimensionTypes.SM_CXEDGE)) * 3 + CrlInterop.WindowMetrics.GetNonDPIAwarePixelDimension(DimensionTypes.SM_CYEDGE));

                    // Get the window's bounding rect in screen coordinates
                    Cyrofen.Utilities.NativeTypes.RECT windowRect = new Cyrofen.Utilities.NativeTypes.RECT();
                    NativeMethods.GetWindowRect(hwnd, out windowRect);

                    // Bottom of the caption band in screen pixels: the window top plus the frame,
                    // edge and border heights.
                    int iCaption = windowRect.top + fixedFrameSizeY + edge + borderSizeY + borderSizeX;
                    if (iCaption >= y &&                            // clicked the caption bar?
                        windowRect.top + edge <= y &&
                        windowRect.left + captionSizeY <= x &&
                        windowRect.right - buttonSizeX >= x)        // not close button?
                    {
                        //tell WndProc this is caption bar and OS will handle window drag for us
                        //there is some windows api will refuse to drag window if we don't return htcaption here
                        bHandled = true;
                        return new IntPtr(HTCAPTION);
                    }
                    else if (iCaption <= y &&
                             windowRect.bottom - edge >= y &&
                             windowRect.left + edge <= x &&
                             windowRect.right - edge >= x)      // inside the frame below the caption?
                    {
                        // tell wndproc the cursor is in the client area
                        bHandled = true;
                        return new IntPtr(HTCLIENT);
                    }
                    break;
            }
            return IntPtr.Zero;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Fetch the window icon from file's stream and find frame with matching size
            if (Icon != null)
            {
                if (GetTemplateChild("PART_Icon") is System.Windows.Controls.Image icon)
                {
                    Size iconSize = new Size(16, 16);
                    BitmapDecoder iconDecoder = BitmapDecoder.Create(new Uri(Icon.ToString()), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);  //  stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad); load icon from stream is another technique
                    foreach (BitmapFrame frame in iconDecoder.Frames)
                    {
                        // The first frame that is exactly 16 by 16 is used. If the icon file has
                        // no such frame the image part keeps its template source.
                        if (frame.Width == iconSize.Width && frame.Height == iconSize.Height)
                        {
                            icon.Source = frame;
                            break;
                        }
                    }
                }
            }

            // Workaround to prevent AvalonDock's Nan Width/Height during initialization
            SizeToContent previousSizeToContent = SizeToContent;
            // Sizing is forced to Manual until the Loaded priority and then restored, so the width
            // and height are never NaN while the template is first laid out.
            SizeToContent = SizeToContent.Manual;
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded,
                new System.Action(delegate
                {
                    SizeToContent = previousSizeToContent;
                }));
        }
        
        // *********** Add in a keyboard shortcut for the system menu ***********

        public void OnShowSystemMenu(object sender, RoutedEventArgs e)
        {
            double dHeightBorder = CrlInterop.WindowMetrics.GetNonDPIAwarePixelDimension(DimensionTypes.SM_CYSIZEFRAME);
            // The extra 1.0 keeps the menu just inside the frame at 100%, 125% and 150% scale.
            double dOffsetY =  CrlInterop.WindowMetrics.GetNonDPIAwarePixelDimension(DimensionTypes.SM_CYFIXEDFRAME) + dHeightBorder + 1.0; //1.0 worked for 100%,125%,150% high dpi
            double dOffsetX = CrlInterop.WindowMetrics.GetNonDPIAwarePixelDimension(DimensionTypes.SM_CYEDGE) + dHeightBorder + 1.0;

            // When maximized the point is taken relative to the window's top-left corner rather
            // than from Left and Top.
            Point menuPoint = (WindowState == WindowState.Maximized) ? new Point(dOffsetX, dOffsetY) : // WindowState.Maximized must offset from top-left corner.
                new Point(Left + dOffsetX, Top + dOffsetY);

            SystemCommands.ShowSystemMenu(this, menuPoint);
        }

        public void UpdateLayoutTransform(double scaleFactor)
        {
            if (m_bIsMonitorAware)
            {
                // Visual child 0 is the template root, so the whole frame scales together with its
                // content.
                Visual Child = GetVisualChild(0);
                // This tests the stored field, not the scaleFactor argument. At a factor of
                // exactly 1 the transform is removed instead of applying an identity scale.
                if (m_scaleFactor != 1)
                {
                    ScaleTransform scale = new ScaleTransform(scaleFactor, scaleFactor);
                    Child.SetValue(Window.LayoutTransformProperty, scale);
                }
                else
                {
                    Child.SetValue(Window.LayoutTransformProperty, null);
                }
            }
        }
    }
}
