/*
 * Wearer identity frame: a four-byte device id followed by exactly 16 raw identifier bytes, 20
 * bytes in total.
 */
using BinarySerialization;

namespace QualaNor.Providers.TruDose.Framing
{
    public class TruDoseWearerIdentity : TruDoseFrame, IEpdIdFrame
    {
        [FieldOrder(0)]
        public uint EpdId { get; set; }

        [FieldOrder(1)]
        [FieldCount(16u)]
        public byte[] WearerIdentifier { get; set; }
    }
}
