/*
 * Frame carrying an 8-byte type string, followed by a signed 16-bit temperature and an unsigned
 * 16-bit voltage.
 */
using BinarySerialization;

namespace QualaNor.Providers.RadEye.Framing
{
    public class RadEyeTypeFrame : RadEyeFrame
    {
        [FieldOrder(1)]
        [FieldLength(8)]
        public string Type;

        [FieldOrder(2)]
        public short Temperature;

        [FieldOrder(3)]
        public ushort Voltage;
    }
}
