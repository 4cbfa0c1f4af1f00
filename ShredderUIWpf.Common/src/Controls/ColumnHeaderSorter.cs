using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ShredderUIWpf.Common.Controls
{
    /// <summary>
    /// Turns clicks on a control's column headers into sort requests: a column sorts by its
    /// DisplayMemberBinding's path, or else by its header text. A second click on the same header
    /// reverses the direction.
    /// </summary>
    internal class ColumnHeaderSorter
    {
        private readonly Action<string, ListSortDirection> _sort;
        private GridViewColumnHeader _lastHeader;
        private ListSortDirection _lastDirection;

        public ColumnHeaderSorter(UIElement owner, Action<string, ListSortDirection> sort)
        {
            _sort = sort;
            owner.AddHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(OnHeaderClick));
        }

        /// <summary>
        /// Sorts the default view of the items by one property.
        /// </summary>
        public static void SortView(IEnumerable itemsSource, string sortBy, ListSortDirection direction)
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(itemsSource);
            if (view == null)
                return;

            // One refresh, when the block ends, instead of one per change.
            using (view.DeferRefresh())
            {
                view.SortDescriptions.Clear();
                view.SortDescriptions.Add(new SortDescription(sortBy, direction));
            }
        }

        private void OnHeaderClick(object sender, RoutedEventArgs e)
        {
            var header = e.OriginalSource as GridViewColumnHeader;
            if (header == null || header.Column == null)
                return;

            var binding = header.Column.DisplayMemberBinding as Binding;
            string sortBy = binding != null && binding.Path != null ? binding.Path.Path : header.Column.Header as string;
            if (string.IsNullOrEmpty(sortBy))
                return;

            var direction = header == _lastHeader && _lastDirection == ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;
            _sort(sortBy, direction);
            _lastHeader = header;
            _lastDirection = direction;
        }
    }
}
