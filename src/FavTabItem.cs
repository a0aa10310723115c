/*
 * A tab item whose close, rename and delete routed commands are each bound, per instance, to
 * static handlers on FavouritesTray, so a command raised from within the tab reaches those
 * handlers.
 */
using System;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using Cyrofen.Utilities;

namespace Connect
{
    [TemplatePart(Name = "PART_CloseButton", Type = typeof(ButtonBase))]
    public class FavTabItem : TabItem
    {
        public FavTabItem() : base()
        {
            CommandBindings.Add(new CommandBinding(FavTabItem.closeCmd, FavouritesTray.CloseCmdExecuted, FavouritesTray.CloseCmdCanExecuteHandler));
            CommandBindings.Add(new CommandBinding(FavTabItem.renameCmd, FavouritesTray.RenameCmdExecuted, FavouritesTray.RenameCmdCanExecuteHandler));
            CommandBindings.Add(new CommandBinding(FavTabItem.deleteCmd, FavouritesTray.DeleteCmdExecuted, FavouritesTray.DeleteCmdCanExecuteHandler));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// These commands are static and shared by all tabs; each FavTabItem's own bindings handle
        /// them when they are routed through that tab.
        /// </summary>
        public static RoutedCommand closeCmd = new RoutedCommand();
        public static RoutedCommand renameCmd = new RoutedCommand();
        public static RoutedCommand deleteCmd = new RoutedCommand();
    }
}
