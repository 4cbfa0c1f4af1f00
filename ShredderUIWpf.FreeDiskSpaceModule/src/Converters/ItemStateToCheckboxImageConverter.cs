/*
 * Maps a disk item's State to the path of a checkbox image in the ShredderUIWpf.Common assembly,
 * for display in WPF bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ShredderUIWpf.FreeDiskSpaceModule.Models;

namespace ShredderUIWpf.FreeDiskSpaceModule.Converters {
    public class ItemStateToCheckboxImageConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // The value is unboxed as State, so a null or non-State value throws instead of
            // reaching the default image.
            switch ((State)value) {
                case State.Fail:
                case State.Unmounted:
                case State.AbortedUnmounted:
                case State.Done:
                    return "/ShredderUIWpf.Common;component/Images/cross.png";
                case State.Shredding:
                case State.ToShredding:
                    return "/ShredderUIWpf.Common;component/Images/check_box_selected.png";
                default:
                    // Reached by None, FileSystemNotSupport and Stopped.
                    return "/ShredderUIWpf.Common;component/Images/check_box_not_selected.png";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return null;
        }
    }
}
