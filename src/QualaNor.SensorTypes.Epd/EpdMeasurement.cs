/*
 * Holds one EPD reading as plain settable values: Hp10 and Hp07 dose rates, accumulated doses and
 * boolean alarm flags. Attributes attach metadata to each property: unit kind, ordering, a
 * localized display key, and for each flag whether it counts as a gamma warning or a gamma alarm.
 * The class serializes to XML under the type name EPD, and EpdSensorType names it as the
 * measurement type of its sensor.
 */
using System.Xml.Serialization;
using QualaNor.Providers;
using QualaNor.SensorTypes.Epd.Abstractions;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Units;
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Epd.Strings;
using QualaNor.SensorTypes.Epd.Enums;

namespace QualaNor.SensorTypes.Epd
{
    [XmlType("EPD")]
    public class EpdMeasurement : BaseEpdMeasurement,
        IBetaGammaDosemeterMeasurement,
        IGammaDosemeterMeasurement
    {
        /// <summary>
        /// Rates take Order -3 and doses take -2, and the Hp10 and Hp07 pairs use the same values.
        /// </summary>
        [UnitType(typeof(DoseRate))]
        [Order(-3)]
        [Display("Hp10DoseRate", typeof(Resources.LocalizedText))]
        public double Hp10DoseRate { get; set; }

        [UnitType(typeof(Dose))]
        [Order(-2)]
        [Display("Hp10Dose", typeof(Resources.LocalizedText))]
        public double Hp10Dose { get; set; }

        [UnitType(typeof(DoseRate))]
        [Order(-3)]
        [Display("Hp07DoseRate", typeof(Resources.LocalizedText))]
        public double Hp07DoseRate { get; set; }

        [UnitType(typeof(Dose))]
        [Order(-2)]
        [Display("Hp07Dose", typeof(Resources.LocalizedText))]
        public double Hp07Dose { get; set; }

        /// <summary>
        /// Hp10 rate and dose flags have two levels: level 1 is classified as a gamma warning and
        /// level 2 as a gamma alarm.
        /// </summary>
        [AlarmClassification(AlarmClassification.GammaWarning)]
        [Display("Hp10DoseRateAlarm1", typeof(Resources.LocalizedText))]
        public bool Hp10DoseRateAlarm1 { get; set; }

        [AlarmClassification(AlarmClassification.GammaAlarm)]
        [Display("Hp10DoseRateAlarm2", typeof(Resources.LocalizedText))]
        public bool Hp10DoseRateAlarm2 { get; set; }
        
        /// <summary>
        /// Each latched flag is a separate boolean with the same classification as its live
        /// counterpart, so both states can be reported independently.
        /// </summary>
        [AlarmClassification(AlarmClassification.GammaWarning)]
        [Display("Hp10DoseRateAlarm1Latched", typeof(LocalizedText))]
        public bool Hp10DoseRateAlarm1Latched { get; set; }

        [AlarmClassification(AlarmClassification.GammaAlarm)]
        [Display("Hp10DoseRateAlarm2Latched", typeof(LocalizedText))]
        public bool Hp10DoseRateAlarm2Latched { get; set; }

        [AlarmClassification(AlarmClassification.GammaWarning)]
        [Display("Hp10DoseAlarm1", typeof(Resources.LocalizedText))]
        public bool Hp10DoseAlarm1 { get; set; }

        [AlarmClassification(AlarmClassification.GammaAlarm)]
        [Display("Hp10DoseAlarm2", typeof(Resources.LocalizedText))]
        public bool Hp10DoseAlarm2 { get; set; }

        /// <summary>
        /// Hp07 has one level per quantity, and each Hp07 flag is classified as a gamma alarm
        /// rather than a warning.
        /// </summary>
        [AlarmClassification(AlarmClassification.GammaAlarm)]
        [Display("Hp07DoseRateAlarm", typeof(Resources.LocalizedText))]
        public bool Hp07DoseRateAlarm { get; set; }

        [AlarmClassification(AlarmClassification.GammaAlarm)]
        [Display("Hp07DoseRateAlarmLatched", typeof(LocalizedText))]
        public bool Hp07DoseRateAlarmLatched { get; set; }

        [AlarmClassification(AlarmClassification.GammaAlarm)]
        [Display("Hp07DoseAlarm", typeof(LocalizedText))]
        public bool Hp07DoseAlarm { get; set; }


    }
}
