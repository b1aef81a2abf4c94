/*
 * Fixed payload layout of a current-data frame, read in FieldOrder sequence: eleven 4-byte floats,
 * a 4-byte unsigned elapsed time and four status bytes. That adds up to 52 bytes, the data length
 * the provider reads after the header. No field depends on another, so each frame decodes to the
 * same set of values.
 */
using BinarySerialization;

namespace QualaNor.Providers.Ams4.Internal
{
    class Ams4MeasurementData : Ams4Data
    {
        [FieldOrder(1)]
        public float SlowAlarmConcentration { get; set; }
        [FieldOrder(2)]
        public float FractionofDac { get; set; }
        [FieldOrder(3)]
        public float TotalFlowVolume { get; set; }
        [FieldOrder(4)]
        public float CurrentFlowRate { get; set; }
        [FieldOrder(5)]
        public float FastAlarmConcentration { get; set; }
        [FieldOrder(6)]
        public float NetBeta { get; set; }
        [FieldOrder(7)]
        public float MinSlowDetectableConcentration { get; set; }
        [FieldOrder(8)]
        public float MinFastDetectableConcentration { get; set; }
        [FieldOrder(9)]
        public float MinBetaDetectableCountRate { get; set; }
        [FieldOrder(10)]
        public float DacHours { get; set; }
        [FieldOrder(11)]
        public float StackReleaseRate { get; set; }
        /// <summary>
        /// Copied to the measurement unchanged, with no unit conversion.
        /// </summary>
        [FieldOrder(12)]
        public uint TotalElapsedTime { get; set; }
        /// <summary>
        /// The four status bytes are decoded bit by bit by the provider, where byte 1 is read with
        /// inverted bits.
        /// </summary>
        [FieldOrder(13)]
        public byte InstrumentStatusByte0 { get; set; }
        [FieldOrder(14)]
        public byte InstrumentStatusByte1 { get; set; }
        [FieldOrder(15)]
        public byte InstrumentStatusByte2 { get; set; }
        [FieldOrder(16)]
        public byte InstrumentStatusByte3 { get; set; }
    }
}
