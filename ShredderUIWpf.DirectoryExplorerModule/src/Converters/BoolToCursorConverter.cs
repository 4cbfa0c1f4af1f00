/*
 * Turns a boolean binding value into a mouse cursor: true gives the wait cursor and false the
 * normal arrow, so a busy flag can drive the pointer.
 */
using System;
using System.Windows.Data;
using System.Windows.Input;

namespace ShredderUIWpf.DirectoryExplorerModule.Converters
{
    public class BoolToCursorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-bool value fails at the unboxing cast.
            return ((bool)value == true) ? Cursors.Wait : Cursors.Arrow;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
