/*
 * Binary layout of one PackEye frame for the BinarySerialization library: a payload made of an
 * address, a length byte and a measurement record, followed by a one-byte XOR checksum. FieldOrder
 * fixes each property's position on the wire, and FieldLength ties the record's size to the length
 * byte read before it. The provider reads 176 bytes after each preamble and deserializes them into
 * PackEyeFrame, so the sizes here and the provider's buffer constants must stay in step.
 */
using BinarySerialization;

namespace QualaNor.Providers.PackEye.Internal
{
    internal class PackEyeFrame
    {
        /// <summary>
        /// Binds Checksum to an XOR over the serialized bytes of Payload.
        /// </summary>
        [FieldOrder(0)]
        [FieldChecksum("Checksum", Mode = ChecksumMode.Xor)]
        public PackEyePayload Payload { get; set; }

        [FieldOrder(1)]
        public byte Checksum { get; set; }
    }

    internal class PackEyePayload
    {
        /// <summary>
        /// Address (2 bytes) and Length (1 byte) make up the 3 bytes the provider counts as
        /// HEADER_LENGTH.
        /// </summary>
        [FieldOrder(0)]
        public ushort Address { get; set; }

        [FieldOrder(1)]
        public byte Length { get; set; }

        /// <summary>
        /// Data is bounded to Length bytes; the provider maps only frames whose Length is 172.
        /// </summary>
        [FieldOrder(2)]
        [FieldLength("Length")]
        public PackEyeMeasurementData Data { get; set; }
    }

    /// <summary>
    /// Read in FieldOrder sequence with no endianness set, so multi-byte values use the
    /// serializer's default byte order; widths mix byte, ushort and uint, so changing one type
    /// shifts every later field. The fields declared here add up to 136 bytes.
    /// </summary>
    internal class PackEyeMeasurementData
    {
        [FieldOrder(0)]
        public byte BoardType { get; set; }

        [FieldOrder(1)]
        public ushort SerialNo { get; set; }

        [FieldOrder(2)]
        public byte CountSetNo { get; set; }

        /// <summary>
        /// Signed, so readings below zero are possible (-128 to 127); the provider copies it
        /// unscaled.
        /// </summary>
        [FieldOrder(3)]
        public sbyte Temperature { get; set; }

        [FieldOrder(4)]
        public ushort DeviceStatus1 { get; set; }

        [FieldOrder(5)]
        public PackEyeDeviceStatus2 DeviceStatus2 { get; set; }

        /// <summary>
        /// Raw value the provider divides by 1000, so 2500 becomes 2.5.
        /// </summary>
        [FieldOrder(6)]
        public uint GammaDoseRate { get; set; }

        [FieldOrder(7)]
        public uint GammaCountRate { get; set; }

        [FieldOrder(8)]
        public uint NeutronCountRate { get; set; }

        [FieldOrder(9)]
        public uint RawPulseRateC1 { get; set; }

        [FieldOrder(10)]
        public uint NBRCs { get; set; }

        [FieldOrder(11)]
        public uint NBRCo { get; set; }

        [FieldOrder(12)]
        public uint BackGammaCountRate { get; set; }

        [FieldOrder(13)]
        public uint BackNeutronCountRate { get; set; }

        [FieldOrder(14)]
        public uint BackNBRCs { get; set; }

        [FieldOrder(15)]
        public uint BackNBRCo { get; set; }

        [FieldOrder(16)]
        public uint AlarmGammaDoseRate { get; set; }

        [FieldOrder(17)]
        public uint AlarmGammaCountRate { get; set; }

        [FieldOrder(18)]
        public uint AlarmNeutronCountRate { get; set; }

        [FieldOrder(19)]
        public ushort AlarmNBRCs { get; set; }

        [FieldOrder(20)]
        public ushort AlarmNBRCo { get; set; }

        [FieldOrder(21)]
        public byte AlarmStatus { get; set; }

        [FieldOrder(22)]
        public uint RawPulseRateN1 { get; set; }

        [FieldOrder(23)]
        public uint RawPulseRateN2 { get; set; }

        [FieldOrder(24)]
        public uint NBR200keV { get; set; }

        [FieldOrder(25)]
        public uint NBR400keV { get; set; }

        [FieldOrder(26)]
        public uint BackNBR200keV { get; set; }

        [FieldOrder(27)]
        public uint BackNBR400keV { get; set; }

        [FieldOrder(28)]
        public ushort AlarmNBR200keV { get; set; }

        [FieldOrder(29)]
        public ushort AlarmNBR400keV { get; set; }

        [FieldOrder(30)]
        public uint NBR200keVCountRate { get; set; }

        [FieldOrder(31)]
        public uint BackNBR200keVCountRate { get; set; }

        [FieldOrder(32)]
        public uint AlarmNBR200keVCountRate { get; set; }

        [FieldOrder(33)]
        public uint NBR400keVCountRate { get; set; }

        [FieldOrder(34)]
        public uint BackNBR400keVCountRate { get; set; }

        [FieldOrder(35)]
        public uint AlarmNBR400keVCountRate { get; set; }

        [FieldOrder(36)]
        public PackEyeDeviceStatus4 DeviceStatus4 { get; set; }

        [FieldOrder(37)]
        public uint RawPulseRateC2 { get; set; }

        [FieldOrder(38)]
        public uint RawPulseRateC3 { get; set; }

        [FieldOrder(39)]
        public uint RawPulseRateC5 { get; set; }

        [FieldOrder(40)]
        public uint RawPulseRateC6 { get; set; }
    }
}
