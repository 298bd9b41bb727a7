using System;
using System.Globalization;
using System.Windows.Data;

namespace Maps.Plugins.Views.Converters
{
    /// <summary>
    /// This class converts between an area (two lengths) to a string.
    /// </summary>
    [ValueConversion(typeof(Rendario.Types.SizeLength), typeof(string))]
    public class AreaConverter : IValueConverter
    {
        /// <summary>
        /// ConvertBack splits on exactly this text, so the displayed text and the typed text must
        /// both use it.
        /// </summary>
        private const string SEPARATOR_STR = " x ";
        
        /// <summary>
        /// Keeps the last used Length unit to enable the user to change only one value without also updating the unit.
        /// </summary>
        private Rendario.Types.LinearUnit lastUsedUnit = Rendario.Types.LinearUnit.Micrometers;

        /// <summary>
        /// This function converts an Area to a string 
        /// </summary>
        /// <param name="value">The area to convert to a string</param>
        /// <param name="targetType">The target type of the binding. Must be AreaType of function errors</param>
        /// <param name="parameter">Unused</param>
        /// <param name="culture">The culture of the current thread</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }
            else if (value is Rendario.Types.SizeLength)
            {
                var area = (Rendario.Types.SizeLength)value;

                var xStr = area.Width.ToString("0.#");
                var yStr = area.Height.ToString("0.#");

                // Each side is formatted on its own, so the unit that ToString picked is read back
                // from the text itself.
                var xUnit = Parse(xStr).Item2;
                var yUnit = Parse(yStr).Item2;
                // When the two sides show different units, one is reformatted so that both share a
                // unit. The value that CanConvertFirstUnitToSecond allows to move is the one changed.
                if (xUnit != yUnit)
                {
                    if (CanConvertFirstUnitToSecond(xUnit, yUnit))
                    {
                        xStr = area.Width.ToString("0.#", yUnit);
                        this.lastUsedUnit = yUnit;
                    }
                    else
                    {
                        yStr = area.Height.ToString("0.#", xUnit);
                        this.lastUsedUnit = xUnit;
                    }
                }
                else
                {
                    // The remembered unit is what ConvertBack applies to any side the user types
                    // without a unit.
                    this.lastUsedUnit = xUnit;
                }
                return xStr + SEPARATOR_STR + yStr;
            }

            return string.Empty;
        }

        /// <summary>
        /// This function converts a string to an area
        /// </summary>
        /// <param name="value">The string to convert to an area</param>
        /// <param name="targetType">The target type of the binding. Must be AreaType of function errors</param>
        /// <param name="parameter">Unused</param>
        /// <param name="culture">The culture of the current thread</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                string strValue = ((string)value);
                // The text must contain " x "; text without it is rejected and the source keeps its
                // value.
                int separatorIndex = strValue.IndexOf(SEPARATOR_STR);
                if (separatorIndex < 0)
                {
                    return System.Windows.DependencyProperty.UnsetValue;
                }

                string widthStr = strValue.Substring(0, separatorIndex);
                string heightStr = strValue.Substring(separatorIndex + SEPARATOR_STR.Length);

                // A side that cannot be parsed gives a null length in the result.
                Rendario.Types.Length widthLen = Parse(widthStr).Item1;
                Rendario.Types.Length heightLen = Parse(heightStr).Item1;

                return new Rendario.Types.SizeLength(widthLen, heightLen);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the parsed length and its unit. Both are null when the text cannot be read.
        /// </summary>
        private Tuple<Rendario.Types.Length, Rendario.Types.LinearUnit> Parse(string value)
        {
            Rendario.Types.LinearUnit unit = null;
            Rendario.Types.Length len = null;
            try
            {
                // some cultures return unexpected symbols for .ToString()
                // e.g: French IETF tag [fr-FR] returns '.' as a group separator, replacing with the decimal separator.
                value = value.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                double newDoubleValue;
                if (Rendario.Types.Length.ParseForValueAndUnit(value, out newDoubleValue, out unit))
                {
                    len = new Rendario.Types.Length(newDoubleValue, unit);
                }
                 
                // cannot parse "(value), (unit)" just take value into lastUsedUnit
                if (unit == null && !double.IsNaN(newDoubleValue))
                {
                    unit = this.lastUsedUnit;
                    len = new Rendario.Types.Length(newDoubleValue, unit);
                }
            }
            catch (FormatException)
            {
            }
            return new Tuple<Rendario.Types.Length, Rendario.Types.LinearUnit>(len, unit);
        }

        /// <summary>
        /// Returns true if all the necessary unit conversion could happen for one unit to be convert to another
        /// </summary>
        /// <param name="unit1">The first unit to check if it could be converted to a second</param>
        /// <param name="unit2">The second unit to check if the first one could be converted to it</param>
        /// <returns>True if <paramref name="unit1"/> could be converted into <paramref name="unit2"/></returns>
        private bool CanConvertFirstUnitToSecond(Rendario.Types.LinearUnit unit1, Rendario.Types.LinearUnit unit2)
        {
            var retValue = false;
            // Only moves toward larger units are allowed, such as 500 nm shown as 0.5 µm.
            // Picometers may move to any unit, including a smaller one.
            if (unit1 != unit2 &&
                (unit1 == Rendario.Types.LinearUnit.Picometers || // Picometers could be converted to any other unit
                 (unit1 == Rendario.Types.LinearUnit.Angstroms && (unit2 == Rendario.Types.LinearUnit.Nanometers || unit2 == Rendario.Types.LinearUnit.Micrometers) ||
                 (unit1 == Rendario.Types.LinearUnit.Nanometers && (unit2 == Rendario.Types.LinearUnit.Micrometers || unit2 == Rendario.Types.LinearUnit.Millimeters)) ||
                 (unit1 == Rendario.Types.LinearUnit.Micrometers && (unit2 == Rendario.Types.LinearUnit.Millimeters || unit2 == Rendario.Types.LinearUnit.Meters)) ||
                 (unit1 == Rendario.Types.LinearUnit.Millimeters && unit2 == Rendario.Types.LinearUnit.Meters)))
               )
            {
                retValue = true;
            }

            return retValue;
        }
    }
}
