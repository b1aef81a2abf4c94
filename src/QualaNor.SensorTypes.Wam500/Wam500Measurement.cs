/*
 * Holds one WAM500 reading: dose rates, count rates, temperature, battery voltage and two packed
 * status words. Setting DetectorStatus or UnitStatus stores the raw word and then decodes its bits
 * into the alarm flags, each tagged with an AlarmClassification attribute. The flags have private
 * setters, so the status words are the only way to change them. All flags stay false until a
 * status word is assigned.
 */
using Sylenix.CS.Attributes;
using QualaNor.Providers;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Wam500.Resources;
using QualaNor.SensorTypes.Units;
using DoseRate = QualaNor.SensorTypes.Units.DoseRate;
using LText = QualaNor.SensorTypes.Resources.LocalizedText;

namespace QualaNor.SensorTypes.Wam500
{
    public class Wam500Measurement : Measurement
    {
        /// <summary>
        /// Display text for this property comes from the WAM500 resource class, while the other
        /// properties use the shared SensorTypes resources aliased as LText.
        /// </summary>
        [Display("Type", typeof(LocalizedText))]
        public Wam500DeviceType Type { get; set; }
        [UnitType(typeof(DoseRate))]
        [Display("InternalDoseRate", typeof(LText))]
        public double InternalDoseRate { get; set; }
        [UnitType(typeof(CountRate))]
        [Display("InternalCountRate", typeof(LText))]
        public double InternalCountRate { get; set; }
        [UnitType(typeof(DoseRate))]
        [Display("ExternalDoseRate", typeof(LText))]
        public double ExternalDoseRate { get; set; }
        [UnitType(typeof(CountRate))]
        [Display("ExternalCountRate", typeof(LText))]
        public double ExternalCountRate { get; set; }
        [UnitType(typeof(Temperature))]
        [Display("Temperature", typeof(LText))]
        public double Temperature { get; set; }
        [Display("AliveTime", typeof(LText))]
        public uint AliveTime { get; set; }
        /// <summary>
        /// Unlike the rate and temperature properties, the unit here is given as a localized string
        /// key rather than a unit type.
        /// </summary>
        [Units("Unit_Volts", typeof(LText))]
        [Display("BatteryVoltage", typeof(LText))]
        public double BatteryVoltage { get; set; }
        [Display("DetectorStatus", typeof(LText))]
        public uint DetectorStatus
        {
            get => detector;
            set
            {
                // The field must be written before the decode runs, since OnDetectorStatusChanged
                // reads the value back through the getter.
                detector = value;
                OnDetectorStatusChanged();
            }
        }
        [Display("UnitStatus", typeof(LText))]
        public uint UnitStatus
        {
            get => unitStatus;
            // Same order as DetectorStatus: store first, then decode, so the flags always match
            // the latest word.
            set { unitStatus = value; OnUnitStatusChanged(); }
        }
        /// <summary>
        /// The alarm flags below are derived only from the two status words; their private setters
        /// keep them from drifting out of step with the raw values.
        /// </summary>
        [AlarmClassification(AlarmClassification.Alarm1Limit)]
        [Display("IntDoseRateAlarm1", typeof(LText))]
        public bool IntDoseRateAlarm1 { get; private set; }
        [AlarmClassification(AlarmClassification.Alarm2Limit)]
        [Display("IntDoseRateAlarm2", typeof(LText))]
        public bool IntDoseRateAlarm2 { get; private set; }
        [AlarmClassification(AlarmClassification.Diagnostic)]
        [Display("IntSimulatedDataAlarm", typeof(LText))]
        public bool IntSimulatedDataAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.Alarm2Limit)]
        [Display("IntOverRangeAlarm", typeof(LText))]
        public bool IntOverRangeAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.Fault)]
        [Display("IntDetectorErrorAlarm", typeof(LText))]
        public bool IntDetectorErrorAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.Alarm1Limit)]
        [Display("ExtDoseRateAlarm1", typeof(LText))]
        public bool ExtDoseRateAlarm1 { get; private set; }
        [AlarmClassification(AlarmClassification.Alarm2Limit)]
        [Display("ExtDoseRateAlarm2", typeof(LText))]
        public bool ExtDoseRateAlarm2 { get; private set; }
        [AlarmClassification(AlarmClassification.Diagnostic)]
        [Display("ExtSimulatedDataAlarm", typeof(LText))]
        public bool ExtSimulatedDataAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.Alarm2Limit)]
        [Display("ExtOverRangeAlarm", typeof(LText))]
        public bool ExtOverRangeAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.Fault)]
        [Display("ExtDetectorErrorAlarm", typeof(LText))]
        public bool ExtDetectorErrorAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.Alarm1Limit)]
        [Display("LowBatteryAlarm", typeof(LText))]
        public bool LowBatteryAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.Alarm2Limit)]
        [Display("UnitPoweringOffAlarm", typeof(LText))]
        public bool UnitPoweringOffAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.Fault)]
        [Display("EepromErrorAlarm", typeof(LText))]
        public bool EepromErrorAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.Alarm1Limit)]
        [Display("ChargingAlarm", typeof(LText))]
        public bool ChargingAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.Diagnostic)]
        [Display("HpChargerConnectedAlarm", typeof(LText))]
        public bool HpChargerConnectedAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.Diagnostic)]
        [Display("GpsLockedAlarm", typeof(LText))]
        public bool GpsLockedAlarm { get; private set; }
        [AlarmClassification(AlarmClassification.Alarm1Limit)]
        [Display("OutOfCalAlarm", typeof(LText))]
        public bool OutOfCalAlarm { get; private set; }
        /// <summary>
        /// Backing fields for the status properties, needed so their setters can run the decode
        /// step after storing.
        /// </summary>
        private uint detector;
        private uint unitStatus;

        /// <summary>
        /// Decodes the internal detector from bits 0x02 to 0x20, and the external detector from the
        /// same pattern shifted left by 16 bits. Every flag is reassigned, so a cleared bit clears
        /// its flag. Bit 0x01 and bits 0x40 to 0x10000 are not read. Example: 0x20006 sets
        /// IntDoseRateAlarm1, IntDoseRateAlarm2 and ExtDoseRateAlarm1, and leaves the other seven
        /// false.
        /// </summary>
        private void OnDetectorStatusChanged()
        {
            // Internal Detector Alarms
            IntDoseRateAlarm1 = (DetectorStatus & 0x02) == 0x02;
            IntDoseRateAlarm2 = (DetectorStatus & 0x04) == 0x04;
            IntSimulatedDataAlarm = (DetectorStatus & 0x08) == 0x08;
            IntOverRangeAlarm = (DetectorStatus & 0x10) == 0x10;
            IntDetectorErrorAlarm = (DetectorStatus & 0x20) == 0x20;

            // External Detectors Alarms
            ExtDoseRateAlarm1 = (DetectorStatus & 0x20000) == 0x20000;
            ExtDoseRateAlarm2 = (DetectorStatus & 0x40000) == 0x40000;
            ExtSimulatedDataAlarm = (DetectorStatus & 0x80000) == 0x80000;
            ExtOverRangeAlarm = (DetectorStatus & 0x100000) == 0x100000;
            ExtDetectorErrorAlarm = (DetectorStatus & 0x200000) == 0x200000;
        }

        /// <summary>
        /// Seven bits map to flags; 0x08, 0x10, 0x80 and anything above 0x200 are ignored. Example:
        /// 0x201 sets LowBatteryAlarm and OutOfCalAlarm and clears the other five.
        /// </summary>
        private void OnUnitStatusChanged()
        {
            LowBatteryAlarm = (UnitStatus & 0x01) == 0x01;
            UnitPoweringOffAlarm = (UnitStatus & 0x02) == 0x02;
            EepromErrorAlarm = (UnitStatus & 0x04) == 0x04;
            ChargingAlarm = (UnitStatus & 0x20) == 0x20;
            HpChargerConnectedAlarm = (UnitStatus & 0x40) == 0x40;
            GpsLockedAlarm = (UnitStatus & 0x100) == 0x100;
            OutOfCalAlarm = (UnitStatus & 0x200) == 0x200;
        }
    }
}
