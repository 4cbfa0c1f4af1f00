// Stands in for the Ricciolo tree-list control's row (Ricciolo.Controls.TreeListViewItem): the
// container of each item at every level of the tree.
using System.Windows;
using System.Windows.Controls;

namespace Ricciolo.Controls
{
	public class TreeListViewItem : TreeViewItem
	{
		static TreeListViewItem()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeListViewItem), new FrameworkPropertyMetadata(typeof(TreeListViewItem)));
		}

		protected override DependencyObject GetContainerForItemOverride()
		{
			return new TreeListViewItem();
		}

		protected override bool IsItemItsOwnContainerOverride(object item)
		{
			return item is TreeListViewItem;
		}
	}
}
