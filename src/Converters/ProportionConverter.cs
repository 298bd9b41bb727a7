/*
 * Shows a fraction as a percentage, multiplying by 100 with no rounding, for a single double or a
 * list of them, and reads percentage text back as a fraction. Text that does not fit the pattern
 * gives 0 rather than an error.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Data;

namespace Maps.Plugins.Views.Converters
{
    [ValueConversion(typeof(double), typeof(string))]
    public class ProportionConverter : IValueConverter
    {
        /// <summary>
        /// Group 1 holds the number: digits with an optional separator and fraction digits, then an
        /// optional percent sign; a leading sign does not match, so negative text gives 0.
        /// </summary>
        private static Regex pctRegex = new Regex(@"^(\d+(.\d+)?)\s*%?$", RegexOptions.IgnoreCase);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            if (value is double prop)
            {
                // E.g. 0.125 gives "12.5%"; the current thread culture formats the number.
                return ((100 * prop).ToString()) + "%";
            }

            // A list gives a list of strings, one for each value.
            if (value is IEnumerable<double> props)
            {
                var ret = new List<string>();
                foreach (var x in props)
                {
                    ret.Add(((100 * x).ToString()) + "%");
                }

                return ret;
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                string strPct = (string)value;

                //Replace separator to make string are easy to parse.
                strPct = strPct.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

                // Trimmed so surrounding spaces do not stop the match.
                strPct = strPct.Trim();
                var match = pctRegex.Match(strPct);
                Double resultValue = 0.0;
                if (match.Success && match.Groups.Count > 1 && match.Groups[1].Success)
                {
                    // Uses the current culture, so a '.' or ',' matched above may not be read as a
                    // decimal point; then, as for any text that cannot be read, the result is 0.
                    Double.TryParse(match.Groups[1].Value, out resultValue);
                    // E.g. "12.5 %" gives 0.125 where '.' is the decimal separator.
                    resultValue /= 100d;
                }

                // Text that does not match returns 0.
                return resultValue;
            }

            // A null edit gives null.
            return null;
        }
    }
}
