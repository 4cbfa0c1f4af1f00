using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace ShredderUIWpf.DirectoryExplorerModule
{
    public static class MyVisualTreeHelper
    {
        /// <summary>
        /// Default predicate, so the one-argument overload accepts the first ancestor of type T.
        /// </summary>
        private static bool AlwaysTrue<T>(T obj)
        {
            return true;
        }

        public static T FindParent<T>(DependencyObject child)
             where T : DependencyObject
        {
            return FindParent<T>(child, AlwaysTrue<T>);
        }

        /// <summary>
        /// Walks up one parent at a time and returns the nearest ancestor of type T that passes the
        /// predicate, or null at the root.
        /// </summary>
        public static T FindParent<T>(DependencyObject child, Predicate<T> predicate)
            where T : DependencyObject
        {
            //get parent item
            DependencyObject parentObject = GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type and predicate we have
            //if so return the parent
            T parent = parentObject as T;
            // A parent of the right type that fails the predicate is skipped and the search
            // continues above it.
            if (parent != null && predicate(parent))
            {
                return parent;
            }
            else
            {
                //use recursion to proceed with next level
                return FindParent<T>(parentObject, predicate);
            }
        }

        private static DependencyObject GetParent(DependencyObject child)
        {
            DependencyObject parent=null;

            //handle content elements separately
            if (child is Visual || child is Visual3D)
            {
                parent = VisualTreeHelper.GetParent(child);
            }

            // Falls back to the logical parent when the element is not a visual or has no visual
            // parent, e.g. content elements inside text.
            return parent ?? LogicalTreeHelper.GetParent(child);
        }
    }
}
