/*
 * Shows a duration as total minutes and two-digit seconds, e.g. 1 h 2 min 5 s as "62:05", and
 * reads "m:ss" text back.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Maps.Plugins.Views.Converters
{
	[ValueConversion(typeof(TimeSpan), typeof(String))]
	public class TimeSpanConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Truncated, so days and hours fold into the minutes and fractions of a second are
			// dropped.
			var min = (int) ((TimeSpan) value).TotalMinutes;
			var sec = ((TimeSpan) value).Seconds;
			return $"{min}:{sec:D2}";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var timeString = (String)value;
			var parts = timeString.Split(':');
			// Any two integer parts are accepted, so "1:75" gives 2 min 15 s.
			if (parts.Length == 2 && int.TryParse(parts[0], out int min) && int.TryParse(parts[1], out int sec))
			{
				return new TimeSpan(0, min, sec);
			}

			if (TimeSpan.TryParseExact((string) value, @"m\:ss", CultureInfo.InvariantCulture, out var t))
			{
				return t;
			}

			// Text that cannot be read is returned unchanged.
			return value;
		}
	}
}
