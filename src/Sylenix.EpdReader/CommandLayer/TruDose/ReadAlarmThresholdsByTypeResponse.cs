/*
 * Response for the thresholds of one measurand: the measurand id, a count, then that many id/value
 * pairs with 32-bit float values. GetMaxLength caps the response at 22 bytes.
 */
using BinarySerialization;
using System.Collections.Generic;

namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    public class ReadAlarmThresholdsByTypeResponse : CommandDataResponse
    {
        public override int? GetMaxLength() => 22;

        [FieldOrder(1)] 
        public MeasurandType MeasurandId { get; set; }
        
        [FieldOrder(2)] 
        public byte NumberOfThresholds { get; set; }
        
        [FieldOrder(3)] 
        [FieldCount(nameof(NumberOfThresholds))]
        public List<ThresholdValue> Thresholds { get; set; }
    }

    public class ThresholdValue
    {
        [FieldOrder(1)]
        public ThresholdType Id { get; set; }

        [FieldOrder(2)]
        public float Value { get; set; }
    }
}
