/*
 * Decides size-based purging: the size limit is resolved against disk capacity, scaled by the high
 * watermark fraction, and usage above the result triggers a purge.
 */
using System;

namespace QualaNor.TableStorage.Retention
{
    public sealed class RetentionPolicy
    {
        public SizeLimit SizeLimit { get; }

        public double HighWatermark { get; }

        public RetentionPolicy(RetentionOptions retentionOptions)
        {
            SizeLimit = SizeLimit.Parse(retentionOptions.SizeLimit);
            HighWatermark = retentionOptions.HighWatermark;
        }

        public long ResolveByteLimit(long totalDiskCapacityBytes)
        {
            return SizeLimit.ResolveBytes(totalDiskCapacityBytes);
        }

        public long ComputeHighWatermarkBytes(long resolvedByteLimit)
        {
            // Floors the product; a 1,000-byte limit at 0.95 gives 950.
            return (long)Math.Floor(resolvedByteLimit * HighWatermark);
        }

        public bool ShouldPurgeForSize(long currentUsageBytes, long totalDiskCapacityBytes)
        {
            var limitBytes = ResolveByteLimit(totalDiskCapacityBytes);
            var highWatermarkBytes = ComputeHighWatermarkBytes(limitBytes);
            // The comparison is strict, so usage exactly equal to the watermark does not purge.
            return currentUsageBytes > highWatermarkBytes;
        }

        public override string ToString()
        {
            return $"SizeLimit={SizeLimit}, HighWatermark={HighWatermark:0.##}";
        }
    }
}
