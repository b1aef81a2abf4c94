/*
 * Holds one reading as a flat set of nullable properties: closed and open dose rates, DAC, a flow
 * rate, dose and dose rate for three persons, and boolean alarm flags. No logic runs in the class,
 * so any behavior comes from code that reads its attributes. UnitType links a numeric value to a
 * unit class, Display and Description pair a resource key with its resource type, Order gives a
 * rank, and AlarmClassification assigns one of three classification values. The closed and open
 * blocks repeat the same 22 alarm kinds with identical attributes, and each of the three persons
 * has the same five alarms.
 */
using QualaNor.Providers;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Units;
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.EpVehicle.Resources;
using QualaNor.SensorTypes.RadEye.Resources.Strings;
using QualaNor.SensorTypes.RadEye;
using CommonText = QualaNor.SensorTypes.Resources.LocalizedText;

namespace QualaNor.SensorTypes.EpVehicle
{
    /// <summary>
    /// Extends Measurement with nullable properties only, so a null value stays distinct from a
    /// reading of 0 or an alarm flag of false. In this class, the attributes are the only place a
    /// property's unit, label, rank and alarm class are recorded. A new property therefore needs
    /// the same attribute set as its siblings.
    /// </summary>
    public class EpVehicleMeasurement : Measurement
    {
        /// <summary>
        /// This value uses the DoseRate unit class. Its Display key is resolved against the
        /// unqualified LocalizedText type, not the CommonText alias. The alarm labels further down
        /// use RadEyeText or CommonText instead.
        /// </summary>
        [UnitType(typeof(DoseRate))]
        [Display("EpVehicleMeasurement_ClosedDoseRate", typeof(LocalizedText))]
        public double? ClosedDoseRate { get; set; }

        /// <summary>
        /// Has the same attributes as ClosedDoseRate, apart from its display key. The closed and
        /// open values therefore report through the same unit class.
        /// </summary>
        [UnitType(typeof(DoseRate))]
        [Display("EpVehicleMeasurement_OpenDoseRate", typeof(LocalizedText))]
        public double? OpenDoseRate { get; set; }

        /// <summary>
        /// DAC is the only property tied to RadioactivityConcentration. A reader that follows
        /// UnitType gets a different unit class here than for the dose and dose-rate values.
        /// </summary>
        [UnitType(typeof(RadioactivityConcentration))]
        [Display("EpVehicleMeasurement_DAC", typeof(LocalizedText))]
        public double? DAC { get; set; }

        /// <summary>
        /// Carries a Display key but no UnitType. Nothing in this class links FlowRate to a unit
        /// class.
        /// </summary>
        [Display("EpVehicleMeasurement_FlowRate", typeof(LocalizedText))]
        public double? FlowRate { get; set; }

        /// <summary>
        /// Person values come in Dose and DoseRate pairs for persons 1 to 3. The Dose member of
        /// each pair uses the Dose unit class and its partner uses DoseRate, so swapping the two
        /// attributes would change the unit the value is read in.
        /// </summary>
        [UnitType(typeof(Dose))]
        [Display("EpVehicleMeasurement_Person1Dose", typeof(LocalizedText))]
        public double? Person1Dose { get; set; }

        [UnitType(typeof(DoseRate))]
        [Display("EpVehicleMeasurement_Person1DoseRate", typeof(LocalizedText))]
        public double? Person1DoseRate { get; set; }

        /// <summary>
        /// Person 2 follows the same pairing and attribute pattern as person 1, differing only in
        /// the property names and display keys.
        /// </summary>
        [UnitType(typeof(Dose))]
        [Display("EpVehicleMeasurement_Person2Dose", typeof(LocalizedText))]
        public double? Person2Dose { get; set; }

        [UnitType(typeof(DoseRate))]
        [Display("EpVehicleMeasurement_Person2DoseRate", typeof(LocalizedText))]
        public double? Person2DoseRate { get; set; }

        /// <summary>
        /// The third pair, and the last person here. Another person would need both values plus a
        /// matching set of five PersonN alarms, following the same naming pattern.
        /// </summary>
        [UnitType(typeof(Dose))]
        [Display("EpVehicleMeasurement_Person3Dose", typeof(LocalizedText))]
        public double? Person3Dose { get; set; }

        [UnitType(typeof(DoseRate))]
        [Display("EpVehicleMeasurement_Person3DoseRate", typeof(LocalizedText))]
        public double? Person3DoseRate { get; set; }

