/*
 * Describes the binary layout of a RadFlash announce payload so BinarySerializer can read it in
 * FieldOrder sequence. The header holds signal strength, a six-byte address, a CRC byte, a device
 * id and a frame type. A frame follows, and the frame type chooses its class.
 */
using BinarySerialization;
using Sylenix.ElectronicDosemeter.RadFlash.Interfaces;

namespace QualaNor.Providers.RadFlash
{
    /// <summary>
    /// Only value 0 is declared, and the Subtype rule on Frame maps it to the measurement frame.
    /// </summary>
    public enum FrameType : byte
    {
        MeasurementData,
    }

    /// <summary>
    /// Each alarm is a single bit of one byte, so several can be set at once and are tested with
    /// HasFlag.
    /// </summary>
    public enum RadFlashAlarms : byte
    {
        Hp10DoseThresholdAlarm1             = 0x01,
        Hp10DoseThresholdAlarm2             = 0x02,
        Hp10DoseRateThresholdAlarm1         = 0x04,
        Hp10DoseRateThresholdAlarm2         = 0x08,
        DoseRateOverloadAlarm               = 0x10,
        DoseOverloadAlarm                   = 0x20,
        GmCounterFaultyAlarm                = 0x40,
        LowBatteryAlarmAlarm                = 0x80,
    }
}

namespace QualaNor.Providers.RadFlash.Internal
{
    internal class RadFlashAnnounceMessage
    {
        [FieldOrder(0)]
        public byte Rssi { get; set; }

        [FieldOrder(1), FieldCount(6)]
        public byte[] BluetoothAddress { get; set; }

        [FieldOrder(2)]
        public byte Crc { get; set; }

        [FieldOrder(3)]
        public byte DeviceId { get; set; }

        [FieldOrder(4)]
        public FrameType DataType { get; set; }

        /// <summary>
        /// BinarySerializer reads DataType first and uses its value to choose the concrete frame
        /// class it deserializes here.
        /// </summary>
        [FieldOrder(5)]
        [Subtype("DataType", FrameType.MeasurementData, typeof(RadFlashMeasurementFrame))]
        public IRadFlashFrame Frame { get; set; }
    }

    /// <summary>
    /// In FieldOrder order this frame occupies 23 bytes: 1 alarm byte, three 4-byte values, two
    /// single bytes, two ushorts and a 4-byte serial number.
    /// </summary>
    internal class RadFlashMeasurementFrame : IRadFlashFrame
    {
        [FieldOrder(1)]
        public RadFlashAlarms Alarms { get; set; }

        [FieldOrder(2)]
        public float Hp10DoseSv { get; set; }

        [FieldOrder(3)]
        public uint DoseTimeSeconds { get; set; }

        [FieldOrder(4)]
        public float Hp10DoseRateSvh { get; set; }

        [FieldOrder(5)]
        public byte Hp10DoseRateStatisticsPercent { get; set; }

        [FieldOrder(6)]
        public byte BatteryPercent { get; set; }

        [FieldOrder(7)]
        public ushort Unknown { get; set; }

        [FieldOrder(8)]
        public ushort DeviceType { get; set; }

        [FieldOrder(9)]
        public uint SerialNumber { get; set; }
    }
}
