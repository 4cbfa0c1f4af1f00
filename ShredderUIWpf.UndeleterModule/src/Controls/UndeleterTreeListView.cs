/*
 * Sorts a tree list whose top-level items are Chapter objects, each holding FileInfoToRecover
 * entries in Content.ObservableCollection. Sort runs the base sort first. It then reorders each
 * chapter's own collection in place, using a comparer built by reflection for the chosen property.
 * Finally it installs a comparer of the same kind as the top-level view's CustomSort. GetComparer
 * supplies both comparers, so the chapter contents and the top level are sorted by the same
 * property and direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

using System.Windows;
using System.Windows.Data;

using ShredderUIWpf.Common.Controls;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.UndeleterModule.Model;
using ShredderUIWpf.Common.Interfaces;

namespace ShredderUIWpf.UndeleterModule.Controls
{
    public class UndeleterTreeListView : SortableTreeListView
    {
        protected override void Sort(string sortBy, ListSortDirection direction)
        {
            base.Sort(sortBy, direction);
            // If the default view is not a ListCollectionView, only the base sort takes effect.
            var collectionView = CollectionViewSource.GetDefaultView(ItemsSource) as ListCollectionView;
            if (collectionView != null)
            {
                foreach (var item in collectionView)
                {
                    // Items that are not a Chapter arrive as null and are skipped by
                    // SortCollection.
                    SortCollection(sortBy, direction, item as Chapter);
                }
                // Sort descriptions left by the base sort are dropped, so the custom comparer
                // alone decides the top-level order.
                collectionView.SortDescriptions.Clear();
                collectionView.CustomSort = (IComparer)GetComparer(sortBy, direction);
                collectionView.Refresh();
            }
        }

        private void SortCollection(string sortBy, ListSortDirection direction, Chapter chapter)
        {
            if (chapter == null)
                return;

            var comparer = GetComparer(sortBy, direction);
            chapter.Content.ObservableCollection.Sort(comparer);
        }

        /// <summary>
        /// The second type argument is the type of the property named by sortBy, so a long property
        /// gives CustomSorter&lt;FileInfoToRecover, long&gt;. An unknown name makes GetProperty
        /// return null, and the call then throws.
        /// </summary>
        private static IComparer<FileInfoToRecover> GetComparer(string sortBy, ListSortDirection direction)
        {
            Type sorterType = typeof(CustomSorter<,>);
            Type[] typeArgs = { typeof(FileInfoToRecover), typeof(FileInfoToRecover).GetProperty(sortBy).PropertyType };
            Type[] parameterTypes = { typeof(string), typeof(ListSortDirection) };
            object[] argConstr = { sortBy, direction };

            return (IComparer<FileInfoToRecover>)sorterType
                .MakeGenericType(typeArgs)
                .GetConstructor(parameterTypes)
                .Invoke(argConstr);
        }

        /// <summary>
        /// Delegates the comparisons of T items to a RegularSorter; chapterPriority is not read by
        /// any comparison here.
        /// </summary>
        public class CustomSorter<T, TE> : IComparer<T>, IComparer where TE : IComparable<TE>
        {
            private string _sortBy;

            private Dictionary<string, int> chapterPriority = new Dictionary<string, int>{
                {"Images", 1}, {"Videos", 2}, {"Audio", 3}, {"Documents", 4}, {"Archives", 5}, {"Web", 6}, {"Other", 7}
            };

            private RegularSorter<T, TE> _sorter;
            private ListSortDirection _direction;

            public CustomSorter(string sortBy, ListSortDirection direction)
            {
                _sortBy = sortBy;
                _direction = direction;
                _sorter = new RegularSorter<T, TE>(_sortBy, _direction);
            }

            public int Compare(T x, T y)
            {
                return _sorter.Compare(x, y);
            }

            /// <summary>
            /// The non-generic overload is what CustomSort calls; items that are not a T, such as
            /// the top-level chapters, compare as equal.
            /// </summary>
            public int Compare(object x, object y)
            {
                if (!(x is T) || !(y is T))
                    return 0;
                return _sorter.Compare((T)x, (T)y);
            }
        }
    }



}
