/*
 * Finds the TreeViewItem that displays a given data item anywhere in a TreeView. It checks the
 * root containers first, then searches depth-first through each generated child container. Only
 * generated containers are searched, so an item under a collapsed or virtualized branch yields
 * null.
 */
using System.Windows.Controls;

namespace QuickMail.BusinessLogic
{
    public static class TreeViewExtensions
    {
        public static TreeViewItem ContainerFromItem(this TreeView treeView, object item)
        {
            var containerThatMightWork = (TreeViewItem)treeView.ItemContainerGenerator.ContainerFromItem(item);
            if (containerThatMightWork != null) return containerThatMightWork;

            return ContainerFromItem(treeView.ItemContainerGenerator, treeView.Items, item);
        }

        private static TreeViewItem ContainerFromItem(ItemContainerGenerator parentItemContainerGenerator, ItemCollection itemCollection, object item)
        {
            foreach (var child in itemCollection)
            {
                var parentContainer = (TreeViewItem)parentItemContainerGenerator.ContainerFromItem(child);
                // A child without a generated container is skipped along with its whole subtree.
                if (parentContainer == null) continue;

                var containerThatMightWork = (TreeViewItem)parentContainer.ItemContainerGenerator.ContainerFromItem(item);
                if (containerThatMightWork != null) return containerThatMightWork;

                var recursionResult = ContainerFromItem(parentContainer.ItemContainerGenerator, parentContainer.Items, item);
                if (recursionResult != null) return recursionResult;
            }

            return null;
        }
    }
}
