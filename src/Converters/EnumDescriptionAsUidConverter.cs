/*
 * Supplies an enum member's description, taken from the GetDescription extension, as its UID for
 * the base converter. A non-enum throws NotSupportedException.
 */
using System;
using Maps.Common.Extensions;

namespace Maps.Plugins.Views.Converters
{
    public class EnumDescriptionAsUidConverter : EnumToUidConverterBase
    {
        protected override string GetEnumUid(object enumValue)
        {
            if (enumValue is Enum value)
            {
                return value.GetDescription();
            }

            throw new NotSupportedException($"{enumValue} is not enum");
        }
    }
}
