/*
 * Finds the TreeViewItem for a data item anywhere in a TreeView, first among top-level containers,
 * then depth-first by asking each level's container generator and recursing into children.
 */
using System.Windows.Controls;

namespace Connect
{
    public static class TreeViewExtensions
    {
        public static TreeViewItem ContainerFromItem(this TreeView treeView, object item)
        {
            var containerThatIWant = (TreeViewItem)treeView.ItemContainerGenerator.ContainerFromItem(item);
            if (containerThatIWant != null)
                return containerThatIWant;

            // The item is not at root level, so the nested search starts from the tree's own
            // generator and items.
            return ContainerFromItem(treeView.ItemContainerGenerator, treeView.Items, item);
        }

        private static TreeViewItem ContainerFromItem(ItemContainerGenerator parentItemContainerGenerator, ItemCollection itemCollection, object item)
        {
            foreach (var obj in itemCollection)
            {
                var containerThatMightContainWhatIWant = (TreeViewItem)parentItemContainerGenerator.ContainerFromItem(obj);
                // A container not yet generated ends the whole search with null, without trying
                // later siblings.
                if (containerThatMightContainWhatIWant == null)
                    return null;

                var containerThatIWant = (TreeViewItem)containerThatMightContainWhatIWant.ItemContainerGenerator.ContainerFromItem(item);
                if (containerThatIWant != null)
                    return containerThatIWant;

                // Descend before moving to the next sibling, making the search depth-first.
                var recursionResult = ContainerFromItem(containerThatMightContainWhatIWant.ItemContainerGenerator, containerThatMightContainWhatIWant.Items, item);
                if (recursionResult != null)
                    return recursionResult;
            }

            return null;
        }
    }
}
