/*
 * Renders a duration as short text with a caller-supplied number format, choosing milliseconds, a
 * millisecond count with seconds added, or None.
 */
using System;
using System.Text;

namespace Sylenix.IO.Bluetooth.Extensions
{
    public static class TimeSpanExtensions
    {
        public static string ToFriendlyString(this TimeSpan timeSpan, string numberFormat)
        {
            var result = new StringBuilder();
            // Milliseconds is only the 0 to 999 component, so this branch catches spans that are
            // not whole milliseconds of a second; 1.5 s with format 0.0 gives 1500.0ms (1.5
            // seconds).
            if (timeSpan.Milliseconds > 0)
            {
                result.Append(timeSpan.TotalMilliseconds.ToString(numberFormat));
                result.Append("ms");
                if (timeSpan.TotalSeconds == 1)
                {
                    result.Append(" (1 second)");
                }
                else if (timeSpan.TotalSeconds > 1)
                {
                    result.Append(" (");
                    result.Append(timeSpan.TotalSeconds.ToString(numberFormat));
                    result.Append(" seconds)");
                }
            }
            else if (timeSpan.TotalMilliseconds > 0)
            {
                result.Append(timeSpan.TotalMilliseconds.ToString(numberFormat));
                result.Append("ms");
            }
            else if (timeSpan.TotalSeconds > 0)
            {
                result.Append(timeSpan.TotalSeconds.ToString(numberFormat));
                if (timeSpan.TotalSeconds == 1)
                {
                    result.Append(" second");
                }
                else
                {
                    result.Append(" seconds");
                }
            }
            else
            {
                result.Append("None");
            }
            return result.ToString();
        }
    }
}
