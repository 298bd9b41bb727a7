/*
 * Shows an optional duration as hh:mm:ss, with a day count in front when it spans a day or more,
 * and shows "--:--:--" for null, for values that are not TimeSpans, or for TimeSpan.MaxValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Maps.Plugins.Views.Converters
{
	[ValueConversion(typeof(TimeSpan?), typeof(String))]
	public class NullableTimeSpanConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var val = value as TimeSpan?;
			if (val.HasValue && val.Value != TimeSpan.MaxValue)
			{
				if (val.Value.Days > 0)
				{
					// E.g. 1 day 2 h 3 min 4 s gives "1d 02:03:04".
					return String.Format(@"{0:%d}d {1:hh\:mm\:ss}", val.Value, val.Value);
				}
				return val.Value.ToString(@"hh\:mm\:ss");
			}

			return @"--:--:--";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Binding.DoNothing;
		}
	}
}
