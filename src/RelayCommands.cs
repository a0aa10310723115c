/*
 * Three window commands built on RelayCommand, each capturing the window passed to its
 * constructor. Minimize and maximize are enabled only when the window's ResizeMode is not
 * NoResize. Close is enabled only when its WindowStyle is not None. Maximize toggles between
 * Maximized and Normal.
 */
using System.Windows;
using Cyrofen.Utilities;

namespace Connect
{
    public class MinimizeWindowCmd : RelayCommand
    {
        public MinimizeWindowCmd(Window wnd)
           : base((executeParam) => { wnd.WindowState = WindowState.Minimized; },
                    (canExecuteParam) => (wnd.ResizeMode != ResizeMode.NoResize), true)
        { }

    }

    public class MaximizeWindowCmd : RelayCommand
    {
        public MaximizeWindowCmd(Window wnd)
           : base((executeParam) => { wnd.WindowState = wnd.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized; },
                    (canExecuteParam) => (wnd.ResizeMode != ResizeMode.NoResize), true)
        { }
    }

    public class CloseWindowCmd : RelayCommand
    {
        public CloseWindowCmd(Window wnd)
            : base((executeParam) => { wnd.Close(); },
                     (canExecuteParam) => (wnd.WindowStyle != WindowStyle.None), true)
        { }
    }
}
