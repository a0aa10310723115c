/*
 * Wraps each item in a FavTabItem, giving generated tabs its command bindings.
 */
using System.Windows.Controls;
using System.Windows;

namespace Connect
{
    public class TabControlExt : TabControl
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new FavTabItem();
        }
    }
}
