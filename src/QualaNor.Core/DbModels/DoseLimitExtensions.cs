/*
 * Works out the time window a dose limit covers for a given issue time.
 */
using System;
using QualaNor.Core.Classes;

namespace QualaNor.Core.DbModels;

public static class DoseLimitExtensions
{
    /// <summary>
    /// Annual, quarterly and monthly periods come from DateTimeOffsetRange helpers. Daily periods
    /// use the client's time zone and the limit's start time. Any other period throws
    /// NotSupportedException.
    /// </summary>
    public static DateTimeOffsetRange GetDateTimeOffsetRange(
        this DoseLimit doseLimit,
        DateTimeOffset dateIssued,
        TimeZoneInfo clientTimeZone)
    {
        switch (doseLimit.Period)
        {
            case DoseLimitPeriod.Annually:
                return DateTimeOffsetRange.GetAnnualRange(dateIssued);
            case DoseLimitPeriod.Quarterly:
                return DateTimeOffsetRange.GetQuarterlyRange(dateIssued);
            case DoseLimitPeriod.Monthly:
                return DateTimeOffsetRange.GetMonthlyRange(dateIssued);
            case DoseLimitPeriod.Daily:
                return GetDailyRange(doseLimit, dateIssued, clientTimeZone);
            default:
                throw new NotSupportedException($"A dose limit with a period '{doseLimit.Period}' is not supported.");
        }
    }

    /// <summary>
    /// Finds the one-day window, in the client's local days, that holds the issue time. Each day
    /// starts at PeriodStartTime, or at midnight when none is set.
    /// </summary>
    private static DateTimeOffsetRange GetDailyRange(DoseLimit doseLimit, DateTimeOffset dateIssued,
        TimeZoneInfo clientTimeZone)
    {
        var offsetDoseLimit = doseLimit.PeriodStartTime?.ToTimeSpan() ?? TimeSpan.Zero;
        var dateIssuedInClientTimeZone = TimeZoneInfo.ConvertTimeFromUtc(dateIssued.UtcDateTime, clientTimeZone);

        var dateIssuedInClientTimeZoneAtMidnight = dateIssuedInClientTimeZone.Date;
        var periodStartDateInClientTimeZone = dateIssuedInClientTimeZoneAtMidnight.Add(offsetDoseLimit);
        var periodStartDateOffset =
            TimeZoneInfo.ConvertTimeToUtc(periodStartDateInClientTimeZone, clientTimeZone);

        // With a 06:00 local start, an issue at 08:00 gives 06:00 that day to 06:00 the next day.
        // An issue at 05:00, or at exactly 06:00, gives the previous day's 06:00 to today's 06:00.
        if (periodStartDateInClientTimeZone < dateIssuedInClientTimeZone)
        {
            return new DateTimeOffsetRange
            {
                StartDate = periodStartDateOffset,
                EndDate = periodStartDateOffset.AddDays(1)
            };
        }

        return new DateTimeOffsetRange
        {
            StartDate = periodStartDateOffset.AddDays(-1),
            EndDate = periodStartDateOffset
        };
    }
}
