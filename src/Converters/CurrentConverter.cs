using System;
using System.Globalization;
using System.Windows.Data;
using Rendario.Types;
using System.Collections.Generic;
using System.Linq;

namespace Maps.Plugins.Views.Converters
{
    /// <summary>
    /// This converter converts a value in Ampers to a string with upto 2 decimal places.  
    /// Example: '3.1E-9A to '3.1nA'.
    /// </summary>
    [ValueConversion(typeof(Rendario.Types.Ampere), typeof(string))]
    public class CurrentConverter : IValueConverter
    {
        /// <summary>
        /// This function converts a single value or collection from Ampers to a string.
        /// </summary>
        /// <param name="value">The value or collection of values to convert to a string</param>
        /// <param name="targetType">The target type of the binding. Must be string of function errors</param>
        /// <param name="parameter">Unused</param>
        /// <param name="culture">The culture of the current thread</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Rendario.Types.Ampere)
            {
                var amps = (Rendario.Types.Ampere)value;
                // "0.##" keeps up to two decimals in whatever unit Ampere.ToString chooses, for
                // example 3.1 nA.
                return amps.ToString("0.##");
            }
            else if (value is IEnumerable<Rendario.Types.Ampere>)
            {
                // Convert values in collection into string values
                List<string> convertedValues = new List<string>();
                // Collections give a list of strings rather than a single string, so the binding
                // target must accept a list.
                IEnumerable<Rendario.Types.Ampere> ampereValues = value as IEnumerable<Rendario.Types.Ampere>;
                foreach (var val in ampereValues)
                {
                    convertedValues.Add(val.ToString("0.##"));
                }

                return convertedValues;
            }

            return string.Empty;
        }

        /// <summary>
        /// This function converts a string to an Ampere
        /// </summary>
        /// <param name="value">The string to convert to an Ampere</param>
        /// <param name="targetType">The target type of the binding. Must be Ampere or function errors</param>
        /// <param name="parameter">Unused</param>
        /// <param name="culture">The culture of the current thread</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                try
                {
                    string strValue = ((string)value);
                    // some cultures return unexpected symbols for .ToString()
                    // e.g: French IETF tag [fr-FR] returns '.' as a group separator, replacing with the decimal separator.
                    strValue = strValue.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    double amount;
                    AmpereUnit unit;
                    if (Ampere.ParseForValueAndUnit(strValue, out amount, out unit))
                    {
                        return new Ampere(amount, unit);
                    }
                    else if (unit == null && !double.IsNaN(amount))
                    {
                        // cannot parse "(value), (unit)" just take value in picoamps
                        return new Ampere(amount, AmpereUnit.Picoamp);
                    }
                }
                catch (FormatException)
                {
                }
                // Text that cannot be read is rejected and the source keeps its value.
                return System.Windows.DependencyProperty.UnsetValue;
            }
            else
            {
                return null;
            }
        }
    }
}
