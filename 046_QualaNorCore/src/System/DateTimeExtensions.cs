namespace System;

public static class DateTimeExtensions
{
    /// <summary>
    /// Rounds to the nearest multiple of the given ticks (halves round up), keeping the Kind.
    /// </summary>
    public static DateTime Round(this DateTime dateTime, long ticks)
        => new DateTime((dateTime.Ticks + ticks / 2) / ticks * ticks, dateTime.Kind);
}
