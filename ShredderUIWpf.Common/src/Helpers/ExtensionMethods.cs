/*
 * Extension helpers for WPF elements: one forces pending UI work through, one runs an action on
 * the element's dispatcher thread, and one turns a byte count into a short size string.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


namespace ShredderUIWpf.Common.Helpers
{
    public static class ExtensionMethods
    {

        // helper action
        private static Action EmptyDelegate = delegate() { };
        public static void Refresh(this UIElement uiElement)
        {
            // Invoke waits until the empty delegate runs at Render priority, so queued dispatcher
            // work at that priority or higher, such as pending layout and rendering, is handled
            // first.
            uiElement.Dispatcher.Invoke(
            DispatcherPriority.Render, EmptyDelegate);
        }

        public static void InvokeIfRequired(this UIElement uiElement, Action operation)
        {
            // On the owning thread the action runs inline and completes before return; from
            // another thread it is only queued, and the caller does not wait for it.
            if ( uiElement.Dispatcher.CheckAccess() )
            {
                operation();
            }
            else
            {
                uiElement.Dispatcher.BeginInvoke(DispatcherPriority.Normal, operation);
            }
        }

        /// <summary>
        /// A byte count in the largest unit that keeps it at 1 or more, e.g. 536870912000 gives
        /// "500 GB" and 1536 gives "1.5 KB".
        /// </summary>
        public static string SizeToUserFriendlyString(this long size)
        {
            string[] suffix = { "B", "KB", "MB", "GB", "TB", "PB", "EB" };
            double value = size;
            int i = 0;
            // The limit on i keeps values past the last suffix in EB; negative sizes are below
            // 1024 and stay in B.
            while (value >= 1024 && i < suffix.Length - 1)
            {
                value /= 1024;
                i++;
            }
            return string.Format("{0:0.##} {1}", value, suffix[i]);
        }
    }



}
