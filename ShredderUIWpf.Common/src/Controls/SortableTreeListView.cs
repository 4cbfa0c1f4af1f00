using System.ComponentModel;
using Ricciolo.Controls;

namespace ShredderUIWpf.Common.Controls
{
    /// <summary>
    /// A tree list that sorts its top level when a column header is clicked; subclasses sort the
    /// deeper levels their own way.
    /// </summary>
    public class SortableTreeListView : TreeListViewControl
    {
        public SortableTreeListView()
        {
            new ColumnHeaderSorter(this, Sort);
        }

        protected virtual void Sort(string sortBy, ListSortDirection direction)
        {
            ColumnHeaderSorter.SortView(ItemsSource, sortBy, direction);
        }
    }
}
