/*
 * Formats a length held in meters as millimeters, micrometers or nanometers, and reads edited text
 * with an optional metric unit back into meters. The converter parameter is a semicolon-separated
 * list of name:value entries: "format" sets the display number format and "unit" sets the unit
 * assumed for text typed without one. Text that does not match gives NaN.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;

namespace Maps.Plugins.Views.Converters
{
    [ValueConversion(typeof(double), typeof(string))]
    public class MetersConverter : IValueConverter
    {
        /// <summary>
        /// Accepts a plain decimal number with an optional unit after it; no sign or exponent is
        /// allowed, so negative text never matches.
        /// </summary>
        private static Regex lengthRegex = new Regex(@"^(\d*\.?\d+|\d+\.?\d*)\s*(m|cm|mm|µm|um|nm)?$", RegexOptions.IgnoreCase);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With no format entry, up to two decimals are shown.
            string format = ParseParameters(parameter, FormatParameterPrefix) ?? "0.##";

            if (value is double length)
            {
                if (double.IsNaN(length))
                    return "";

                // Anything from 1 mm up, meters included, is shown in mm: 0.0025 gives "2.5 mm".
                // Negative values fall through to the nm branch.
                if (length >= 0.001)
                {
                    return (length * 1000).ToString(format) + " mm";
                }

                // Below 0.1 µm the value is shown in nm, e.g. 5e-8 gives "50 nm".
                if (length < 0.00000010) //If the length is too small, precesion is needed.
                {
                    return (length * 1000000000).ToString(format) + " nm";
                }

                // Remaining values lie between 0.1 µm and 1 mm: 2e-5 gives "20 µm".
                return (length * 1000000).ToString(format) + " µm";
            }

            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var lengthString = value as string;
            // A comma is turned into a dot so both decimal marks are accepted; a null value throws
            // here.
            lengthString = lengthString.Trim().Replace(',', '.');
            if (lengthRegex.IsMatch(lengthString))
            {
                // Split keeps the captured groups, so "2.5 mm" puts "2.5" at index 1 and "mm" at
                // index 2.
                var groups = lengthRegex.Split(lengthString);
                double valueInUnit;

                // The dot inserted above is read as the decimal point in any culture.
                if (groups.Length > 1 && double.TryParse(groups[1], NumberStyles.Float, CultureInfo.InvariantCulture, out valueInUnit))
                {
                    //Got value
                    double factor;
                    String strUnit = null;

                    if (groups.Length > 2)
                        strUnit = groups[2].ToLower();

                    // With no unit in the text, the "unit" entry of the parameter decides; with
                    // none there either, the value is taken as micrometers.
                    if (string.IsNullOrEmpty(strUnit))
                        strUnit = ParseParameters(parameter, DefaultUnitParameterPrefix);

                    switch (strUnit?.ToLower())
                    {
                        case "m": factor = 1; break;
                        case "cm": factor = 0.01; break;
                        case "mm": factor = 0.001; break;
                        case "µm": factor = 0.000001; break;
                        case "um": factor = 0.000001; break;
                        case "nm": factor = 0.000000001; break;
                        case null: factor = 0.000001; break;
                        case "": factor = 0.000001; break;
                        default:
                            // Units from the parameter that are not listed here throw.
                            throw new ArgumentException("Unknown unit " + strUnit);
                    }

                    // E.g. "2,5 mm" becomes 2.5 × 0.001 = 0.0025 m.
                    return valueInUnit * factor;
                }
            }

            // Non-matching text, such as a negative number, gives NaN, which Convert shows as
            // empty text.
            return double.NaN;
        }

        private string ParseParameters(object parameters, string parameterName)
        {
            // A null parameter gives no entries, so the lookup returns null.
            var parameterList = parameters?.ToString().Split(';') ?? new string[0];

            foreach (var parameter in parameterList)
            {
                if (parameter.StartsWith(parameterName))
                {
                    // Matching is by prefix and returns the text after the first colon of the
                    // first matching entry, e.g. "format:0.0;unit:mm" looked up with "unit" gives
                    // "mm"; a matching entry without a colon throws.
                    return parameter.Split(':')[1].Trim();
                }
            }

            return null;
        }

        private static readonly string FormatParameterPrefix = "format";
        private static readonly string DefaultUnitParameterPrefix = "unit";
    }
}
