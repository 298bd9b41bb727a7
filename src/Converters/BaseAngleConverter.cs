/*
 * Shows an Angle as degrees with two decimals, with negatives moved into the positive turn. Edited
 * text is read back as an unsigned decimal in degrees. Any failure gives UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Rendario.Applications.Perseus.Base.Types;

namespace Maps.Plugins.Views.Converters
{
    [ValueConversion(typeof(Angle), typeof(string))]
    public class BaseAngleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                const string format = "0.00";

                var baseAngle = (Angle)value;
                double degrees = baseAngle.Degrees;
                // A negative is lifted by one turn only, so -90 shows as "270.00".
                if (degrees < 0) degrees += 360;

                // The current culture formats here and the current culture also parses in
                // ConvertBack, so the decimal separator matches in both directions.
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
                    var strValue = (string)value;
                    // AllowDecimalPoint permits no sign or group separator, so "-5" fails and
                    // is rejected.
                    var newDoubleValue = double.Parse(strValue, NumberStyles.AllowDecimalPoint);

                    return Angle.FromDegrees(newDoubleValue);
                }
                catch (Exception)
                {
                    // Any exception, including a non-string value failing the cast, rejects the
                    // edit.
                    return System.Windows.DependencyProperty.UnsetValue;
                }
            }

            return null;
        }
    }
}
