/*
 * Adds to the shared Measurement base the fields every EPD measurement carries besides its dose
 * rates: Hp(10) rate thresholds, the wearer's name, how the rate is shown (precision and unit
 * text) and five alarm flags. The members are plain auto-properties with no logic. Each one has a
 * Display attribute that gives a label key and the class the key is looked up in. Each flag also
 * has an AlarmClassification that ranks it as a warning or an alarm.
 */
using System.Xml.Serialization;
using Sylenix.Observable;
using Sylenix.CS.Attributes;
using QualaNor.Providers;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Resources;
using QualaNor.SensorTypes.Units;

namespace QualaNor.SensorTypes.Epd.Abstractions
{
    /// <summary>
    /// Each derived measurement type names itself "EPD" in XML; the base takes no such name, since
    /// XmlSerializer refuses a base and a derived type that share one.
    /// </summary>
    public abstract class BaseEpdMeasurement : Measurement, IMeasurementWithWearerData, IMeasurementWithDoseRateDisplayData
    {
        #region Values

        /// <summary>
        /// Both thresholds are nullable, so a measurement can carry no threshold at all, which is
        /// not the same as a threshold of zero.
        /// </summary>
        [Display("Hp10DoseRateWarningThreshold", typeof(LocalizedText))]
        public double? Hp10DoseRateWarningThreshold
        {
            get;
            set;
        }

        [Display("Hp10DoseRateAlarmThreshold", typeof(LocalizedText))]
        public double? Hp10DoseRateAlarmThreshold
        {
            get;
            set;
        }

        [Display("WearerName", typeof(LocalizedText))]
        public string WearerName
        {
            get;
            set;
        }

        /// <summary>
        /// As a nullable byte, a precision is either absent or a value from 0 to 255.
        /// </summary>
        [Display("DoseRatePrecision", typeof(LocalizedText))]
        public byte? DoseRatePrecision
        {
            get;
            set;
        }

        [Display("DoseRateUnit", typeof(LocalizedText))]
        public string DoseRateUnit
        {
            get;
            set;
        }

        /// <summary>
        /// Battery low and unit fault are classed as warnings; overrange, return-EPD and abuse are
        /// classed as alarms.
        /// </summary>
        [AlarmClassification(AlarmClassification.Warning)]
        [Display("BatteryLowAlarm", typeof(LocalizedText))]
        public bool BatteryLowAlarm
        {
            get;
            set;
        }

        [AlarmClassification(AlarmClassification.Alarm)]
        [Display("OverrangeAlarm", typeof(LocalizedText))]
        public bool OverrangeAlarm
        {
            get;
            set;
        }

        [AlarmClassification(AlarmClassification.Warning)]
        [Display("UnitFaultAlarm", typeof(LocalizedText))]
        public bool UnitFaultAlarm
        {
            get;
            set;
        }

        /// <summary>
        /// This is the only label here whose resource class is named in full, from the Epd.Strings
        /// namespace rather than the class brought in by the using directives.
        /// </summary>
        [AlarmClassification(AlarmClassification.Alarm)]
        [Display("ReturnEpdAlarm", typeof(QualaNor.SensorTypes.Epd.Strings.LocalizedText))]
        public bool ReturnEpdAlarm
        {
            get;
            set;
        }

        [AlarmClassification(AlarmClassification.Alarm)]
        [Display("AbuseAlarm", typeof(LocalizedText))]
        public bool AbuseAlarm
        {
            get;
            set;
        }
        #endregion
    }
}
