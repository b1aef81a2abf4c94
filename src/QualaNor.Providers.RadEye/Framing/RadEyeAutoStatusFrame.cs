/*
 * Binary layout of an auto-status frame; BinarySerialization reads and writes the fields in
 * FieldOrder sequence: a 2-byte status word, four 4-byte values, then two single bytes, 20 bytes
 * in all.
 */
using BinarySerialization;

namespace QualaNor.Providers.RadEye.Framing
{
    public class RadEyeAutoStatusFrame : RadEyeFrame
    {
        /// <summary>
        /// The raw word goes to the ushort overload of IStatusConverter.Update.
        /// </summary>
        [FieldOrder(0)]
        public ushort AutoStatus;

        [FieldOrder(1)]
        public uint FullStatus;

        [FieldOrder(2)]
        public uint DoseRate;

        [FieldOrder(3)]
        public uint Dose;

        [FieldOrder(4)]
        public uint CountRate;

        [FieldOrder(5)]
        public byte AcquisitionPercent;

        [FieldOrder(6)]
        public byte CountRateScale;
    }
}
