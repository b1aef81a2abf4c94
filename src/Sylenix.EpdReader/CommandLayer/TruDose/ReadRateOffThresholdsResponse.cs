using BinarySerialization;
using System.Collections.Generic;

namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    public class ReadRateOffThresholdsResponse : CommandDataResponse
    {
        /// <summary>
        /// Sizes this response as the count byte plus two bytes for each of the four measurands.
        /// </summary>
        public override int? GetMaxLength()
        {
            return 1 + 4 * 2;
        }

        [FieldOrder(2)]
        public byte NumberOfThresholds { get; set; }

        /// <summary>
        /// Entries read equals NumberOfThresholds.
        /// </summary>
        [FieldOrder(3)]
        [FieldCount(nameof(NumberOfThresholds))]
        public List<RateOffPercentage> Thresholds { get; set; }

    }

    /// <summary>
    /// Rate-off level for one measurand, as a single byte value.
    /// </summary>
    public class RateOffPercentage
    {
        [FieldOrder(1)]
        public MeasurandType Id { get; set; }

        [FieldOrder(2)]
        public byte Value { get; set; }

    }

}
