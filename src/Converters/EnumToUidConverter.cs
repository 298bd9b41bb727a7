/*
 * Builds the string key for one enum value from its type name and value, e.g. "Enum_Color_Red" for
 * Color.Red.
 */
using System;

namespace Maps.Plugins.Views.Converters
{
    public class EnumToUidConverter : EnumToUidConverterBase
    {
        protected override string GetEnumUid(object enumValue)
        {
            string enumType = enumValue.GetType().Name;
            return String.Format("Enum_{0}_{1}", enumType, enumValue);
        }
    }
}
