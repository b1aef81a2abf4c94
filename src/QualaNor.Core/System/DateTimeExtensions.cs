namespace System;

public static class DateTimeExtensions
{
    /// <summary>
    /// Rounds to the nearest multiple of the given ticks (halves round up), keeping the Kind.
    /// </summary>
    public static DateTime Round(this DateTime dateTime, long ticks)
        => new DateTime((dateTime.Ticks + ticks / 2) / ticks * ticks, dateTime.Kind);

    /// <summary>
    /// Rounds up to the next multiple of the interval (unchanged when already on one), keeping the Kind.
    /// </summary>
    public static DateTime RoundUp(this DateTime dateTime, TimeSpan interval)
        => new DateTime((dateTime.Ticks + interval.Ticks - 1) / interval.Ticks * interval.Ticks, dateTime.Kind);
}
