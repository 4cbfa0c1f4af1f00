using System;
using System.Globalization;
using System.Windows.Data;

namespace ShredderUIWpf.Common.Converters
{
    /// <summary>
    /// Shows a byte count in whole kilobytes, rounded up, e.g. 1500 as "2 KB".
    /// </summary>
    public class BytesToKbConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Format(culture, "{0:N0} KB", Math.Ceiling(System.Convert.ToDouble(value, culture) / 1024));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
