/*
 * Converts Volt values, one at a time or as a sequence, to text with at most one decimal place,
 * and parses text back into a Volt. Input without a unit is read as kilovolts. Text that cannot be
 * parsed returns UnsetValue, so the binding source keeps its value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Rendario.Types;

namespace Maps.Plugins.Views.Converters
{
    [ValueConversion(typeof(Volt), typeof(String))]
    public class VoltageConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Volt)
            {
                Volt volt = (Volt)value;
                return volt.ToString("0.#");
            }

            // A sequence becomes a List<string> with one entry per Volt, in order. Any other
            // value, null included, becomes an empty string.
            if (value is IEnumerable<Volt>)
            {
                List<string> convertedValues = new List<string>();
                IEnumerable<Volt> voltValues = value as IEnumerable<Volt>;
                foreach (Volt volt in voltValues)
                {
                    convertedValues.Add(volt.ToString("0.#"));
                }
                return convertedValues;
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                try
                {
                    string inputString = (string)value;
                    // normalize the input, accept the group separator as decimal separator
                    inputString = inputString.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

                    double convertedValue;
                    VoltUnit unitClass;
                    bool couldParse = Volt.ParseForValueAndUnit(inputString, out convertedValue, out unitClass);

                    if (couldParse)
                    {
                        // parse succesful, return the value
                        return new Volt(convertedValue, unitClass);
                    }
                    else if (unitClass == null && !Double.IsNaN(convertedValue))
                    {
                        // parse succesful without an unit, set it to kilovolts
                        return new Volt(convertedValue, VoltUnit.Kilovolts);
                    }
                }
                catch (FormatException) { }
                return System.Windows.DependencyProperty.UnsetValue; // couldn't parse, do not convert value
            }
            // A null from the target returns null to the source rather than UnsetValue.
            return null;
        }

        #endregion IValueConverter Members
    }
}
