/*
 * Shows an int followed by the unit text given as the converter parameter, and reads the leading
 * digits of edited text back as an int.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;

namespace Maps.Plugins.Views.Converters
{
	/// <summary>
	/// This class convert int to int with "Unit" format and vice versa 
	/// </summary>
	public class IntegerWithUnitConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null value fails this check too and throws.
			if (value?.GetType() != typeof(int) && value?.GetType() != typeof(Nullable<int>))
			{
				throw new ArgumentException("Invalid target type. Must be int or int? .");
			}

			// E.g. 25 with parameter "px" gives "25 px".
			return $"{value} {parameter}";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (targetType != typeof(int) && targetType != typeof(Nullable<int>))
			{
				throw new ArgumentException("Invalid target type. Must be int or int? .");
			}

			try
			{
				// Only digits at the start count: "25 px" gives 25, while text with no leading
				// digit, such as "-3", leaves an empty match that int.Parse rejects.
				var reg = new Regex(@"^[0-9]+");
				var match = reg.Match(value.ToString().Trim());
				return int.Parse(match.Value);
			}
			catch (Exception)
			{
				// Failed parses, null input and numbers past the int range all end here, so the
				// binding rejects the edit.
				return DependencyProperty.UnsetValue;
			}
		}
	}
}
