/*
 * Clears every bit of an enum value that no defined member of T covers.
 */
using System;

namespace Sylenix.ElectronicDosemeter.Dmc.Extensions;

public static class EnumExtensions
{
    public static T RemoveUndefinedFlags<T>(this T flags)
        where T : Enum
    {
        uint result = 0;
        foreach (T flag in Enum.GetValues(typeof(T)))
        {
            if (flags.HasFlag(flag))
            {
                // For example, with members 1 and 4, an input of 13 gives 5.
                result |= Convert.ToUInt32(flag);
            }
        }

        return (T)Enum.ToObject(typeof(T), result);
    }
}
