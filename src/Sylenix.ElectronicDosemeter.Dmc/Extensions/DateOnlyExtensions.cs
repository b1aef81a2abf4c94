/*
 * Encodes a date as three bytes (day, month, years since 2000), rejecting years outside 2000 to
 * 2255 so that the year offset fits in one byte.
 */
using System;

namespace Sylenix.ElectronicDosemeter.Dmc.Extensions;

public static class DateOnlyExtensions
{
    public static byte[] ToDmcDateBytes(this DateOnly dateTime)
    {
        if (dateTime.Year < 2000 || dateTime.Year > 2255)
            throw new ArgumentOutOfRangeException(nameof(dateTime),
                "Year must be between 2000 and 2255 for a DMC date.");

        return
        [
            (byte)dateTime.Day,
            (byte)dateTime.Month,
            (byte)(dateTime.Year - 2000)
        ];
    }
}
