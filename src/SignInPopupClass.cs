/*
 * Derives a Popup type that adds no members or behavior of its own; its parameterless constructor
 * does nothing, so every property, event and rendering rule comes from the Popup base class.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives; // Popup
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.ComponentModel; // PropertyChangedEventHandler
using System.Collections.Generic; // List
using System.Diagnostics; // High res timing
using System.Windows.Interop; // WindowInteropHelper
using System.Windows.Data; // MultiBinding
using System.Windows.Input; // Keyboard
using System.Windows.Automation; // Automation Peer
using System.Windows.Automation.Peers; // Automation Peer


namespace Connect
{
    public class SignInPopupClass : System.Windows.Controls.Primitives.Popup
    {
        public SignInPopupClass()
        {
        }
    }
}
