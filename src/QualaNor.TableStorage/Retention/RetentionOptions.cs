/*
 * HighWatermark is the fraction of the resolved size limit above which RetentionPolicy reports a
 * size purge.
 */
using System;

namespace QualaNor.TableStorage.Retention
{
    public class RetentionOptions
    {
        public static readonly TimeSpan DEFAULT_PURGE_INTERVAL = TimeSpan.FromDays(1);

        public string SizeLimit { get; set; }

        public int? DaysLimit { get; set; }

        public double HighWatermark { get; set; } = 0.95;

        public TimeSpan PurgeInterval { get; set; } = DEFAULT_PURGE_INTERVAL;
    }
}
