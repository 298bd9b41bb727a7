using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Maps.Plugins.Views.Converters
{
    /// <summary>
    /// A Converter that takes a double value and converts it to a percentage string and visa versa
    /// </summary>
    [ValueConversion(typeof(double), typeof(string))]
    public class DoubleToStringWithPercentageConverter : IValueConverter
    {
        /// <summary>
        /// Converts a double value to a string value.
        /// </summary>
        /// <param name="value">The 'double' value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property ( default string).</param>
        /// <param name="parameter">Unused</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
                return (100 * (double)value) + "%";
            return string.Empty;
        }

        /// <summary>
        /// Converts a string value to a double value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && value is string)
            {
                string input = (string)value;
                input = input.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                // Only the leading digits and decimal separators are kept, so a minus sign makes
                // the result empty and gives null. "12.5 %" gives 0.125.
                input = new string(input.TakeWhile(c => char.IsDigit(c) || CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Contains(c)).ToArray()); //And remove anything trailing like a % sign
                double percentage;
                if (double.TryParse(input, out percentage))
                {
                    // This divides by 100 so the value is a fraction again, the inverse of
                    // Convert.
                    return percentage / 100;
                }
            }
            return null;
        }

    }
}
