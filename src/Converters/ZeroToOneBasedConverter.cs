/*
 * Shifts an index between zero-based storage and one-based display. Convert adds one, so stored
 * index 0 shows as 1, and ConvertBack subtracts one, so an entered 3 is stored as 2. Null on
 * either side throws rather than passing through.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Maps.Plugins.Views.Converters
{
    [ValueConversion(typeof(int), typeof(int))]
    public class ZeroToOneBasedConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // A value that is not an int throws InvalidCastException when unboxed. In the
                // default unchecked context, int.MaxValue wraps to int.MinValue.
                return (int)value + 1;
            }
            throw new NullReferenceException("Cannot convert null from zero to one based index.");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                int intValue;
                if (value is int)
                {
                    intValue = (int)value;
                }
                else if (value is string)
                {
                    var str = (string)value;
                    // Text that int.TryParse rejects with the current culture, such as "abc",
                    // throws instead of producing a value.
                    if (!int.TryParse(str, out intValue))
                    {
                        throw new InvalidCastException("unable to parse string into a valid int value in ZeroToOneBasedConverter");
                    }
                }
                else if (value is double)
                {
                    var doubleValue = (double)value;
                    // Floor rounds down, so 2.7 gives 2 and -0.5 gives -1 before one is
                    // subtracted.
                    intValue = (int)Math.Floor(doubleValue);
                }
                else
                {
                    throw new NotImplementedException("missing implementation in ZeroToOneBasedConverter for value type " + value.GetType().Name);
                }
                return intValue - 1;
            }
            throw new NullReferenceException("Cannot convert null from zero to one based index.");
        }

        #endregion IValueConverter Members
    }
}
