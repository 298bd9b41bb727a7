using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Maps.Plugins.Views.Converters
{
	public class EqualityToObjectConverter : IValueConverter
	{
		public object EqualityObject { get; set; }
		public object TrueValue { get; set; }
		public object FalseValue { get; set; }
		public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
		{
			if (EqualityObject == null)
			{
				// Reference comparison, so a boxed value never equals a null EqualityObject; only
				// a null value gives TrueValue.
				if (value != EqualityObject)
				{
					return FalseValue;
				}
				return TrueValue;
			}
			
			if (!EqualityObject.Equals(value))
			{
				return FalseValue;
			}

			return TrueValue;
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
		{
			// Compared with Equals, as in Convert, so a boxed value that equals TrueValue gives
			// EqualityObject even when it is a different instance.
			if (Equals(TrueValue, value))
			{
				return EqualityObject;
			}
			
			return DependencyProperty.UnsetValue;
		}
	}
}
