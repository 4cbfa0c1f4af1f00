/*
 * Shows file names without a trailing "._sh", matched case-insensitively, so "photo.jpg._SH"
 * displays as "photo.jpg". Null, empty and other names pass through unchanged, and converting back
 * is not supported.
 */
using System;
using System.Windows.Data;

namespace ShredderUIWpf.UndeleterModule.Converters
{
    public class NameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string name = value as string;
            if (!string.IsNullOrEmpty(name) && name.ToLower().EndsWith("._sh"))
            {
                return name.Substring(0, name.Length - "._sh".Length);
                
            }
            else
                return name;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
