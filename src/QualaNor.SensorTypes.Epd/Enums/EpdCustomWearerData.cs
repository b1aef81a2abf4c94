using BinarySerialization;
using QualaNor.Providers.TruDose;

namespace QualaNor.SensorTypes.Epd.Enums
{
    /// <summary>
    /// The dose rate display and threshold data written into a TruDose's wearer identifier on issue:
    /// 14 bytes (2 + 8 + 4), followed on the device by their CRC-16/X-25.
    /// </summary>
    public class EpdCustomWearerData
    {
        [FieldOrder(0)]
        public EpdDoseRateUnit DoseRateDisplayUnit { get; set; }

        [FieldOrder(1)]
        public byte DoseRateDisplayPrecision { get; set; }

        [FieldOrder(2)]
        public float Hp10DoseRateWarningThreshold { get; set; }

        [FieldOrder(3)]
        public float Hp10DoseRateAlarmThreshold { get; set; }

        /// <summary>
        /// Unused; keeps the block at the 14 bytes the checksum covers.
        /// </summary>
        [FieldOrder(4)]
        public uint Reserved { get; set; }
    }
}
