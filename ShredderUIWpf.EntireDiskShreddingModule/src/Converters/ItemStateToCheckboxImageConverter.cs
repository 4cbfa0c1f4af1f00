/*
 * Maps a disk item's State to the pack URI of a checkbox image in ShredderUIWpf.Common, for use in
 * one-way WPF bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ShredderUIWpf.EntireDiskShreddingModule.Models;

namespace ShredderUIWpf.EntireDiskShreddingModule.Converters
{
    public class ItemStateToCheckboxImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed State; null or any other type makes the cast throw.
            switch ((State)value)
            {
                // Failed, finished and unmounted items all share the cross image.
                case State.Fail:
                case State.Unmounted:
                case State.AbortedUnmounted:
                case State.Done:
                    return "/ShredderUIWpf.Common;component/Images/cross.png";
                case State.Shredding:
                    return "/ShredderUIWpf.Common;component/Images/check_box_selected.png";
                case State.ToShredding:
                    return "/ShredderUIWpf.Common;component/Images/check_box_selected.png";
                // None, FileSystemNotSupport and Stopped fall through to the empty box.
                default:
                    return "/ShredderUIWpf.Common;component/Images/check_box_not_selected.png";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returning null means the image cannot set a State back.
            return null;
        }
    }
}
