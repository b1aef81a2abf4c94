/*
 * Sets and clears bits in a flags enum by unboxing both values to int, combining them and boxing
 * the result back to the enum type.
 */
using System;

namespace QualaNor.Core.Extensions
{
    public static class EnumExtensions
    {
        public static TEnum AddFlag<TEnum>(this TEnum value, TEnum flag) where TEnum: Enum
        {
            // Unboxing to int only works when the enum's underlying type is int; any other
            // underlying type throws InvalidCastException.
            return (TEnum)(object)((int)(object)value | (int)(object)flag);
        }

        public static TEnum RemoveFlag<TEnum>(this TEnum value, TEnum flag) where TEnum : Enum
        {
            return (TEnum)(object)((int)(object)value & ~(int)(object)flag);
        }
    }
}
