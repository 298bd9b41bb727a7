using System;
using System.Globalization;
using System.Windows.Data;
using Rendario.Applications.Perseus.Base.Types;
using System.Text.RegularExpressions;

namespace Maps.Plugins.Views.Converters
{
    [ValueConversion(typeof(Rendario.Applications.Perseus.Base.Types.Length), typeof(string))]
    public class BaseLengthConverter : IValueConverter
    {
        /// <summary>
        /// When false, an empty length displays as empty text.
        /// </summary>
        public bool ShowZeroValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                if(!value.Equals(Rendario.Applications.Perseus.Base.Types.Length.Empty) || ShowZeroValue)
                {
                    var length = (Rendario.Applications.Perseus.Base.Types.Length)value;
                    return length.ToString();
                }
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                try
                {
                    var strValue = (string)value;
                    double newDoubleValue;
                    Length.LengthUnit lengthUnit;

                    // A number typed without a unit is taken as micrometers; text that does not
                    // match throws and is rejected.
                    ParseForValueAndUnit(strValue, out newDoubleValue, out lengthUnit);

                    if(lengthUnit==Length.LengthUnit.Empty)
                    {
                        lengthUnit = Length.LengthUnit.Micrometers;                        
                    }

                    return new Rendario.Applications.Perseus.Base.Types.Length(newDoubleValue, lengthUnit);
                }
                catch (Exception)
                {
                    return System.Windows.DependencyProperty.UnsetValue;
                }
            }
            
            return null;
        }

        private void ParseForValueAndUnit(string value, out double parsedValue, out Length.LengthUnit lengthUnit)
        {
            // Parse number xxx.yy with units m (and mm, um, nm, pm)
            Regex r = new Regex(@"^(\d+(\.\d+)?)\s*(m|mm|µm|um|nm|pm)?$", RegexOptions.IgnoreCase);

            // Match the regular expression pattern against a text string.
            Match m = r.Match(value);

            // When the match fails, a FormatException tells the caller to reject the text.
            double doubleValue = 0.0;
            Length.LengthUnit unit = Length.LengthUnit.Empty;

            if (m.Success)
            {
                // Get double value; the pattern takes a dot as the decimal point in any culture.
                double.TryParse(m.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue);

                // Get LengthUnit
                string strUnit = m.Groups[3].Value;

                if (string.IsNullOrEmpty(strUnit))
                {
                    unit = Length.LengthUnit.Empty;
                }
                else
                {
                    // The regex ignores case, so the unit is compared in lower case: "MM" is read
                    // as millimeters.
                    switch (strUnit.ToLowerInvariant())
                    {
                        case "m":
                            unit = Length.LengthUnit.Meters;
                            break;

                        case "mm":
                            unit = Length.LengthUnit.Millimeters;
                            break;

                        case "µm":
                        case "um":
                            unit = Length.LengthUnit.Micrometers;
                            break;

                        case "nm":
                            unit = Length.LengthUnit.Nanometers;
                            break;

                        case "pm":
                            unit = Length.LengthUnit.Picometers;
                            break;
                    }
                }
            }
            else
            {
                throw new FormatException("Not a length: " + value);
            }

            parsedValue = doubleValue;
            lengthUnit = unit;
        }
    }
}
