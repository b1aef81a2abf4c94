/*
 * Maps each averaging period value to the fixed time span it covers: five minutes, one hour or one
 * day.
 */
using System;

namespace QualaNor.Core.Handlers.Averaging;

public static class AveragePeriodExtensions
{
    public static TimeSpan ToTimeSpan(this AveragePeriod period)
    {
        return period switch
        {
            AveragePeriod.Average5m => TimeSpan.FromMinutes(5),
            AveragePeriod.Average1h => TimeSpan.FromHours(1),
            AveragePeriod.Average1d => TimeSpan.FromDays(1),
            _ => throw new ArgumentOutOfRangeException(nameof(period), period, null)
        };
    }
}
