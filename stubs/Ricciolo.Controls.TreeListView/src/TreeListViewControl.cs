// Stands in for the Ricciolo tree-list control (namespace Ricciolo.Controls): a TreeView whose
// header and rows the theme draws from Columns. Not named TreeListView: a type of that name would
// clash with the namespace Ricciolo.Controls.TreeListView.Utils that the program imports.
using System.Windows;
using System.Windows.Controls;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace Ricciolo.Controls
{
	public class TreeListViewControl : TreeView
	{
		static TreeListViewControl()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeListViewControl), new FrameworkPropertyMetadata(typeof(TreeListViewControl)));
		}

		readonly GridViewColumnCollection columns = new GridViewColumnCollection();

		public GridViewColumnCollection Columns
		{
			get { return columns; }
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
