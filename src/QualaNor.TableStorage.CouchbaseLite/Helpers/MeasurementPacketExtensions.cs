/*
 * Maps timestamps to bucket start times, steps between buckets, and groups a packet's measurements
 * by the bucket each one belongs to. Average handlers use calendar months. Other handlers use
 * BucketSize, which is shared and settable and defaults to one day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sylenix;
using QualaNor.TableStorage.Pubsub;

namespace QualaNor.TableStorage.CouchbaseLite.Helpers;

public static class MeasurementPacketExtensions
{
    /// <summary>
    /// BucketSize is static, so changing it moves the bucket boundaries of every non-average
    /// handler for all callers.
    /// </summary>
    public static TimeSpan BucketSize { get; set; } = TimeSpan.FromDays(1);

    public static IEnumerable<IGrouping<DateTime, IStorageEntity>> SplitIntoBuckets(this MeasurementPacket measurementPacket)
        => measurementPacket.Measurements.GroupBy(m => m.Timestamp.ToBucketTimestamp(measurementPacket.HandlerInfo));

    public static DateTime ToBucketTimestamp(this DateTime timestamp, HandlerInfo handlerInfo)
    {
        var utc = timestamp.ToUniversalTime();

        if (handlerInfo.IsAverageHandler())
            return utc.GetStartOfMonth();

        return utc.RoundDown(BucketSize);
    }

    public static DateTime GetNextBucketTimestamp(this DateTime timestamp, HandlerInfo handlerInfo)
    {
        var utc = timestamp.ToUniversalTime();

        // Next and previous add or subtract a step without rounding first. They only return a
        // bucket start when they are given one.
        DateTime nextTimestamp = handlerInfo.IsAverageHandler()
            ? utc.AddMonths(1)
            : utc.Add(BucketSize);

        return nextTimestamp;
    }

    public static DateTime GetPreviousBucketTimestamp(this DateTime timestamp, HandlerInfo handlerInfo)
    {
        var utc = timestamp.ToUniversalTime();

        DateTime nextTimestamp = handlerInfo.IsAverageHandler()
            ? utc.AddMonths(-1)
            : utc.Add(-BucketSize);

        return nextTimestamp;
    }
}
