/*
 * Holds two measurement blocks, each a two-byte status word followed by dose and rate floats, so
 * the payload is 20 bytes; FieldOrder fixes the read and write order.
 */
using BinarySerialization;
using QualaNor.Providers.TruDose.Flags;

namespace QualaNor.Providers.TruDose.Framing
{
    public class TruDoseMeasurements1 : TruDoseFrame
    {
        [FieldOrder(0)]
        public MeasurandStatusFlags MeasurandStatus1;

        [FieldOrder(1)]
        public float DoseValue1;

        [FieldOrder(2)]
        public float RateValue1;

        [FieldOrder(3)]
        public MeasurandStatusFlags MeasurandStatus2;

        [FieldOrder(4)]
        public float DoseValue2;

        [FieldOrder(5)]
        public float RateValue2;
    }
}
