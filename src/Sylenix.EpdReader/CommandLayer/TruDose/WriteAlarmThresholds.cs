/*
 * Request that writes thresholds for one measurand, laid out like
 * ReadAlarmThresholdsByTypeResponse: measurand id, count, then id/value pairs.
 */
using BinarySerialization;
using System.Collections.Generic;

namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    public class WriteAlarmThresholds : CommandData
    {
        public WriteAlarmThresholds()
        {
        }

        /// <summary>
        /// Copies the params array; NumberOfThresholds stays 0 here and is set from the list count
        /// by the FieldCount binding when serialized. A null array throws from the List
        /// constructor.
        /// </summary>
        public WriteAlarmThresholds(MeasurandType measurandType, params ThresholdValue[] thresholdValues)
        {
            this.MeasurandId = measurandType;
            this.Thresholds = new List<ThresholdValue>(thresholdValues);
        }

        [FieldOrder(1)]
        public MeasurandType MeasurandId { get; set; }

        [FieldOrder(2)]
        public byte NumberOfThresholds { get; set; }

        [FieldOrder(3)]
        [FieldCount(nameof(NumberOfThresholds))]
        public List<ThresholdValue> Thresholds { get; set; }

    }
}
