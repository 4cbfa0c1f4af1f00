/*
 * All three properties share one change callback, which recomputes IsEnabled and Cursor from their
 * current values together, so the order in which they are set does not matter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ShredderUIWpf.Common.UserControls
{
    /// <summary>
    /// Hosts content that can be busy. While IsBusy is set, DisableUI makes the content refuse
    /// input, and UseDefaults shows the wait cursor over it.
    /// </summary>
    public class BusyIndicator : ContentControl
    {
        /// <summary>
        /// Each of the three defaults to false, so a new indicator stays enabled and sets no cursor
        /// of its own.
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(
            "IsBusy", typeof(bool), typeof(BusyIndicator), new PropertyMetadata(false, OnBusyChanged));

        public static readonly DependencyProperty DisableUIProperty = DependencyProperty.Register(
            "DisableUI", typeof(bool), typeof(BusyIndicator), new PropertyMetadata(false, OnBusyChanged));

        public static readonly DependencyProperty UseDefaultsProperty = DependencyProperty.Register(
            "UseDefaults", typeof(bool), typeof(BusyIndicator), new PropertyMetadata(false, OnBusyChanged));

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public bool DisableUI
        {
            get { return (bool)GetValue(DisableUIProperty); }
            set { SetValue(DisableUIProperty, value); }
        }

        public bool UseDefaults
        {
            get { return (bool)GetValue(UseDefaultsProperty); }
            set { SetValue(UseDefaultsProperty, value); }
        }

        private static void OnBusyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = (BusyIndicator)d;
            // IsEnabled passes down the element tree in WPF, so a false here also disables the
            // hosted content; busy alone, without DisableUI, keeps it usable.
            indicator.IsEnabled = !(indicator.IsBusy && indicator.DisableUI);
            // A null cursor lets the cursor come from the element under the mouse or its parents,
            // as when IsBusy is true but UseDefaults is false.
            indicator.Cursor = indicator.IsBusy && indicator.UseDefaults ? Cursors.Wait : null;
        }
    }
}
