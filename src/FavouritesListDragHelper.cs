/*
 * Configures a drag helper accepting Folder items, allowing only copying, showing a popup-window
 * visual, with both cancel flags set.
 */
using System.Windows;

namespace Connect
{
    public class FavouritesListDragHelper : BasedDragHelper
    {
        public FavouritesListDragHelper()
        {
            SupportedTypes.Add(typeof(Folder));

            SupportedEffects = DragDropEffects.Copy;
            DragVisualStyle = DragVisualType.PopupWindow;
            CancelDragCounter = true;
            CancelDragEffectVisual = true;
        }
    }
}
