using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using System;

namespace QualaNor.Core.Classes.Extensions
{
    /// <summary>
    /// Extension methods to easily work with date times. Internally an UTC representation of a date time is assumed.
    /// </summary>
    public static class LocalDateTimeExtensions
    {
#nullable disable
        /// <summary>
        /// Fetched again on every access rather than cached.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger(typeof(LocalDateTimeExtensions));
#nullable enable

        /// <summary>
        /// An unknown ID falls back to UTC with a warning instead of throwing, so a bad setting
        /// shows up as times shifted to UTC. A null ID is not caught here.
        /// </summary>
        public static TimeZoneInfo GetTimeZoneInfoOrDefault(this string timeZoneId)
        {
            TimeZoneInfo? timeZoneInfo = null;
            try
            {
                timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
            }
            catch (TimeZoneNotFoundException)
            {
                log.Warn(m => m("A time zone with ID '{0}' was not found. Defaulting to use the UTC time zone.", timeZoneId));
            }

            var value = timeZoneInfo ?? TimeZoneInfo.Utc;
            return value;
        }

        /// <summary>
        /// Converts to a local date time in the specified time zone. Only day light saving is taken into account if specified in the time zone for the given date time.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="timeZoneId"></param>
        /// <returns>The converted date time.</returns>
        /// <exception cref="InvalidTimeZoneException"></exception>
        public static DateTime ToTimeZone(this DateTime dateTime, string timeZoneId)
        {
            var timeZone = GetTimeZoneInfoOrDefault(timeZoneId);
            var value = dateTime.ToTimeZone(timeZone);
            return value;
        }

        /// <summary>
        /// Converts to a local date time in the specified time zone. Only day light saving is taken into account if specified in the time zone for the given date time.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="timeZone"></param>
        /// <returns>The converted date time.</returns>
        /// <exception cref="InvalidTimeZoneException"></exception>
        public static DateTime ToTimeZone(this DateTime dateTime, TimeZoneInfo timeZone)
        {
            // Unspecified values are taken to be UTC, as the class summary states. They are not
            // treated as local server time.
            if (dateTime.Kind == DateTimeKind.Unspecified)
            {
                dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
            }
            // Converts Local values to UTC first. ConvertTimeFromUtc rejects a Local kind.
            var utcDateTime = dateTime.ToUniversalTime();
            var localDateTime = TimeZoneInfo.ConvertTimeFromUtc(utcDateTime, timeZone);
            return localDateTime;
        }
    }
}
