/*
 * Holds one message and its trailing 16-bit checksum, with BinarySerializer computing a reflected
 * CRC-16 with polynomial 0x8005 and a zero start over the message.
 */
using BinarySerialization;
using QualaNor.Providers.Ams4.Framing;

namespace QualaNor.Providers.Ams4.Internal
{
    class Ams4Frame
    {
        [FieldOrder(0)]
        [FieldCrc16("Checksum", InitialValue = 0x0000, Polynomial = 0x8005, IsDataReflected = true, IsRemainderReflected = true)]
        public Ams4Message Message { get; set; }

        [FieldOrder(1)]
        public ushort Checksum { get; set; }
    }
}
