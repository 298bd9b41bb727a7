/*
 * Links a group of check or radio controls to one enum property. Convert reports true when the
 * bound value equals any name in the parameter. ConvertBack writes the parameter's value back only
 * when a control becomes checked.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Maps.Plugins.Views.Converters
{
    public class EnumBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null)
                return DependencyProperty.UnsetValue;

            // A value that is not a declared member of its enum, such as an undeclared combination
            // of flags, gives UnsetValue and not false.
            if (Enum.IsDefined(value.GetType(), value) == false)
                return DependencyProperty.UnsetValue;

            string[] collection;

            // For example, the parameter "Red|Blue" matches a value of either Red or Blue.
            if (parameterString.Contains('|'))
            {
                collection = parameterString.Split('|');
            }
            else
            {
                collection = new string[] {parameterString};
            }

            foreach (string paramValue in collection)
            {
                // Enum.Parse matches case-sensitively and throws for a name that the enum does not
                // declare.
                Object parameterValue = Enum.Parse(value.GetType(), paramValue);

                if (parameterValue.Equals(value))
                    return true;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null)
                return System.Windows.Data.Binding.DoNothing;

            // Unchecking does nothing, so only the checked option writes back. A parameter that
            // joins several names with "|" writes back the first of them.
            if (value.Equals(false))
                return System.Windows.Data.Binding.DoNothing; // do not change value

            // The value is parsed against the binding's targetType, so the parameter names must
            // belong to that enum.
            return Enum.Parse(targetType, parameterString.Split('|')[0]);
        }
    }
}
