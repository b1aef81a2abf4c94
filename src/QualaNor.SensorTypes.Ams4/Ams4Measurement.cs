/*
 * Defines the record of readings and status flags for one AMS4 measurement, extending the shared
 * Measurement base; Ams4SensorType names this class as the measurement type for AMS4. Each
 * property is plain settable state with attributes: a display-name key taken from the
 * LocalizedText resources, a unit type on most numeric readings, and an alarm classification on
 * each boolean flag. The class holds no logic, so the code that fills it and reads these
 * attributes gives the values their meaning.
 */
using Sylenix.CS.Attributes;
using QualaNor.Providers;
using QualaNor.SensorTypes.Ams4.Resources;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Units;
using static QualaNor.SensorTypes.Ams4.Resources.LocalizedText;

namespace QualaNor.SensorTypes.Ams4
{
    public class Ams4Measurement : Measurement
    {
        /// <summary>
        /// Display keys are built with nameof against the statically imported LocalizedText
        /// members, so renaming or removing a resource entry breaks the build instead of leaving a
        /// missing label. The slow and fast alarm concentrations share the
        /// RadioactivityConcentration unit type with the two minimum detectable concentrations
        /// below.
        /// </summary>
        [UnitType(typeof(RadioactivityConcentration))]
        [Display(nameof(Ams4Measurement_SlowAlarmConcentration), typeof(LocalizedText))]
        public double SlowAlarmConcentration { get; set; }

        /// <summary>
        /// Stored as a bare double with no unit attribute, like DacHours and StackReleaseRate
        /// further down.
        /// </summary>
        [Display(nameof(Ams4Measurement_FractionofDac), typeof(LocalizedText))]
        public double FractionofDac { get; set; }

        [UnitType(typeof(Volume))]
        [Display(nameof(Ams4Measurement_TotalFlowVolume), typeof(LocalizedText))]
        public double TotalFlowVolume { get; set; }

        [UnitType(typeof(FlowRate))]
        [Display(nameof(Ams4Measurement_CurrentFlowRate), typeof(LocalizedText))]
        public double CurrentFlowRate { get; set; }

        [UnitType(typeof(RadioactivityConcentration))]
        [Display(nameof(Ams4Measurement_FastAlarmConcentration), typeof(LocalizedText))]
        public double FastAlarmConcentration { get; set; }

        /// <summary>
        /// NetBeta and MinBetaDetectableCountRate both use CountRate, so the measured beta value
        /// and its detection floor are in the same unit.
        /// </summary>
        [UnitType(typeof(CountRate))]
        [Display(nameof(Ams4Measurement_NetBeta), typeof(LocalizedText))]
        public double NetBeta { get; set; }

        [UnitType(typeof(RadioactivityConcentration))]
        [Display(nameof(Ams4Measurement_MinSlowDetectableConcentration), typeof(LocalizedText))]
        public double MinSlowDetectableConcentration { get; set; }

        [UnitType(typeof(RadioactivityConcentration))]
        [Display(nameof(Ams4Measurement_MinFastDetectableConcentration), typeof(LocalizedText))]
        public double MinFastDetectableConcentration { get; set; }

        [UnitType(typeof(CountRate))]
        [Display(nameof(Ams4Measurement_MinBetaDetectableCountRate), typeof(LocalizedText))]
        public double MinBetaDetectableCountRate { get; set; }

        [Display(nameof(Ams4Measurement_DacHours), typeof(LocalizedText))]
        public double DacHours { get; set; }

        [Display(nameof(Ams4Measurement_StackReleaseRate), typeof(LocalizedText))]
        public double StackReleaseRate { get; set; }

        /// <summary>
        /// This is the only reading that is not a double. It is an unsigned whole number with a
        /// fixed unit string rather than a UnitType, so it cannot hold a negative or fractional
        /// value.
        /// </summary>
        [Units("min", 0)]
        [Display(nameof(Ams4Measurement_TotalElapsedTime), typeof(LocalizedText))]
        public uint TotalElapsedTime { get; set; }

        /// <summary>
        /// The six flags from here through FilterDoorOpenFailAlarm are classified Failure. Every
        /// boolean in the class carries exactly one AlarmClassification, and each setter stores its
        /// value as given without looking at any other flag.
        /// </summary>
        [AlarmClassification(AlarmClassification.Failure)]
        [Display(nameof(Ams4Measurement_DetectorFailAlarm), typeof(LocalizedText))]
        public bool DetectorFailAlarm { get; set; }

        [AlarmClassification(AlarmClassification.Failure)]
        [Display(nameof(Ams4Measurement_FlowFailLowAlarm), typeof(LocalizedText))]
        public bool FlowFailLowAlarm { get; set; }

        [AlarmClassification(AlarmClassification.Failure)]
        [Display(nameof(Ams4Measurement_FlowFailHighAlarm), typeof(LocalizedText))]
        public bool FlowFailHighAlarm { get; set; }

