/*
 * Converts an enum value to text through the GetDescription extension for WPF bindings. A null or
 * non-enum value yields DependencyProperty.UnsetValue, so the binding falls back to its fallback
 * value. Values converted back pass through unchanged.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Maps.Common.Extensions;

namespace Maps.Plugins.Views.Converters
{
    public class EnumDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var enumerationMember = value as Enum;
            if (enumerationMember == null)
            {
                return DependencyProperty.UnsetValue;
            }

            return enumerationMember.GetDescription();
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
