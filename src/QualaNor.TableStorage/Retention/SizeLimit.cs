using System;
using System.Globalization;

namespace QualaNor.TableStorage.Retention
{
    /// <summary>
    /// A storage size limit, given either as an amount ("500Mb", "10Gb", "1024") or as a percentage
    /// of the disk capacity ("80%"). An empty value sets no limit.
    /// </summary>
    public sealed class SizeLimit
    {
        private readonly string text;
        private readonly long? bytes;
        private readonly double? percent;

        private SizeLimit(string text, long? bytes, double? percent)
        {
            this.text = text;
            this.bytes = bytes;
            this.percent = percent;
        }

        public static SizeLimit Parse(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return new SizeLimit(value, null, null);
            }

            var text = value.Trim();
            if (text.EndsWith("%"))
            {
                return new SizeLimit(value, null, double.Parse(text.TrimEnd('%'), NumberStyles.Float, CultureInfo.InvariantCulture));
            }

            // Units are binary multiples and case-insensitive: B, Kb, Mb, Gb, Tb.
            string[] units = { "TB", "GB", "MB", "KB", "B" };
            var upper = text.ToUpperInvariant();
            long multiplier = 1;
            for (int i = 0; i < units.Length; i++)
            {
                if (upper.EndsWith(units[i]))
                {
                    multiplier = 1L << (10 * (units.Length - 1 - i));
                    text = text.Substring(0, text.Length - units[i].Length);
                    break;
                }
            }

            var amount = double.Parse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
            return new SizeLimit(value, (long)(amount * multiplier), null);
        }

        /// <summary>
        /// Resolves the limit in bytes; no limit resolves to <see cref="long.MaxValue"/>.
        /// </summary>
        public long ResolveBytes(long totalDiskCapacityBytes)
        {
            if (percent.HasValue)
            {
                return (long)(totalDiskCapacityBytes * percent.Value / 100);
            }

            return bytes ?? long.MaxValue;
        }

        public override string ToString() => text;
    }
}
