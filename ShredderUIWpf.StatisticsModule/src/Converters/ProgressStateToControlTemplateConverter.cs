using System;
using System.Globalization;
using System.Windows.Data;
using ShredderUIWpf.Common.Events;

namespace ShredderUIWpf.StatisticsModule.Converters
{
	public class ProgressStateToControlTemplateConverter : IMultiValueConverter
	{
		/// <summary>
		/// Determine which state to use for the progress control within the statistics panel.
		/// </summary>
		public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				if (value == null || value.Length != 2)
					return 0;

				// A null state is treated as Began, so the result is 1.
				var state = value[0] == null ? ShreddingState.Began : (ShreddingState)value[0];
				var isInProgress = (value[1] != null) && (bool)value[1];

				// Results: 0 for malformed input or a failed cast, 1 for any state that is not
				// finished, 2 for finished and still in progress, 3 for finished and not in
				// progress. A null flag counts as not in progress.
				if (state != ShreddingState.Ended)
					return 1;

				return isInProgress ? 2 : 3;
			}
			catch (Exception)
			{
			}

			return 0;
		}

		public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
