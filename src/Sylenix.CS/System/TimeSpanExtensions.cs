namespace System
{
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// The span in its largest whole unit, the number written with <paramref name="numberFormat"/>,
        /// e.g. "250ms", "1.5 seconds", "2 minutes".
        /// </summary>
        public static string ToFriendlyString(this TimeSpan timeSpan, string numberFormat = "0.##")
        {
            var duration = timeSpan.Duration();
            if (duration.TotalSeconds < 1)
                return timeSpan.TotalMilliseconds.ToString(numberFormat) + "ms";
            if (duration.TotalMinutes < 1)
                return timeSpan.TotalSeconds.ToString(numberFormat) + " seconds";
            if (duration.TotalHours < 1)
                return timeSpan.TotalMinutes.ToString(numberFormat) + " minutes";
            if (duration.TotalDays < 1)
                return timeSpan.TotalHours.ToString(numberFormat) + " hours";
            return timeSpan.TotalDays.ToString(numberFormat) + " days";
        }
    }
}
