// Stand-in for the converters and brush keys of the maker's UnifiedUI.Theme library.
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace UnifiedUI.Theme.Converters
{
	/// <summary>Turns a Color into a SolidColorBrush of that colour.</summary>
	public class SolidColorBrushConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value is Color color ? new SolidColorBrush(color) : null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return (value as SolidColorBrush)?.Color;
		}
	}

	/// <summary>Multiplies the value by the parameter, and divides by it on the way back.</summary>
	public class MultiplyConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return System.Convert.ChangeType(System.Convert.ToDouble(value, culture) * System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture), targetType, culture);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var result = System.Convert.ToDouble(value, culture) / System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
			return targetType == typeof(int) ? (object)(int)Math.Round(result) : System.Convert.ChangeType(result, targetType, culture);
		}
	}
}

namespace UnifiedUI.Theme.Palettes
{
	/// <summary>Keys of the theme's brushes in Theme.xaml.</summary>
	public static class UnifiedUIBrushes
	{
		public const string BackgroundSubLevel3Brush = "BackgroundSubLevel3Brush";
	}
}
