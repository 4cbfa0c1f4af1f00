/*
 * Sorts the shredding tree by a column at every level. The column name loses its "DiskPiece."
 * prefix and must name a property of DiskPiece or FileInfo; otherwise only the base sort runs.
 * Each folder's content is sorted in place, recursively, and the top-level view gets a comparer as
 * its CustomSort. CustomSorter puts folders before files and hands other pairs to RegularSorter,
 * which compares the wrapped DiskPiece values. The sorter is built by reflection over the
 * property's type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using ShredderUIWpf.Common.Controls;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.FilesShreddingProgressModule.Model;

namespace ShredderUIWpf.FilesShreddingProgressModule.Controls
{
    public class ShreddingTreeListView : SortableTreeListView
    {
        protected override void Sort(string sortBy, ListSortDirection direction)
        {
            // The base sort gets the column name before the prefix is stripped.
            base.Sort(sortBy, direction);

            // The columns show DiskPiece.X, so the pieces are compared by X. A column of no
            // piece property (Process) is not sorted.
            sortBy = sortBy.Replace("DiskPiece.", string.Empty);
            if (GetPieceProperty(sortBy) == null)
                return;

            // Only a ListCollectionView offers CustomSort; with any other view, nothing past the
            // base sort happens.
            var viewSource = CollectionViewSource.GetDefaultView(ItemsSource) as ListCollectionView;
            if (viewSource != null) {
                // Top-level files cast to null and are skipped by SortCollection; each folder's
                // subtree is sorted before the view itself is reordered.
                foreach (var item in viewSource) {
                    SortCollection(sortBy, direction, item as ExtendedFolderInfo);
                }

                viewSource.SortDescriptions.Clear();
                // CustomSorter also implements the non-generic IComparer, which CustomSort
                // requires.
                viewSource.CustomSort = (IComparer)GetComparer(sortBy, direction);
                viewSource.Refresh();
            }
        }

        /// <summary>
        /// For a property of type long, say, this builds a CustomSorter&lt;long&gt; for that name
        /// and direction.
        /// </summary>
        private static IComparer<ExtendedDiskPiece> GetComparer(string sortBy, ListSortDirection direction)
        {
            var type = typeof(CustomSorter<>);
            // sortBy must name a public piece property whose type implements IComparable of
            // itself; otherwise building the sorter throws.
            var typeArgs = new[] { GetPieceProperty(sortBy).PropertyType };
            var constructorArg = new Type[] { typeof(string), typeof(ListSortDirection) };
            var param = new object[] { sortBy, direction };
            return (IComparer<ExtendedDiskPiece>)type.MakeGenericType(typeArgs).GetConstructor(constructorArg).Invoke(param);
        }

        /// <summary>
        /// Properties is declared by files and folders, not by DiskPiece.
        /// </summary>
        private static System.Reflection.PropertyInfo GetPieceProperty(string name)
        {
            // DiskPiece is searched first; null means neither type has the name, which Sort treats
            // as a column not to sort.
            return typeof(DiskPiece).GetProperty(name) ?? typeof(FileInfo).GetProperty(name);
        }

        /// <summary>
        /// Depth-first: sorts a folder's children, then recurses into each child folder; a null
        /// folder ends the branch.
        /// </summary>
        private void SortCollection(string sortBy, ListSortDirection direction, ExtendedDiskPiece folder)
        {
            if (folder == null)
                return;

            // A new comparer is built for each folder visited.
            var itemComparer = GetComparer(sortBy, direction);
            folder.Content.ObservableCollection.Sort(itemComparer);
            foreach (var item in folder.Content) {
                var f = item as ExtendedFolderInfo;
                if (f != null) {
                    SortCollection(sortBy, direction, item);
                }
            }
        }


        public class CustomSorter<TE> : IComparer<ExtendedDiskPiece>, IComparer
            where TE : IComparable<TE>
        {
            string _sortBy;
            ListSortDirection _direction;
            RegularSorter<DiskPiece, TE> _sorter;
            public CustomSorter(string sortBy, ListSortDirection direction)
            {
                _sortBy = sortBy;
                _direction = direction;
                _sorter = new RegularSorter<DiskPiece, TE>(_sortBy, _direction);
            }
            public int Compare(object x, object y)
            {
                if (x is ExtendedFolderInfo && y is ExtendedFileInfo) {
                    return -1;
                }
                else if (x is ExtendedFileInfo && y is ExtendedFolderInfo) {
                    return 1;
                }

                IDiskPiece i1 = x as IDiskPiece;
                IDiskPiece i2 = y as IDiskPiece;
                return _sorter.Compare(i1.DiskPiece, i2.DiskPiece);
            }

            #region IComparer<ExtendedDiskPiece> Members

            /// <summary>
            /// A folder against a file gives -1 and a file against a folder 1 whatever the
            /// direction, so folders lead in both orders; two folders or two files compare by the
            /// column property.
            /// </summary>
            public int Compare(ExtendedDiskPiece x, ExtendedDiskPiece y)
            {
                if (x is ExtendedFolderInfo && y is ExtendedFileInfo) {
                    return -1;
                }
                else if (x is ExtendedFileInfo && y is ExtendedFolderInfo) {
                    return 1;
                }

                return _sorter.Compare(x.DiskPiece, y.DiskPiece);

            }

            #endregion
        }

    }
}
