/*
 * Converts between a Percentage and its text with up to two decimals; NaN or null shows as empty
 * text.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Fei.Types;

namespace Maps.Plugins.Views.Converters
{
	[ValueConversion(typeof(Percentage), typeof(String))]
	public class PercentageConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value != null)
			{
				// Any non-null value that is not a Percentage throws on this cast.
				var percentage = (Percentage) value;
				if (!Double.IsNaN(percentage.RawValue)) //If value is NaN, return empty content.
				{
					return percentage.ToString("0.##");
				}
			}

			return String.Empty;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if(value != null)
			{
				var strPct = (string)value;
				// Group separators become the decimal separator before parsing, so "12,5" becomes
				// "12.5" where ',' is the group and '.' the decimal separator.
				strPct = strPct.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

				try
				{
					// Blank text gives zero; text that cannot be read is rejected.
					return !string.IsNullOrWhiteSpace(strPct) ? new Percentage(strPct) : Percentage.Zero;
				}
				catch
				{
					return System.Windows.DependencyProperty.UnsetValue;
				}
			}
			
			// A null edit gives null.
			return null;
		}
	}
}
