/*
 * Turns a bound enum value into its string key, or a bound list of values into a list of
 * value-and-key pairs. The key format itself is left to subclasses through GetEnumUid.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Maps.Plugins.Views.Converters
{
    public abstract class EnumToUidConverterBase : IValueConverter
    {
        protected abstract string GetEnumUid(Object enumValue);
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Checked before the single-enum case, so any enumerable gives a list with one
            // EnumViewModel for each item.
            if (value is IEnumerable enumerable)
            {
                return enumerable
                    .Cast<object>()
                    .Select(e => new EnumViewModel { EnumValue = e, EnumUid = GetEnumUid(e) })
                    .ToList();
            }

            if (value is Enum)
                return GetEnumUid(value);

            // Anything else, including null, gives null.
            return null;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Edits are not written back, so the bound source keeps its value.
            return Binding.DoNothing;
        }

        public class EnumViewModel
        {
            public object EnumValue { get; set; }
            public string EnumUid { get; set; }
        }
    }
}
