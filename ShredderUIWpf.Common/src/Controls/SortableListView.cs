using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ShredderUIWpf.Common.Controls
{
	/// <summary>
	/// Callback that receives the list view, the column key to sort by and the sort direction.
	/// </summary>
	public delegate void SortDelegater(SortableListView view, string sortBy, ListSortDirection direction);

	/// <summary>
	/// A list view that sorts its items when a column header is clicked.
	/// </summary>
	public class SortableListView : ListView
	{
		public SortableListView()
		{
			new ColumnHeaderSorter(this, Sort);
		}

		protected virtual void Sort(string sortBy, ListSortDirection direction)
		{
			ColumnHeaderSorter.SortView(ItemsSource, sortBy, direction);
		}
	}
}
