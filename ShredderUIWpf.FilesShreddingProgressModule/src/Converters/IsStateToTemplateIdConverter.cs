/*
 * Maps a wipe status and a progress value to a template index: 0 for a missing or wrongly sized
 * input array or any exception, 1 for Processed, 3 when WipeStatusHelper reports a failure,
 * otherwise 2.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ShredderUIWpf.FilesShreddingProgressModule.Model;
using ShredderComInterop;
using Status = ShredderComInterop.Wiper.WipeStatus;

namespace ShredderUIWpf.FilesShreddingProgressModule.Converters
{
    public class IsStateToTemplateIdConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            try {
                if (value == null || value.Length != 2) {
                    return 0;
                }

                // A null status counts as Unknown and still goes through the failed check.
                var status = value[0] == null ? Status.Unknown : (Status)value[0];
                if (value[1] != null) {
                    // A second value that is neither null nor a double throws here and yields 0.
                    var process = (double)value[1];
                }

                if (status == Status.Processed) {
                    return 1;
                }
                return ShredderComInterop.Wiper.WipeStatusHelper.IsFailed(status) ? 3 : 2;
            }
            catch (Exception) {
            }
            return 0;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
