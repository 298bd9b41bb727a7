/*
 * Turns an angle of one of three supported types into a degree string for display, and parses
 * edited text back into whichever of those types the binding targets. Convert takes its number
 * format and an optional "use360" flag from a "format;use360" parameter, reads the value in
 * degrees and shifts it before formatting. ConvertBack picks a parser from targetType. Text it
 * cannot read gives UnsetValue, so the source keeps its value. Null gives an empty string one way
 * and null the other.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Rendario.Applications.Perseus.Base.Types;
using Maps.Common.Extensions;
using AngleUnit = Rendario.Common.Quantities.AngleUnit;

namespace Maps.Plugins.Views.Converters
{
    public class AngleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                var format = "0.##";
                var use360 = false;
                if (parameter != null)
                {
                    // Only the first field is the format. "use360" in the second field is matched
                    // with surrounding spaces trimmed and letters lowered, so "0.0; USE360" turns
                    // it on.
                    var parametersArray = ((string)parameter).Split(';');
                    format = parametersArray[0];
                    if(parametersArray.Length>1) use360 = parametersArray[1].Trim().ToLower() == "use360";
                }

                double degrees;
                switch (value)
                {
                    case Rendario.Types.Angle perseusAngle:
                        degrees = perseusAngle.GetValue(Rendario.Types.AngleUnit.Degrees);
                        break;
                    case Rendario.Common.Quantities.Angle commonAngle:
                        degrees = commonAngle.GetValue(AngleUnit.Degrees);
                        break;
                    case Angle oldAngle:
                        degrees = oldAngle.Degrees;
                        break;
                    default:
                        throw new ArgumentException("Unsupported angle type.");
                }
                
                // A value above 180 is shifted down once, and use360 then lifts negatives by one
                // turn. So 270 shows as "-90", or as "270" with use360, and 540 becomes 180.
                // Values at or below 180 are not shifted down.
                if (degrees > 180) degrees -= 360;
                if (use360 && degrees < 0) degrees += 360;

                // No culture is passed, so the current culture supplies the decimal separator.
                return degrees.ToString(format);
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                try
                {
                    string strValue = ((string)value);
                    // Group separators become decimal separators, so in a culture that groups with
                    // "," the text "1,5" is read as 1.5.
                    strValue = strValue.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    if (targetType == typeof(Rendario.Types.Angle))
                    {
                        double angleValue;
                        Rendario.Types.AngleUnit angleUnit;
                        // If parsing fails but no unit was found and a number was read, the number
                        // is taken as degrees.
                        if (Rendario.Types.Angle.ParseForValueAndUnit(strValue, out angleValue, out angleUnit))
                        {
                            return new Rendario.Types.Angle(angleValue, angleUnit);
                        }
                        else if (angleUnit == null && !double.IsNaN(angleValue))
                        {
                            return new Rendario.Types.Angle(angleValue, Rendario.Types.AngleUnit.Degrees);
                        }
                    }
                    else if (targetType == typeof(Rendario.Common.Quantities.Angle))
                    {
                        // Text without a unit is read as degrees. An empty parsed result is
                        // returned as null instead of a quantity.
                        if (Angle.TryParse(strValue, Angle.AngleUnit.Deg, out var angle))
                        {
                            return angle.HasValue ? angle.GetValueOrDefault().ToQuantity() : null;
                        }
                    }
                    else if (targetType == typeof(Angle))
                    {
                        if (Angle.TryParse(strValue, Angle.AngleUnit.Deg, out var parsedValue))
                        {
                            return parsedValue;
                        }
                    }
                    else
                    {
                        // This exception is not a FormatException, so the catch below does not
                        // stop it and it reaches the binding.
                        throw new ArgumentException("Unsupported angle type.");
                    }
                }
                catch (FormatException)
                {
                }
                // Text that cannot be parsed, or that throws a FormatException, is rejected and the
                // source keeps its value.
                return System.Windows.DependencyProperty.UnsetValue;
            }
            else
            {
                return null;
            }
        }
    }
}
