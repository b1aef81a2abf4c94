/*
 * Request naming the measurands to read rate-off thresholds for: a count byte bound to the list,
 * then that many measurand ids.
 */
using BinarySerialization;
using System.Collections.Generic;

namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    public class ReadRateOffThresholdsRequest : CommandData
    {

        [FieldOrder(1)]
        public byte NumberOfThresholds { get; set; }

        [FieldOrder(2)]
        [FieldCount(nameof(NumberOfThresholds))]
        public List<MeasurandType> MeasurandIds { get; set; }
    }
}
