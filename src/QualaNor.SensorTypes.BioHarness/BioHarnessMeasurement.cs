/*
 * Declares one BioHarness reading as a flat set of settable properties. Each property is tagged
 * with a display key, and most numeric ones also carry a unit. General vital-sign keys name the
 * shared LocalizedText resource type, while device-specific labels name the BioHarness
 * LocalizedText. The class holds no logic; BioHarnessSensorType names it as the measurement type
 * of its single sensor entry.
 */
using System;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Units;
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Resources;

namespace QualaNor.SensorTypes.BioHarness
{
    /// <summary>
    /// Derives from the providers' Measurement, so an instance can be passed wherever that base
    /// type is expected.
    /// </summary>
    public class BioHarnessMeasurement : QualaNor.Providers.Measurement
    {
        /// <summary>
        /// Precision is given as 0 for heart rate and respiration rate and as 1 for speed; the
        /// other Units attributes here leave it unset.
        /// </summary>
        [Display("HeartRate", typeof(QualaNor.SensorTypes.Resources.LocalizedText)), Units("Unit_HeartRate", typeof(QualaNor.SensorTypes.Resources.LocalizedText), Precision = 0)]
        public double HeartRate { get; set; }
        [Display("RespirationRate", typeof(QualaNor.SensorTypes.Resources.LocalizedText)), Units("Unit_RespirationRate", typeof(QualaNor.SensorTypes.Resources.LocalizedText), Precision = 0)]
        public double RespirationRate { get; set; }
        [Display("Speed", typeof(QualaNor.SensorTypes.Resources.LocalizedText)), Units("Unit_Speed", typeof(QualaNor.SensorTypes.Resources.LocalizedText), Precision = 1)]
        public double Speed { get; set; }
        /// <summary>
        /// AlarmStatus, LedStatus, SpO2 and SystemChannel carry a Display attribute but no Units,
        /// unlike most doubles in this class.
        /// </summary>
        [Display("AlarmStatus", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
        public double AlarmStatus { get; set; }
        /// <summary>
        /// Every Units key that names a resource type names the shared one, even where the display
        /// key comes from the BioHarness resources, as for the volt-valued wave and noise
        /// properties below.
        /// </summary>
        [Display("BatteryVoltage", typeof(QualaNor.SensorTypes.Resources.LocalizedText)), Units("Unit_Volts", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
        public double BatteryVoltage { get; set; }
        [Display("BloodPressure", typeof(QualaNor.SensorTypes.Resources.LocalizedText)), Units("Unit_BloodPressure", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
        public double BloodPressure { get; set; }
        /// <summary>
        /// From here to the end of the class, display keys name the BioHarness resource type rather
        /// than the shared one.
        /// </summary>
        [Display("BreathingWaveAmplitude", typeof(QualaNor.SensorTypes.BioHarness.Resources.LocalizedText)), Units("Unit_Volts", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
        public double BreathingWaveAmplitude { get; set; }
        [Display("ECGNoise", typeof(QualaNor.SensorTypes.BioHarness.Resources.LocalizedText)), Units("Unit_Volts", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
        public double ECGNoise { get; set; }
        [Display("ECGWaveAmplitude", typeof(QualaNor.SensorTypes.BioHarness.Resources.LocalizedText)), Units("Unit_Volts", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
        public double ECGWaveAmplitude { get; set; }
        [Display("GSR", typeof(QualaNor.SensorTypes.BioHarness.Resources.LocalizedText)), Units("Unit_Siemens", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
        public double GSR { get; set; }
        /// <summary>
        /// nameof(LedStatus) yields the same string as a literal key and stays in step if the
        /// property is renamed.
        /// </summary>
        [Display(nameof(LedStatus), typeof(QualaNor.SensorTypes.BioHarness.Resources.LocalizedText))]
        public double LedStatus { get; set; }
        [Display("PeakAcceleration", typeof(QualaNor.SensorTypes.BioHarness.Resources.LocalizedText)), Units("Unit_Acceleration", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
        public double PeakAcceleration { get; set; }
        /// <summary>
        /// Posture passes the degree sign as a literal unit with no resource type, unlike the
        /// resource-keyed units elsewhere.
        /// </summary>
        [Display("Posture", typeof(QualaNor.SensorTypes.BioHarness.Resources.LocalizedText)), Units("°")]
        public double Posture { get; set; }

        /// <summary>
        /// Sequence is the only int property and SerialNumber the only string; neither carries a
        /// unit.
        /// </summary>
        [Display("Sequence", typeof(QualaNor.SensorTypes.BioHarness.Resources.LocalizedText))]
        public int Sequence { get; set; }
        [Display("SerialNumber", typeof(QualaNor.SensorTypes.BioHarness.Resources.LocalizedText))]
        public string SerialNumber { get; set; }
        /// <summary>
        /// The only property to use UnitType with the Temperature type instead of a fixed unit key.
        /// </summary>
        [Display("SkinTemperature", typeof(QualaNor.SensorTypes.BioHarness.Resources.LocalizedText)), UnitType(typeof(Temperature))]
        public double SkinTemperature { get; set; }
        [Display("SpO2", typeof(QualaNor.SensorTypes.BioHarness.Resources.LocalizedText))]
        public double SpO2 { get; set; }
        [Display("SystemChannel", typeof(QualaNor.SensorTypes.BioHarness.Resources.LocalizedText))]
        public double SystemChannel { get; set; }
        /// <summary>
        /// VMU and the six per-axis minimum and peak accelerations share the Unit_Acceleration key
        /// with PeakAcceleration.
        /// </summary>
        [Display("VMU", typeof(QualaNor.SensorTypes.BioHarness.Resources.LocalizedText)), Units("Unit_Acceleration", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
        public double VMU { get; set; }
        [Display("XAxisMinimumAcceleration", typeof(QualaNor.SensorTypes.BioHarness.Resources.LocalizedText)), Units("Unit_Acceleration", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
        public double XAxisMinimumAcceleration { get; set; }
        [Display("XAxisPeakAcceleration", typeof(QualaNor.SensorTypes.BioHarness.Resources.LocalizedText)), Units("Unit_Acceleration", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
        public double XAxisPeakAcceleration { get; set; }
        [Display("YAxisMinimumAcceleration", typeof(QualaNor.SensorTypes.BioHarness.Resources.LocalizedText)), Units("Unit_Acceleration", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
        public double YAxisMinimumAcceleration { get; set; }
        [Display("YAxisPeakAcceleration", typeof(QualaNor.SensorTypes.BioHarness.Resources.LocalizedText)), Units("Unit_Acceleration", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
        public double YAxisPeakAcceleration { get; set; }
        [Display("ZAxisMinimumAcceleration", typeof(QualaNor.SensorTypes.BioHarness.Resources.LocalizedText)), Units("Unit_Acceleration", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
        public double ZAxisMinimumAcceleration { get; set; }
        [Display("ZAxisPeakAcceleration", typeof(QualaNor.SensorTypes.BioHarness.Resources.LocalizedText)), Units("Unit_Acceleration", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
        public double ZAxisPeakAcceleration { get; set; }
        /// <summary>
        /// A DateTime with no unit, kept separately from anything the Measurement base may hold.
        /// </summary>
        [Display("ZephyrTimestamp", typeof(QualaNor.SensorTypes.BioHarness.Resources.LocalizedText))]
        public DateTime ZephyrTimestamp { get; set; }
    }
}
