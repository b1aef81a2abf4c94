/*
 * Encodes a timestamp as six bytes: day, month, years since 2000, hour, minute and second.
 */
using System;

namespace Sylenix.ElectronicDosemeter.Dmc.Extensions;

public static class DateTimeOffsetExtensions
{
    public static byte[] ToDmcDateTimeBytes(this DateTimeOffset dateTime)
    {
        if (dateTime.Year < 2000 || dateTime.Year > 2255)
            throw new ArgumentOutOfRangeException(nameof(dateTime),
                "Year must be between 2000 and 2255 for a DMC date time.");

        // Every field comes from the UTC value, so 10:00 at +02:00 is encoded as hour 8.
        var utcValue = dateTime.ToUniversalTime();

        return
        [
            (byte)utcValue.Day,
            (byte)utcValue.Month,
            (byte)(utcValue.Year - 2000),
            (byte)utcValue.Hour,
            (byte)utcValue.Minute,
            (byte)utcValue.Second
        ];
    }
}
