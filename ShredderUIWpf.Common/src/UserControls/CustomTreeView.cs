using System.Windows;
using System.Windows.Controls;

namespace ShredderUIWpf.Common.UserControls
{
    /// <summary>
    /// A tree view whose rows, at every level, are CustomTreeViewItem, so an ItemContainerStyle
    /// aimed at that type applies to them.
    /// </summary>
    public class CustomTreeView : TreeView
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new CustomTreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is CustomTreeViewItem;
        }
    }

    public class CustomTreeViewItem : TreeViewItem
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new CustomTreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is CustomTreeViewItem;
        }
    }
}
