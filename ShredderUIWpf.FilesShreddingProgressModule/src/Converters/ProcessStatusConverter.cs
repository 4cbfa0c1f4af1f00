/*
 * Builds a status line for a shredding item: its Status picks a resource text, formatted with the
 * item's Caption as {0}. Every status not listed falls to the denied text, with the error message
 * appended. Input that is not an ExtendedDiskPiece gives an empty string, and ConvertBack gives
 * null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ShredderUIWpf.FilesShreddingProgressModule.Model;
using ShredderComInterop;
using Status = ShredderComInterop.Wiper.WipeStatus;

namespace ShredderUIWpf.FilesShreddingProgressModule.Converters
{
    public class ProcessStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var diskInfo = value as ExtendedDiskPiece;
            if (diskInfo == null)
                return string.Empty;

            string status = string.Empty;
            // The status texts are formats: {0} is the item's name, and {1} the lock error.
            var name = diskInfo.DiskPiece == null ? string.Empty : diskInfo.DiskPiece.Caption;
            switch (diskInfo.Status) {
                case Status.Unknown:
                    // Unknown uses its resource text as is, without formatting.
                    status = ShredderUIWpf.FilesShreddingProgressModule.Properties.Resources.StatusUnknown;
                    break;
                case Status.WaitingForProcessing:
                    status = string.Format(ShredderUIWpf.FilesShreddingProgressModule.Properties.Resources.StatusStatring, name);
                    break;
                case Status.Processed:
                    status = string.Format(ShredderUIWpf.FilesShreddingProgressModule.Properties.Resources.StatusDone, name);
                    break;
                case Status.NotFound:
                    status = string.Format(ShredderUIWpf.FilesShreddingProgressModule.Properties.Resources.StatusFileNotFound, name);
                    break;
                case Status.Locked:
                    // Locked also passes ErrorMessage as {1}; a null message is formatted as
                    // empty.
                    status = string.Format(ShredderUIWpf.FilesShreddingProgressModule.Properties.Resources.StatusFileLocked, name, diskInfo.ErrorMessage);
                    break;
                case Status.Paused:
                    status = string.Format(ShredderUIWpf.FilesShreddingProgressModule.Properties.Resources.StatusPauseShredding, name);
                    break;
                case Status.Resumed:
                    status = string.Format(ShredderUIWpf.FilesShreddingProgressModule.Properties.Resources.StatusResumeShredding, name);
                    break;
                case Status.Stopped:
                    status = string.Format(ShredderUIWpf.FilesShreddingProgressModule.Properties.Resources.StatusStopShredding, name);
                    break;
                case Status.LimitDateWipe:
                    status = string.Format(ShredderUIWpf.FilesShreddingProgressModule.Properties.Resources.StatusTryout, name);
                    break;
                default:
                    // Covers every status not named above.
                    status = string.Format(ShredderUIWpf.FilesShreddingProgressModule.Properties.Resources.StatusDenied, name);
                    // Null, empty or whitespace-only messages add nothing.
                    if (!string.IsNullOrWhiteSpace(diskInfo.ErrorMessage)) {
                        // Trailing line breaks are cut, so "Access is denied.\r\n" ends the line
                        // as ", Access is denied.".
                        status += ", " + diskInfo.ErrorMessage.TrimEnd('\r', '\n').TrimEnd('\n', '\r');
                    }
                    break;
            }
            return status;
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Always null: the converted text is not turned back into an item.
            return null;
        }
    }
}
