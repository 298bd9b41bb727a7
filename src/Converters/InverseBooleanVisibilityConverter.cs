/*
 * Shows a control only when a bool is false. For one bound value, false gives Visible and true
 * gives Collapsed; for a multi-binding, the control is visible only when no value is true. Neither
 * direction converts back.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Maps.Plugins.Views.Converters
{
    public class InverseBooleanVisibilityConverter : IValueConverter, IMultiValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value throws here.
            bool inValue = (bool)value;
            bool inverseValue = !inValue;
            return inverseValue ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Values that are not bools, including null, count as false, so an empty array gives
            // Visible.
            bool inValue = values.Any(o => o is bool b && b);

            bool inverseValue = !inValue;
            return inverseValue ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
