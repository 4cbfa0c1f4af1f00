// Stands in for the Ricciolo tree-list control's indentation converter
// (namespace Ricciolo.Controls.TreeListView.Utils): a row's left margin from its depth in the tree.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ricciolo.Controls.TreeListView.Utils
{
	public class LevelToIndentConverter : IValueConverter
	{
		const double IndentSize = 16;

		/// <summary>Takes the row container; top-level rows are not indented.</summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			int level = 0;
			for (ItemsControl parent = ItemsControl.ItemsControlFromItemContainer((DependencyObject)value);
				parent is TreeViewItem;
				parent = ItemsControl.ItemsControlFromItemContainer(parent))
			{
				level++;
			}
			return new Thickness(level * IndentSize, 0, 0, 0);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
