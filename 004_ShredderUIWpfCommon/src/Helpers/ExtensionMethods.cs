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
        /// <summary>
        /// A synchronous Invoke at Render priority returns only after pending render work ahead of
        /// it has run, so the UI redraws during a long-running handler.
        /// </summary>
        public static void Refresh(this UIElement uiElement)
        {
            uiElement.Dispatcher.Invoke(
            DispatcherPriority.Render, EmptyDelegate);
        }

        /// <summary>
        /// On the UI thread the operation runs inline; from another thread it is queued and the
        /// call returns before it runs.
        /// </summary>
        public static void InvokeIfRequired(this UIElement uiElement, Action operation)
        {
            if ( uiElement.Dispatcher.CheckAccess() )
            {
                operation();
            }
            else
            {
                uiElement.Dispatcher.BeginInvoke(DispatcherPriority.Normal, operation);
            }
        }
    }



}
