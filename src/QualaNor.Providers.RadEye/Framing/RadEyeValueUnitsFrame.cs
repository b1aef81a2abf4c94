/*
 * Frame of four one-byte unit codes, then three 32-bit values and a 32-bit combined status word,
 * serialized in FieldOrder sequence.
 */
using BinarySerialization;

namespace QualaNor.Providers.RadEye.Framing
{
    public class RadEyeValueUnitsFrame : RadEyeFrame
    {
        [FieldOrder(0)]
        public byte Value1Unit;

        [FieldOrder(1)]
        public byte Value2Unit;

        [FieldOrder(2)]
        public byte Value3Unit;

        [FieldOrder(3)]
        public byte Value4Unit;

        /// <summary>
        /// The values come after all four unit bytes, so ValueN pairs with ValueNUnit only by
        /// index.
        /// </summary>
        [FieldOrder(4)]
        public uint Value1;

        [FieldOrder(5)]
        public uint Value2;

        [FieldOrder(6)]
        public uint Value3;

        [FieldOrder(7)]
        public uint CombinedStatus;
    }
}
