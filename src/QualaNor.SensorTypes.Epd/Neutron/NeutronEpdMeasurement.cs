/*
 * Holds one measurement record whose values are dose and dose-rate doubles for HpGPlusN, HpG and
 * HpN, plus boolean alarm flags for HpG and HpN. Attributes on each property supply its unit type,
 * display resource key and sort order to whatever reads them. The gamma-dosemeter interface's Hp10
 * members are implemented explicitly and share storage with the HpGPlusN properties, so code using
 * that interface sees and changes the HpGPlusN values.
 */
using Sylenix.CS.Attributes;
using QualaNor.Providers;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Epd.Abstractions;
using QualaNor.SensorTypes.Units;
using QualaNor.TableStorage;
using System.Xml.Serialization;

namespace QualaNor.SensorTypes.Epd.Neutron
{
    /// <summary>
    /// XML serialization uses the type name "EPD" rather than the class name.
    /// </summary>
    [XmlType(TypeName = "EPD")]
    public class NeutronEpdMeasurement : BaseEpdMeasurement, INeutronDosemeterMeasurement
    {
        #region IGammaDosemeterMeasurement

        /// <summary>
        /// Order values -10 through -5 fix the relative sequence of the six dose and dose-rate
        /// properties.
        /// </summary>
        [Order(-10)]
        [UnitType(typeof(DoseRate))]
        [Display("HpGPlusNDoseRate", typeof(Strings.LocalizedText))]
        public double HpGPlusNDoseRate { get; set; }

        [Order(-9)]
        [UnitType(typeof(Dose))]
        [Display("HpGPlusNDose", typeof(Strings.LocalizedText))]
        public double HpGPlusNDose { get; set; }

        [Order(-8)]
        [UnitType(typeof(DoseRate))]
        [Display("HpGDoseRate", typeof(Strings.LocalizedText))]
        public double HpGDoseRate { get; set; }

        [Order(-7)]
        [UnitType(typeof(Dose))]
        [Display("HpGDose", typeof(Strings.LocalizedText))]
        public double HpGDose { get; set; }

        /// <summary>
        /// This member has no storage of its own. Reading or writing Hp10Dose through the interface
        /// reads or writes HpGPlusNDose. Its display text comes from a different resource class
        /// than the public properties.
        /// </summary>
        [UnitType(typeof(Dose))]
        [Display("Hp10Dose", typeof(SensorTypes.Resources.LocalizedText))]
        double IGammaDosemeterMeasurement.Hp10Dose { get => HpGPlusNDose; set { HpGPlusNDose = value; } }

        /// <summary>
        /// Setting Hp10DoseRate through the interface overwrites HpGPlusNDoseRate.
        /// </summary>
        [UnitType(typeof(DoseRate))]
        [Display("Hp10DoseRate", typeof(SensorTypes.Resources.LocalizedText))]
        double IGammaDosemeterMeasurement.Hp10DoseRate { get => HpGPlusNDoseRate; set { HpGPlusNDoseRate = value; } }

        #endregion

        [Order(-6)]
        [UnitType(typeof(DoseRate))]
        [Display("HpNDoseRate", typeof(Strings.LocalizedText))]
        public double HpNDoseRate { get; set; }

        [Order(-5)]
        [UnitType(typeof(Dose))]
        [Display("HpNDose", typeof(Strings.LocalizedText))]
        public double HpNDose { get; set; }

        /// <summary>
        /// Each alarm flag, latched ones included, carries the Accumulation classification. A
        /// latched flag and its plain flag are set independently, and nothing here keeps them in
        /// step.
        /// </summary>
        [AlarmClassification(AlarmClassification.Accumulation)]
        [Display("HpGDoseRateAlarm", typeof(Strings.LocalizedText))]
        public bool HpGDoseRateAlarm { get; set; }

        [AlarmClassification(AlarmClassification.Accumulation)]
        [Display("HpGDoseRateAlarmLatched", typeof(Strings.LocalizedText))]
        public bool HpGDoseRateAlarmLatched { get; set; }

        [AlarmClassification(AlarmClassification.Accumulation)]
        [Display("HpGDoseAlarm", typeof(Strings.LocalizedText))]
        public bool HpGDoseAlarm { get; set; }

        [AlarmClassification(AlarmClassification.Accumulation)]
        [Display("HpNDoseRateAlarm", typeof(Strings.LocalizedText))]
        public bool HpNDoseRateAlarm { get; set; }

        [AlarmClassification(AlarmClassification.Accumulation)]
        [Display("HpNDoseRateAlarmLatched", typeof(Strings.LocalizedText))]
        public bool HpNDoseRateAlarmLatched { get; set; }

        [AlarmClassification(AlarmClassification.Accumulation)]
        [Display("HpNDoseAlarm", typeof(Strings.LocalizedText))]
        public bool HpNDoseAlarm { get; set; }
    }
}