        [AlarmClassification(AlarmClassification.Failure)]
        [Display(nameof(Ams4Measurement_BetaFailLowAlarm), typeof(LocalizedText))]
        public bool BetaFailLowAlarm { get; set; }

        [AlarmClassification(AlarmClassification.Failure)]
        [Display(nameof(Ams4Measurement_BetaFailHighAlarm), typeof(LocalizedText))]
        public bool BetaFailHighAlarm { get; set; }

        [AlarmClassification(AlarmClassification.Failure)]
        [Display(nameof(Ams4Measurement_FilterDoorOpenFailAlarm), typeof(LocalizedText))]
        public bool FilterDoorOpenFailAlarm { get; set; }

        /// <summary>
        /// CalibrateModeAlarm is classified Warning, not Failure or Alarm, and sits between the
        /// failure group above and the alarm group below.
        /// </summary>
        [AlarmClassification(AlarmClassification.Warning)]
        [Display(nameof(Ams4Measurement_CalibrateModeAlarm), typeof(LocalizedText))]
        public bool CalibrateModeAlarm { get; set; }

        [AlarmClassification(AlarmClassification.Alarm)]
        [Display(nameof(Ams4Measurement_MeasuringFastAlarm), typeof(LocalizedText))]
        public bool MeasuringFastAlarm { get; set; }

        [AlarmClassification(AlarmClassification.Alarm)]
        [Display(nameof(Ams4Measurement_MeasuringBetaNetCountAlarm), typeof(LocalizedText))]
        public bool MeasuringBetaNetCountAlarm { get; set; }

        [AlarmClassification(AlarmClassification.Alarm)]
        [Display(nameof(Ams4Measurement_MeasuringSlowAlarm), typeof(LocalizedText))]
        public bool MeasuringSlowAlarm { get; set; }

        [AlarmClassification(AlarmClassification.Alarm)]
        [Display(nameof(Ams4Measurement_FastMdcOkAlarm), typeof(LocalizedText))]
        public bool FastMdcOkAlarm { get; set; }

        /// <summary>
        /// This flag, SlowMdcOkAlarm and FilterDoorOpenAlarm are classified Warning. The filter
        /// door also has a separate Failure-class flag above, and the two can be set independently.
        /// </summary>
        [AlarmClassification(AlarmClassification.Warning)]
        [Display(nameof(Ams4Measurement_BetaMinimumDetectableNetCountRateOkAlarm), typeof(LocalizedText))]
        public bool BetaMinimumDetectableNetCountRateOkAlarm { get; set; }

        [AlarmClassification(AlarmClassification.Warning)]
        [Display(nameof(Ams4Measurement_SlowMdcOkAlarm), typeof(LocalizedText))]
        public bool SlowMdcOkAlarm { get; set; }

        [AlarmClassification(AlarmClassification.Warning)]
        [Display(nameof(Ams4Measurement_FilterDoorOpenAlarm), typeof(LocalizedText))]
        public bool FilterDoorOpenAlarm { get; set; }

        /// <summary>
        /// The five DetectedAlarm flags from here down are all classified Alarm.
        /// </summary>
        [AlarmClassification(AlarmClassification.Alarm)]
        [Display(nameof(Ams4Measurement_FastAlarmDetectedAlarm), typeof(LocalizedText))]
        public bool FastAlarmDetectedAlarm { get; set; }

        [AlarmClassification(AlarmClassification.Alarm)]
        [Display(nameof(Ams4Measurement_BetaAlarmDetectedAlarm), typeof(LocalizedText))]
        public bool BetaAlarmDetectedAlarm { get; set; }

        [AlarmClassification(AlarmClassification.Alarm)]
        [Display(nameof(Ams4Measurement_SlowAlarmDetectedAlarm), typeof(LocalizedText))]
        public bool SlowAlarmDetectedAlarm { get; set; }

        [AlarmClassification(AlarmClassification.Alarm)]
        [Display(nameof(Ams4Measurement_ReleaseRateAlarmDetectedAlarm), typeof(LocalizedText))]
        public bool ReleaseRateAlarmDetectedAlarm { get; set; }

        [AlarmClassification(AlarmClassification.Alarm)]
        [Display(nameof(Ams4Measurement_DacHourAlarmDetectedAlarm), typeof(LocalizedText))]
        public bool DacHourAlarmDetectedAlarm { get; set; }

        /// <summary>
        /// This is the only flag classified None, so it has a display name but falls outside the
        /// Failure, Warning and Alarm groups.
        /// </summary>
        [AlarmClassification(AlarmClassification.None)]
        [Display(nameof(Ams4Measurement_AudibleAlarmActiveAlarm), typeof(LocalizedText))]
        public bool AudibleAlarmActiveAlarm { get; set; }
    }
}