        // Closed RadEye Alarms
        [Order(1)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel3Alarms)]
        [Display("HvErrorAlarm", typeof(RadEyeText))]
        [Description("HvErrorAlarm_Description", typeof(RadEyeText))]
        public bool? ClosedRadEyeHvErrorAlarm { get; set; }

        /// <summary>
        /// Each of the 22 closed alarm flags has Order, AlarmClassification, Display and
        /// Description. The four alarms at Order 1 (HvError, DetectorError, WatchdogError and
        /// EepromError) all use HighIgnoreLevel3Alarms.
        /// </summary>
        [Order(1)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel3Alarms)]
        [Display("DetectorErrorAlarm", typeof(RadEyeText))]
        [Description("DetectorErrorAlarm_Description", typeof(RadEyeText))]
        public bool? ClosedRadEyeDetectorErrorAlarm { get; set; }

        /// <summary>
        /// Battery-low is the only alarm at Order 12, the highest rank used. It is also the only
        /// alarm in the closed or open blocks classified HighIgnoreLevel2Alarms. Its Display key
        /// comes from CommonText and its Description from RadEyeText, so the two keys sit in
        /// different resource types.
        /// </summary>
        [Order(12)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2Alarms)]
        [Display("BatteryLowAlarm", typeof(CommonText))]
        [Description("BatteryLowAlarm_Description", typeof(RadEyeText))]
        public bool? ClosedRadEyeBatteryLowAlarm { get; set; }

        [Order(1)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel3Alarms)]
        [Display("WatchdogErrorAlarm", typeof(RadEyeText))]
        [Description("WatchdogErrorAlarm_Description", typeof(RadEyeText))]
        public bool? ClosedRadEyeWatchdogErrorAlarm { get; set; }

        /// <summary>
        /// EepromErrorAlarm is one of three closed alarms that take their Display key from
        /// CommonText rather than RadEyeText; the other two are BatteryLowAlarm and ActivityAlarm.
        /// All three still take their Description from RadEyeText.
        /// </summary>
        [Order(1)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel3Alarms)]
        [Display("EepromErrorAlarm", typeof(CommonText))]
        [Description("EepromErrorAlarm_Description", typeof(RadEyeText))]
        public bool? ClosedRadEyeEepromErrorAlarm { get; set; }

        /// <summary>
        /// From here to the end of the block, every alarm uses HighIgnoreLevel2And3Alarms. Order
        /// values repeat: Order 2 is shared by Overload, Dose and Activity, so Order alone does not
        /// fix a single sequence among them.
        /// </summary>
        [Order(2)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("OverloadAlarm", typeof(RadEyeText))]
        [Description("OverloadAlarm_Description", typeof(RadEyeText))]
        public bool? ClosedRadEyeOverloadAlarm { get; set; }

        /// <summary>
        /// Shares Order 9 with CountAlarmOrRateAlarmOrLevelAlarm further down the block.
        /// </summary>
        [Order(9)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("RateAlarm", typeof(RadEyeText))]
        [Description("RateAlarm_Description", typeof(RadEyeText))]
        public bool? ClosedRadEyeRateAlarm { get; set; }

        [Order(2)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("DoseAlarm", typeof(RadEyeText))]
        [Description("DoseAlarm_Description", typeof(RadEyeText))]
        public bool? ClosedRadEyeDoseAlarm { get; set; }

        [Order(2)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("ActivityAlarm", typeof(CommonText))]
        [Description("ActivityAlarm_Description", typeof(RadEyeText))]
        public bool? ClosedRadEyeActivityAlarm { get; set; }

        /// <summary>
        /// Ranks 4 to 8 each belong to exactly one closed alarm: DoseThreshold1 at 4, Safety at 5,
        /// HighEnergy at 6, LowEnergy at 7 and Nbr at 8.
        /// </summary>
        [Order(5)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("SafetyAlarm", typeof(RadEyeText))]
        [Description("SafetyAlarm_Description", typeof(RadEyeText))]
        public bool? ClosedRadEyeSafetyAlarm { get; set; }

        /// <summary>
        /// DoseRateThreshold1 has Order 11 and DoseRateThreshold2 has Order 10, so threshold 2
        /// carries the lower value. The dose thresholds follow the same pattern, with
        /// DoseThreshold1 at 4 and DoseThreshold2 at 3.
        /// </summary>
        [Order(11)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("DoseRateThreshold1Alarm", typeof(RadEyeText))]
        [Description("DoseRateThreshold1Alarm_Description", typeof(RadEyeText))]
        public bool? ClosedRadEyeDoseRateThreshold1Alarm { get; set; }

        [Order(10)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("DoseRateThreshold2Alarm", typeof(RadEyeText))]
        [Description("DoseRateThreshold2Alarm_Description", typeof(RadEyeText))]
        public bool? ClosedRadEyeDoseRateThreshold2Alarm { get; set; }

        [Order(4)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("DoseThreshold1Alarm", typeof(RadEyeText))]
        [Description("DoseThreshold1Alarm_Description", typeof(RadEyeText))]
        public bool? ClosedRadEyeDoseThreshold1Alarm { get; set; }

        /// <summary>
        /// The Display key is "DoseThreshold2" and the Description key is
        /// "DoseThreshold2Alarm_Description". Both must exist in RadEyeText under exactly these
        /// names.
        /// </summary>
        [Order(3)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("DoseThreshold2", typeof(RadEyeText))]
        [Description("DoseThreshold2Alarm_Description", typeof(RadEyeText))]
        public bool? ClosedRadEyeDoseThreshold2Alarm { get; set; }

        /// <summary>
        /// LowEnergy (7) sits one rank above HighEnergy (6), so the lower Order value goes to
        /// HighEnergy.
        /// </summary>
        [Order(7)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("LowEnergyAlarm", typeof(RadEyeText))]
        [Description("LowEnergyAlarm_Description", typeof(RadEyeText))]
        public bool? ClosedRadEyeLowEnergyAlarm { get; set; }

        [Order(6)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("HighEnergyAlarm", typeof(RadEyeText))]
        [Description("HighEnergyAlarm_Description", typeof(RadEyeText))]
        public bool? ClosedRadEyeHighEnergyAlarm { get; set; }

        [Order(8)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("NbrAlarm", typeof(RadEyeText))]
        [Description("NbrAlarm_Description", typeof(RadEyeText))]
        public bool? ClosedRadEyeNbrAlarm { get; set; }

        /// <summary>
        /// Has the same Order 9, classification and resource type as RateAlarm; only the keys
        /// differ.
        /// </summary>
        [Order(9)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("CountAlarmOrRateAlarmOrLevelAlarm", typeof(RadEyeText))]
        [Description("CountAlarmOrRateAlarmOrLevelAlarm_Description", typeof(RadEyeText))]
        public bool? ClosedRadEyeCountAlarmOrRateAlarmOrLevelAlarm { get; set; }

        /// <summary>
        /// Order 3 is the most shared rank in each block. DoseThreshold2, both CountRateThreshold
        /// alarms and both Level alarms use it.
        /// </summary>
        [Order(3)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("CountRateThreshold1Alarm", typeof(RadEyeText))]
        [Description("CountRateThreshold1Alarm_Description", typeof(RadEyeText))]
        public bool? ClosedRadEyeCountRateThreshold1Alarm { get; set; }

        [Order(3)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("CountRateThreshold2Alarm", typeof(RadEyeText))]
        [Description("CountRateThreshold2Alarm_Description", typeof(RadEyeText))]
        public bool? ClosedRadEyeCountRateThreshold2Alarm { get; set; }

        [Order(3)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("Level1Alarm", typeof(RadEyeText))]
        [Description("Level1Alarm_Description", typeof(RadEyeText))]
        public bool? ClosedRadEyeLevel1Alarm { get; set; }

        [Order(3)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("Level2Alarm", typeof(RadEyeText))]
        [Description("Level2Alarm_Description", typeof(RadEyeText))]
        public bool? ClosedRadEyeLevel2Alarm { get; set; }

        // Open RadEye Alarms
        [Order(1)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel3Alarms)]
        [Display("HvErrorAlarm", typeof(RadEyeText))]
        [Description("HvErrorAlarm_Description", typeof(RadEyeText))]
        public bool? OpenRadEyeHvErrorAlarm { get; set; }

        /// <summary>
        /// The open block matches the closed block flag for flag: same 22 alarm kinds, Order
        /// values, classifications and resource keys, with only the Open prefix differing. An
        /// attribute change made on one side is not carried to the other unless it is repeated
        /// there.
        /// </summary>
        [Order(1)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel3Alarms)]
        [Display("DetectorErrorAlarm", typeof(RadEyeText))]
        [Description("DetectorErrorAlarm_Description", typeof(RadEyeText))]
        public bool? OpenRadEyeDetectorErrorAlarm { get; set; }

        /// <summary>
        /// As on the closed side, battery-low is at Order 12 with HighIgnoreLevel2Alarms, and its
        /// Display key comes from CommonText.
        /// </summary>
        [Order(12)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2Alarms)]
        [Display("BatteryLowAlarm", typeof(CommonText))]
        [Description("BatteryLowAlarm_Description", typeof(RadEyeText))]
        public bool? OpenRadEyeBatteryLowAlarm { get; set; }

        [Order(1)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel3Alarms)]
        [Display("WatchdogErrorAlarm", typeof(RadEyeText))]
        [Description("WatchdogErrorAlarm_Description", typeof(RadEyeText))]
        public bool? OpenRadEyeWatchdogErrorAlarm { get; set; }

        /// <summary>
        /// EepromErrorAlarm again takes its Display key from CommonText, keeping the open labels
        /// aligned with the closed ones.
        /// </summary>
        [Order(1)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel3Alarms)]
        [Display("EepromErrorAlarm", typeof(CommonText))]
        [Description("EepromErrorAlarm_Description", typeof(RadEyeText))]
        public bool? OpenRadEyeEepromErrorAlarm { get; set; }

        [Order(2)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("OverloadAlarm", typeof(RadEyeText))]
        [Description("OverloadAlarm_Description", typeof(RadEyeText))]
        public bool? OpenRadEyeOverloadAlarm { get; set; }

        [Order(9)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("RateAlarm", typeof(RadEyeText))]
        [Description("RateAlarm_Description", typeof(RadEyeText))]
        public bool? OpenRadEyeRateAlarm { get; set; }

        [Order(2)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("DoseAlarm", typeof(RadEyeText))]
        [Description("DoseAlarm_Description", typeof(RadEyeText))]
        public bool? OpenRadEyeDoseAlarm { get; set; }

        [Order(2)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("ActivityAlarm", typeof(CommonText))]
        [Description("ActivityAlarm_Description", typeof(RadEyeText))]
        public bool? OpenRadEyeActivityAlarm { get; set; }

        [Order(5)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("SafetyAlarm", typeof(RadEyeText))]
        [Description("SafetyAlarm_Description", typeof(RadEyeText))]
        public bool? OpenRadEyeSafetyAlarm { get; set; }

        [Order(11)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("DoseRateThreshold1Alarm", typeof(RadEyeText))]
        [Description("DoseRateThreshold1Alarm_Description", typeof(RadEyeText))]
        public bool? OpenRadEyeDoseRateThreshold1Alarm { get; set; }

        [Order(10)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("DoseRateThreshold2Alarm", typeof(RadEyeText))]
        [Description("DoseRateThreshold2Alarm_Description", typeof(RadEyeText))]
        public bool? OpenRadEyeDoseRateThreshold2Alarm { get; set; }

        [Order(4)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("DoseThreshold1Alarm", typeof(RadEyeText))]
        [Description("DoseThreshold1Alarm_Description", typeof(RadEyeText))]
        public bool? OpenRadEyeDoseThreshold1Alarm { get; set; }

        /// <summary>
        /// The Display key is again "DoseThreshold2", matching ClosedRadEyeDoseThreshold2Alarm, so
        /// both flags share one label entry.
        /// </summary>
        [Order(3)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("DoseThreshold2", typeof(RadEyeText))]
        [Description("DoseThreshold2Alarm_Description", typeof(RadEyeText))]
        public bool? OpenRadEyeDoseThreshold2Alarm { get; set; }

        [Order(7)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("LowEnergyAlarm", typeof(RadEyeText))]
        [Description("LowEnergyAlarm_Description", typeof(RadEyeText))]
        public bool? OpenRadEyeLowEnergyAlarm { get; set; }

        [Order(6)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("HighEnergyAlarm", typeof(RadEyeText))]
        [Description("HighEnergyAlarm_Description", typeof(RadEyeText))]
        public bool? OpenRadEyeHighEnergyAlarm { get; set; }

        [Order(8)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("NbrAlarm", typeof(RadEyeText))]
        [Description("NbrAlarm_Description", typeof(RadEyeText))]
        public bool? OpenRadEyeNbrAlarm { get; set; }

        /// <summary>
        /// Order 9 is shared with OpenRadEyeRateAlarm, just as on the closed side.
        /// </summary>
        [Order(9)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("CountAlarmOrRateAlarmOrLevelAlarm", typeof(RadEyeText))]
        [Description("CountAlarmOrRateAlarmOrLevelAlarm_Description", typeof(RadEyeText))]
        public bool? OpenRadEyeCountAlarmOrRateAlarmOrLevelAlarm { get; set; }

        [Order(3)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("CountRateThreshold1Alarm", typeof(RadEyeText))]
        [Description("CountRateThreshold1Alarm_Description", typeof(RadEyeText))]
        public bool? OpenRadEyeCountRateThreshold1Alarm { get; set; }

        [Order(3)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("CountRateThreshold2Alarm", typeof(RadEyeText))]
        [Description("CountRateThreshold2Alarm_Description", typeof(RadEyeText))]
        public bool? OpenRadEyeCountRateThreshold2Alarm { get; set; }

        [Order(3)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("Level1Alarm", typeof(RadEyeText))]
        [Description("Level1Alarm_Description", typeof(RadEyeText))]
        public bool? OpenRadEyeLevel1Alarm { get; set; }

        [Order(3)]
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("Level2Alarm", typeof(RadEyeText))]
        [Description("Level2Alarm_Description", typeof(RadEyeText))]
        public bool? OpenRadEyeLevel2Alarm { get; set; }

        // EP Vehicle Alarms
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2Alarms)]
        [Display("BatteryLowAlarm", typeof(CommonText))]
        public bool? Person1BatteryLowAlarm { get; set; }

        /// <summary>
        /// Each person has five alarm flags with an AlarmClassification and a CommonText Display
        /// key, but no Order and no Description. BatteryLowAlarm uses HighIgnoreLevel2Alarms, while
        /// OverrangeAlarm, this one, uses HighIgnoreLevel2And3Alarms.
        /// </summary>
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("OverrangeAlarm", typeof(CommonText))]
        public bool? Person1OverrangeAlarm { get; set; }

        /// <summary>
        /// UnitFaultAlarm is the only person alarm classified HighIgnoreLevel3Alarms, the same
        /// class the closed and open blocks give to their Order 1 alarms.
        /// </summary>
        [AlarmClassification(AlarmClassification.HighIgnoreLevel3Alarms)]
        [Display("UnitFaultAlarm", typeof(CommonText))]
        public bool? Person1UnitFaultAlarm { get; set; }

        /// <summary>
        /// Both Hp10 alarms use HighIgnoreLevel2And3Alarms. This flag is set independently of
        /// Person1Dose and Person1DoseRate; nothing here derives one from the other.
        /// </summary>
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("Hp10DoseAlarm1", typeof(CommonText))]
        public bool? Person1Hp10DoseAlarm1 { get; set; }

        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("Hp10DoseRateAlarm1", typeof(CommonText))]
        public bool? Person1Hp10DoseRateAlarm1 { get; set; }

        /// <summary>
        /// Person 2 repeats person 1's five alarms with the same classifications and display keys.
        /// Only the property names tell the persons apart, because all three persons share the same
        /// label entries.
        /// </summary>
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2Alarms)]
        [Display("BatteryLowAlarm", typeof(CommonText))]
        public bool? Person2BatteryLowAlarm { get; set; }

        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("OverrangeAlarm", typeof(CommonText))]
        public bool? Person2OverrangeAlarm { get; set; }

        [AlarmClassification(AlarmClassification.HighIgnoreLevel3Alarms)]
        [Display("UnitFaultAlarm", typeof(CommonText))]
        public bool? Person2UnitFaultAlarm { get; set; }

        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("Hp10DoseAlarm1", typeof(CommonText))]
        public bool? Person2Hp10DoseAlarm1 { get; set; }

        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("Hp10DoseRateAlarm1", typeof(CommonText))]
        public bool? Person2Hp10DoseRateAlarm1 { get; set; }

        /// <summary>
        /// Person 3 follows the same pattern, bringing the person alarm flags to 15 in total, five
        /// per person.
        /// </summary>
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2Alarms)]
        [Display("BatteryLowAlarm", typeof(CommonText))]
        public bool? Person3BatteryLowAlarm { get; set; }

        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("OverrangeAlarm", typeof(CommonText))]
        public bool? Person3OverrangeAlarm { get; set; }

        [AlarmClassification(AlarmClassification.HighIgnoreLevel3Alarms)]
        [Display("UnitFaultAlarm", typeof(CommonText))]
        public bool? Person3UnitFaultAlarm { get; set; }

        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("Hp10DoseAlarm1", typeof(CommonText))]
        public bool? Person3Hp10DoseAlarm1 { get; set; }

        /// <summary>
        /// Like every other property in the class, this is bool?, so an unset alarm (null) stays
        /// distinct from one reported as false.
        /// </summary>
        [AlarmClassification(AlarmClassification.HighIgnoreLevel2And3Alarms)]
        [Display("Hp10DoseRateAlarm1", typeof(CommonText))]
        public bool? Person3Hp10DoseRateAlarm1 { get; set; }
    }
}
