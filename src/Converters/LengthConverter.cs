using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Fei.Types;

namespace Maps.Plugins.Views.Converters
{
    [ValueConversion(typeof(Length), typeof(String))]
    public class LengthConverter : IValueConverter
    {
        /// <summary>
        /// If true, values of Length.Empty (0 meter) will be shown as "0" + the current default unit. If false (the default value), shows
        /// empty content for 0 values.
        /// 
        /// The ShowZeroValue is often used if the quantity is actually a size. In that case a size of 0 should be actually shown.
        /// 
        /// Hast nothing to do with zero values if the data source is an integer. In that case the value is zero of course.
        /// 
        ///  On the other hand, if the data source is a distance, we often only show the zero value if explicitly requested.
        /// </summary>
        public bool ShowZeroValue { get; set; }

        /// <summary>
        /// The parameter starts with this string for specifying a number format.
        /// </summary>
        /// 
        /// The parameter input is used for specifying a number format for the value.
        /// It starts with the defined string. The string after the defined string is used for the number fromat.
        private static readonly string FormatParameterPrefix = "format:";

        /// <summary>
        /// The default unit that is used if the string is unitless.
        /// </summary>
        /// <remarks>
        /// To make padding work well, we should pad to a fixed string length. For that reason
        /// we define a default unit so that each time value will absolutely has unit part.
        /// </remarks>
        private LinearUnit defaultUsedUnit = LinearUnit.Micrometers;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This check must come before the empty check below, or zero would always be shown as
            // empty.
            if (value != null && value.Equals(Length.Empty) && ShowZeroValue)
            {
                return "0 " + ((UnitDefinition)defaultUsedUnit).Abbreviation;
            }

            if (value == null || value.Equals(Length.Empty))
            {
                return String.Empty;
            }

            string formatString = "0.####";
            if (parameter is String formatParameter && formatParameter.StartsWith(FormatParameterPrefix))
            {
                formatString = formatParameter.Substring(FormatParameterPrefix.Length);
            }

            if (value is Length length)
            {
                var formattedLength = length.ToString(formatString);
                // Remembers the unit of the last shown value, so a later entry typed without a
                // unit is read in that same unit.
                defaultUsedUnit = Parse(formattedLength).Item2;
                return formattedLength;
            }

            // Each length in the list is formatted separately, and none of them changes the
            // remembered unit.
            if (value is IEnumerable<Length> lengths)
            {
                var ret = new List<String>();
                foreach (var len in lengths)
                    ret.Add(len.ToString(formatString));

                return ret;
            }

            return String.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A unit given as parameter overrides the unit remembered from the last displayed
            // value.
            if (parameter != null)
            {
                String stringUnit = parameter.ToString();
                SetDefaultUnitFromParameter(stringUnit);
            }

            if (value != null)
            {
                // Throws if the bound value is not a string.
                String lengthString = (String)value;

                return (object)Parse(lengthString).Item1 ?? DependencyProperty.UnsetValue;
            }

            return null;
        }

        /// <summary>
        /// Returns a pair of nulls when the text cannot be read, so ConvertBack then rejects it.
        /// </summary>
        private Tuple<Length, LinearUnit> Parse(String value)
        {
            LinearUnit linear = null;
            Length length = null;
            try
            {
                // Group separators are turned into decimal separators so that either one can be
                // typed as the decimal point, e.g. "1,5" in an English culture reads as 1.5; real
                // thousands grouping is lost.
                value = value.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                if (UnitBase<LinearUnit, Length>.ParseForValueAndUnit(value, out var val, out linear))
                {
                    length = new Length(val, linear);
                }

                //Add current length unit if no unit exists.
                if (linear == null && !double.IsNaN(val))
                {
                    linear = defaultUsedUnit;
                    length = new Length(val, linear);
                }
            }
            catch (FormatException)
            {
            }

            return new Tuple<Length, LinearUnit>(length, linear);
        }

        private void SetDefaultUnitFromParameter(string stringUnit)
        {
            // The "0 " prefix lets the unit text be read by the value-and-unit parser.
            string tmpString = "0 " + stringUnit;
            if (UnitBase<LinearUnit, Length>.ParseForValueAndUnit(tmpString, out double val, out LinearUnit retLinear))
            {
                defaultUsedUnit = retLinear;
            }
        }
    }
}
