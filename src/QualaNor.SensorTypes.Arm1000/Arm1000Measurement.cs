/*
 * Holds one ARM-1000 reading: dose and count rates for an internal and an external detector,
 * temperature, alive time, battery voltage and two raw status words. Each reading property carries
 * attributes that pair it with a unit type or unit label and a localized display name. Assigning
 * DetectorStatus or UnitStatus stores the raw word and at once recomputes a set of boolean alarm
 * properties from its bits. Those flags have private setters and are written only by the two
 * decoding methods, so they always match the last word assigned. Each flag also carries an alarm
 * classification of None, Warning, Alert or Error.
 */
using Sylenix.CS;
using Sylenix.CS.Attributes;
using QualaNor.Providers;
using QualaNor.SensorTypes.Arm1000.Resources;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Units;

namespace QualaNor.SensorTypes.Arm1000
{
    public class Arm1000Measurement : Measurement
    {
        [Display("Type", typeof (LocalizedText))]
        public Arm1000DeviceType Type { get; set; }

        [UnitType(typeof (DoseRate))]
        [Display("InternalDoseRate", typeof (global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public double InternalDoseRate { get; set; }

        [UnitType(typeof (CountRate))]
        [Display("InternalCountRate", typeof (global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public double InternalCountRate { get; set; }

        [UnitType(typeof (DoseRate))]
        [Display("ExternalDoseRate", typeof (global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public double ExternalDoseRate { get; set; }

        [UnitType(typeof (CountRate))]
        [Display("ExternalCountRate", typeof (global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public double ExternalCountRate { get; set; }

        [UnitType(typeof (Temperature))]
        [Display("Temperature", typeof (global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public double Temperature { get; set; }

        /// <summary>
        /// Unlike the other readings, AliveTime has no unit attribute and takes its description
        /// from this assembly's resources rather than the shared SensorTypes ones.
        /// </summary>
        [Display("AliveTime", typeof (global::QualaNor.SensorTypes.Resources.LocalizedText))]
        [Description("AliveTime_Description", typeof (LocalizedText))]
        public uint AliveTime { get; set; }

        /// <summary>
        /// The unit is given as a localized label rather than a UnitType class.
        /// </summary>
        [Units("Unit_Volts", typeof (global::QualaNor.SensorTypes.Resources.LocalizedText))]
        [Display("BatteryVoltage", typeof (global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public double BatteryVoltage { get; set; }

        /// <summary>
        /// The setter routes through OnDetectorStatusChanged, so all ten detector flags are
        /// recomputed on every assignment, even when the value is unchanged.
        /// </summary>
        [Display("DetectorStatus", typeof(global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public uint DetectorStatus
        {
            get { return detector; }
            set
            {
                detector = value;
                OnDetectorStatusChanged();
            }
        }

        /// <summary>
        /// Every assignment recomputes the seven unit flags via OnUnitStatusChanged; the detector
        /// flags are not touched, because the two words decode independently.
        /// </summary>
        [Display("UnitStatus", typeof(global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public uint UnitStatus
        {
            get { return unitStatus; }
            set
            {
                unitStatus = value;
                OnUnitStatusChanged();
            }
        }

        /// <summary>
        /// Until a status word is first assigned, these flags keep their default of false, which
        /// matches what a zero word would decode to.
        /// </summary>
        [AlarmClassification(AlarmClassification.Alert)]
        [Display("IntDoseRateAlarm1", typeof(global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public bool IntDoseRateAlarm1 { get; private set; }
        [AlarmClassification(AlarmClassification.Warning)]
        [Display("IntDoseRateAlarm2", typeof(global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public bool IntDoseRateAlarm2 { get; private set; }
        [AlarmClassification(AlarmClassification.None)]
        [Display("IntSimulatedDataAlarm", typeof(global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public bool IntSimulatedDataAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.Warning)]
        [Display("IntOverRangeAlarm", typeof(global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public bool IntOverRangeAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.Error)]
        [Display("IntDetectorErrorAlarm", typeof(global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public bool IntDetectorErrorAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.Alert)]
        [Display("ExtDoseRateAlarm1", typeof(global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public bool ExtDoseRateAlarm1 { get; private set; }
        [AlarmClassification(AlarmClassification.Warning)]
        [Display("ExtDoseRateAlarm2", typeof(global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public bool ExtDoseRateAlarm2 { get; private set; }
        [AlarmClassification(AlarmClassification.None)]
        [Display("ExtSimulatedDataAlarm", typeof(global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public bool ExtSimulatedDataAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.Warning)]
        [Display("ExtOverRangeAlarm", typeof(global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public bool ExtOverRangeAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.Error)]
        [Display("ExtDetectorErrorAlarm", typeof(global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public bool ExtDetectorErrorAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.Alert)]
        [Display("LowBatteryAlarm", typeof(global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public bool LowBatteryAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.Alert)]
        [Display("UnitPoweringOffAlarm", typeof(global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public bool UnitPoweringOffAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.Error)]
        [Display("EepromErrorAlarm", typeof(global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public bool EepromErrorAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.None)]
        [Display("ChargingAlarm", typeof(global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public bool ChargingAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.None)]
        [Display("HpChargerConnectedAlarm", typeof(global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public bool HpChargerConnectedAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.None)]
        [Display("GpsLockedAlarm", typeof(global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public bool GpsLockedAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.Alert)]
        [Display("OutOfCalAlarm", typeof(global::QualaNor.SensorTypes.Resources.LocalizedText))]
        public bool OutOfCalAlarm { get; private set; }

        /// <summary>
        /// Bits 1 to 5 (0x2 to 0x20) hold the internal detector flags and bits 17 to 21 (0x20000 to
        /// 0x200000) hold the external ones in the same order, so each external mask is the
        /// internal mask shifted left by 16. Bits 0 and 16, and all other bits, are ignored.
        /// Example: 0x00040022 sets IntDoseRateAlarm1 (0x2), IntDetectorErrorAlarm (0x20) and
        /// ExtDoseRateAlarm2 (0x40000) and clears the other seven.
        /// </summary>
        private void OnDetectorStatusChanged()
        {
            // Each flag masks one bit and compares the result with the mask, so it is true exactly
            // when that bit is set, whatever the other bits are.
            IntDoseRateAlarm1 = (DetectorStatus & 0x2) == 0x2;
            IntDoseRateAlarm2 = (DetectorStatus & 0x4) == 0x4;
            IntSimulatedDataAlarm = (DetectorStatus & 0x8) == 0x8;
            IntOverRangeAlarm = (DetectorStatus & 0x10) == 0x10;
            IntDetectorErrorAlarm = (DetectorStatus & 0x20) == 0x20;
            // The external detector half mirrors the five internal tests above, 16 bits higher.
            ExtDoseRateAlarm1 = (DetectorStatus & 0x20000) == 0x20000;
            ExtDoseRateAlarm2 = (DetectorStatus & 0x40000) == 0x40000;
            ExtSimulatedDataAlarm = (DetectorStatus & 0x80000) == 0x80000;
            ExtOverRangeAlarm = (DetectorStatus & 0x100000) == 0x100000;
            ExtDetectorErrorAlarm = (DetectorStatus & 0x200000) == 0x200000;
        }

        /// <summary>
        /// Only bits 0, 1, 2, 5, 6, 8 and 9 are read; bits 3, 4, 7 and everything above bit 9 have
        /// no effect. Example: 0x201 sets LowBatteryAlarm (0x1) and OutOfCalAlarm (0x200) and
        /// clears the other five flags.
        /// </summary>
        private void OnUnitStatusChanged()
        {
            LowBatteryAlarm = (UnitStatus & 0x1) == 0x1;
            UnitPoweringOffAlarm = (UnitStatus & 0x2) == 0x2;
            EepromErrorAlarm = (UnitStatus & 0x4) == 0x4;
            // There is a gap here: 0x8 and 0x10 are skipped, so those bits of the word are not
            // decoded.
            ChargingAlarm = (UnitStatus & 0x20) == 0x20;
            HpChargerConnectedAlarm = (UnitStatus & 0x40) == 0x40;
            // 0x80 is also skipped between HpChargerConnectedAlarm and GpsLockedAlarm.
            GpsLockedAlarm = (UnitStatus & 0x100) == 0x100;
            OutOfCalAlarm = (UnitStatus & 0x200) == 0x200;
        }

        /// <summary>
        /// These backing fields start at zero, and the flags are derived from them only through the
        /// property setters, never from the fields directly.
        /// </summary>
        private uint detector;
        private uint unitStatus;
    }
}
