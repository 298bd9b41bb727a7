using System;
using System.Globalization;
using System.Windows.Data;
using Rendario.Types;
using System.Collections.Generic;

namespace Maps.Plugins.Views.Converters
{
    /// <summary>
    /// This class converts between a dwell time to a string
    /// </summary>
    [ValueConversion(typeof(Rendario.Types.Dwell), typeof(string))]
    public class DwellTimeConverter : IValueConverter
    {
        /// <summary>
        /// Keeps the last used Dwell unit to enable the user to change only one value without also updating the unit.
        /// </summary>
        private Rendario.Types.TimeUnit lastUsedUnit = Rendario.Types.TimeUnit.MicroSeconds;

        /// <summary>
        /// This function converts a single value or collection to a string
        /// </summary>
        /// <param name="value">The value or collection of values to convert to a string</param>
        /// <param name="targetType">The target type of the binding. Must be string of function errors</param>
        /// <param name="parameter">Unused</param>
        /// <param name="culture">The culture of the current thread</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Rendario.Types.Dwell)
            {
                string str = this.FormatDwell((Dwell)value, parameter);
                // The unit shown here is remembered, so typed values and zero values use it.
                // Collections do not update it.
                this.lastUsedUnit = Parse(str).Item2;
                return str;
            }
            else if (value is IEnumerable<Rendario.Types.Dwell>)
            {
                // Convert values in collection into string values
                List<string> convertedValues = new List<string>();
                IEnumerable<Rendario.Types.Dwell> dwellValues = value as IEnumerable<Rendario.Types.Dwell>;
                foreach (var val in dwellValues)
                {
                    convertedValues.Add(this.FormatDwell(val, parameter));
                }

                return convertedValues;
            }

            return string.Empty;
        }

        private string FormatDwell(Dwell dwell, object parameter)
        {
            if (parameter is string)
            {
                // A zero value is shown in the last used unit instead of whatever unit ToString
                // would pick for zero.
                if (dwell.RawValue != 0)
                {
                    return dwell.ToString(parameter as string);
                }
                else
                {
                    return dwell.ToString(parameter as string, this.lastUsedUnit);
                }
            }
            else
            {
                if (dwell.RawValue != 0)
                {
                    return dwell.ToString("0.####");
                }
                else
                {
                    return dwell.ToString("0.####", this.lastUsedUnit);
                }
            }
        }

        /// <summary>
        /// This function converts a string to a Dwell
        /// </summary>
        /// <param name="value">The string to convert to a Dwell</param>
        /// <param name="targetType">The target type of the binding. Must be DwellType or function errors</param>
        /// <param name="parameter">Unused</param>
        /// <param name="culture">The culture of the current thread</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                string strValue = ((string)value);
                // Text that cannot be read is rejected and the source keeps its value.
                return (object)Parse(strValue).Item1 ?? System.Windows.DependencyProperty.UnsetValue;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the parsed dwell and the unit that was typed. The unit is null when the user
        /// typed none, even though the dwell then uses lastUsedUnit.
        /// </summary>
        private Tuple<Dwell, TimeUnit> Parse(string value)
        {
            Rendario.Types.Dwell dwell = null;
            TimeUnit unit = null;
            try
            {
                // some cultures return unexpected symbols for .ToString()
                // e.g: French IETF tag [fr-FR] returns '.' as a group separator, replacing with the decimal separator.
                value = value.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                double newDoubleValue;
                if (Rendario.Types.Dwell.ParseForValueAndUnit(value, out newDoubleValue, out unit))
                {
                    dwell = new Rendario.Types.Dwell(newDoubleValue, unit);
                }
               
                // cannot parse "(value), (unit)" just take value into lastUsedUnit
                if (unit == null && !double.IsNaN(newDoubleValue))
                {
                    dwell = new Rendario.Types.Dwell(newDoubleValue, this.lastUsedUnit);
                }
            }
            catch (FormatException)
            {
            }
            return new Tuple<Dwell, TimeUnit>(dwell, unit);
        }
    }
}
