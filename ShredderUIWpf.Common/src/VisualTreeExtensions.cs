using System.Windows;
using System.Windows.Media;

namespace ShredderUIWpf.Common
{
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// The nearest element of type T above this one in the visual tree (the logical tree where
        /// an element is not visual), or null.
        /// </summary>
        public static T FindAncestorWithChild<T>(this DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = GetParent(child);
            while (parent != null && !(parent is T))
            {
                parent = GetParent(parent);
            }
            return (T)parent;
        }

        private static DependencyObject GetParent(DependencyObject child)
        {
            return child is Visual ? VisualTreeHelper.GetParent(child) : LogicalTreeHelper.GetParent(child);
        }
    }
}
