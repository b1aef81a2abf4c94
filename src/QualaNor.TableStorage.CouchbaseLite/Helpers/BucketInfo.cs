/*
 * Works out which storage bucket a timestamp falls into for a handler, and derives the bucket's
 * name, folder and database file from it. Average handlers get one bucket per calendar month,
 * named after an interval parsed from the handler name. Other handlers get one bucket per
 * BucketSize period, named by its start time. Equality depends only on the name, and the next and
 * previous methods step to neighbouring buckets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace QualaNor.TableStorage.CouchbaseLite.Helpers;

public class BucketInfo
{
    private readonly string _baseStoragePath;
    private readonly HandlerInfo handlerInfo;

    public string Name { get; }
    public DateTime TimestampUtc { get; }

    public BucketInfo(string baseStoragePath, DateTime timestamp, HandlerInfo handler)
    {
        _baseStoragePath = baseStoragePath;
        handlerInfo = handler;

        DateTime bucketTimestamp = timestamp.ToBucketTimestamp(handler);
        if (handler.IsAverageHandler())
        {
            // Average_[Interval in Minutes]m_[yyyy-MM] format
            var parts = handler.Name.Split('_');
            // The handler name must split on underscores into at least three parts, and the last
            // part must parse as an integer number of minutes. For example, a name ending in _15
            // gives 15.
            if (parts.Length < 3 || !int.TryParse(parts.Last(), out int valueMinutes))
                throw new FormatException($"The average handler name '{handler.Name}' is not in the expected format.");

            var averagePeriod = TimeSpan.FromMinutes(valueMinutes);
            const long oneMinuteTicks = TimeSpan.TicksPerMinute;
            if (averagePeriod.Ticks % oneMinuteTicks != 0)
                throw new ArgumentException("Interval must be a whole number of minutes for average buckets.", nameof(averagePeriod));

            // An interval of 15 gives Average_15m_ followed by the bucket's year and month.
            Name = $"Average_{averagePeriod.TotalMinutes}m_{bucketTimestamp:yyyy-MM}";
        }
        else
        {
            // [yyyy-MM-ddTHH-mm] format
            Name = $"{bucketTimestamp:yyyy-MM-ddTHH-mm}";
        }

        TimestampUtc = bucketTimestamp;
    }

    /// <summary>
    /// Only Name is compared, and for non-average handlers Name does not contain the handler.
    /// Buckets of two such handlers that start at the same time therefore compare equal.
    /// </summary>
    public override bool Equals(object? obj) => obj is BucketInfo info && this.Name == info.Name;
    public override int GetHashCode()
    {
        return 539060726 + EqualityComparer<string>.Default.GetHashCode(Name);
    }

    /// <summary>
    /// Couchbase Lite keeps a database as a .cblite2 folder inside the bucket directory.
    /// </summary>
    public string GetDatabaseFilePath() => Path.Combine(GetBucketDirectory(), $"{Name}.cblite2");

    public string GetBucketDirectory()
    {
        DateTime dt = this.TimestampUtc;
        const string yearFormat = "0000";
        const string monthFormat = "00";
        string yearPart = dt.Year.ToString(yearFormat);
        string monthPart = dt.Month.ToString(monthFormat);

        // The layout is base/handler/year/month. A day folder is added below that for non-average
        // handlers, because their buckets are shorter than a month.
        string storagePath = Path.Combine(_baseStoragePath, handlerInfo.Name, yearPart, monthPart);
        if (!handlerInfo.IsAverageHandler())
        {
            string dayPart = dt.Day.ToString("00");
            storagePath = Path.Combine(storagePath, dayPart);
        }

        return storagePath;
    }

    public DateTime GetNextBucketTimestamp() => TimestampUtc.GetNextBucketTimestamp(handlerInfo);

    public DateTime GetPreviousBucketTimestamp() => TimestampUtc.GetPreviousBucketTimestamp(handlerInfo);
}
