/*
 * Holds one RadEye reading: battery voltage, firmware version, seven alarm flags, three Hp10 dose
 * and dose-rate threshold settings, and the wearer's name and ID. The attributes on each property
 * supply its display label from a resource class, its unit or unit type, and, for the alarms, a
 * severity classification. IsAlarmed reduces the seven flags to a single answer. The explicit
 * interface members forward to the Hp10Dose, Hp07Dose, SerialNo and Timestamp members inherited
 * from SensorResult, so both interface views read and write the same values.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Resources;
using QualaNor.SensorTypes.RadEye.Resources.Strings;
using QualaNor.SensorTypes.Units;

namespace QualaNor.SensorTypes.RadEye
{
    /// <summary>
    /// RadEye result
    /// </summary>
    [JSViewModel]
    public class RadEyeResult : SensorResult, IEpdResult
    {
        /// <summary>
        /// Sets nothing, so every flag starts false, every number 0 and every string null until a
        /// caller assigns it.
        /// </summary>
        public RadEyeResult()
        {
        }

        #region Result Properties

        // A note about the naming convention for properties on the result object. The base object has
        // 2 very generic properties - Hp10Dose and Hp07Dose.  This allows us to do generic alarming
        // on all sensor types. 
        //
        // However since we are no longer limited to one measurement value (can be count or dose) we 
        // have alarm type specific properties.

        #region General

        [UnitsAttribute("V")]
        [Display("BatteryVoltage", typeof(LocalizedText))]
        public int BatteryVoltage { get; set; }

        [Display("FirmwareVersion", typeof(LocalizedText))]
        public string FirmwareVersion { get; set; }

        #endregion

        #region Alarms

        /// <summary>
        /// Battery-low takes its label from the shared LocalizedText resources, while most other
        /// alarms below use RadEyeText.
        /// </summary>
        [AlarmClassification(AlarmClassification.RoutineSafetyOrAdministrativeConditionRequiringSomeActionOrAttention)]
        [Display("BatteryLowAlarm", typeof(LocalizedText))]
        public bool BatteryLowAlarm { get; set; }

        /// <summary>
        /// The threshold 1 alarms are classed as routine and the threshold 2 alarms as important,
        /// which gives the dose and dose-rate alarms two severity tiers.
        /// </summary>
        [AlarmClassification(AlarmClassification.RoutineSafetyOrAdministrativeConditionRequiringSomeActionOrAttention)]
        [Display("DoseRateThreshold1Alarm", typeof(RadEyeText))]
        public bool Hp10DoseRateAlarm1 { get; set; }

        [AlarmClassification(AlarmClassification.ImportantCondition)]
        [Display("DoseRateThreshold2Alarm", typeof(RadEyeText))]
        public bool Hp10DoseRateAlarm2 { get; set; }

        [AlarmClassification(AlarmClassification.RoutineSafetyOrAdministrativeConditionRequiringSomeActionOrAttention)]
        [Display("DoseThreshold1Alarm", typeof(RadEyeText))]
        public bool Hp10DoseAlarm1 { get; set; }

        [AlarmClassification(AlarmClassification.ImportantCondition)]
        [Display("DoseThreshold2Alarm", typeof(RadEyeText))]
        public bool Hp10DoseAlarm2 { get; set; }

        /// <summary>
        /// The label key "OverloadAlarm" differs from the property name, so a search of the
        /// resources by property name will not find it.
        /// </summary>
        [AlarmClassification(AlarmClassification.ImportantCondition)]
        [Display("OverloadAlarm", typeof(RadEyeText))]
        public bool OverrangeAlarm { get; set; }

        /// <summary>
        /// The only alarm here with the life-threatening classification; it is shown under the
        /// "DetectorErrorAlarm" key.
        /// </summary>
        [AlarmClassification(AlarmClassification.LifeThreateningCondition)]
        [Display("DetectorErrorAlarm", typeof(RadEyeText))]
        public bool UnitFaultAlarm { get; set; }

        #endregion

        #region Alarm Settings
        
        /// <summary>
        /// Dose and DoseRate unit types separate accumulated dose from dose rate; nothing in this
        /// class compares these thresholds with the alarm flags.
        /// </summary>
        [UnitType(typeof(Dose))]
        [Display("Hp10DoseAlarmThreshold", typeof(LocalizedText))]
        public double Hp10DoseAlarmThreshold { get; set; }

        [UnitType(typeof(DoseRate))]
        [Display("Hp10DoseRateWarningThreshold", typeof(LocalizedText))]
        public double Hp10DoseRateWarningThreshold { get; set; }

        [UnitType(typeof(DoseRate))]
        [Display("Hp10DoseRateAlarmThreshold", typeof(LocalizedText))]
        public double Hp10DoseRateAlarmThreshold { get; set; }

        #endregion

        #endregion

        #region ISensorResult

        /// <summary>
        /// True when any one of the seven flags is set, routine ones included; for example,
        /// BatteryLowAlarm alone makes this true.
        /// </summary>
        public bool IsAlarmed
        {
            get { return BatteryLowAlarm
                         || Hp10DoseAlarm1
                         || Hp10DoseAlarm2
                         || Hp10DoseRateAlarm1
                         || Hp10DoseRateAlarm2
                         || OverrangeAlarm
                         || UnitFaultAlarm; }
        }

        /// <summary>
        /// Fixed at true, whatever the wearer fields hold, including null.
        /// </summary>
        public bool IsIssued
        {
            get { return true; }
        }

        [Display("WearerName", typeof(RadEyeText))]
        public string WearerName { get; set; }

        [Display("WearerId", typeof(RadEyeText))]
        public string WearerId { get; set; }

        public bool IsTelemetryEnabled => true;

        /// <summary>
        /// Explicit implementations are reachable only through an interface reference; Hp07Dose
        /// stays nullable so a reading without that value can be represented.
        /// </summary>
        double IEpdResult.Hp10Dose { get { return Hp10Dose; } set { Hp10Dose = value; } }
        double? IEpdResult.Hp07Dose { get { return Hp07Dose; } set { Hp07Dose = value; } }
        string ISensorResult.SerialNo { get { return SerialNo; } set { SerialNo = value; } }
        DateTimeOffset ISensorResult.Timestamp { get { return Timestamp; } set { Timestamp = value; } }

        #endregion
    }
}
