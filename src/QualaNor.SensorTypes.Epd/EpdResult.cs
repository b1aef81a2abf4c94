/*
 * Describes the outcome of an EPD session: Hp10 and Hp07 total doses, peak rates with optional
 * peak times, and the dose and rate thresholds that applied. Each threshold property carries a
 * ThresholdProperty attribute naming the reading it is compared against, and every rate threshold
 * points at the matching peak rate. The threshold interfaces are implemented explicitly, so code
 * holding an IGammaThresholds or IBetaGammaThresholds reads and writes these same properties under
 * the interface names. Only the alarm, dose-warning and On rate thresholds are mapped, so the Off
 * values are reachable solely through the class.
 */
using System;
using QualaNor.SensorTypes.Epd.Abstractions;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Units;
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Epd;

namespace QualaNor.SensorTypes.Epd
{
    [JSViewModel]
    public class EpdResult : BaseEpdResult, IEpdResult, IBetaGammaThresholds, IGammaThresholds
    {
        [UnitType(typeof(Dose))]
        [Display("Hp10TotalDose", typeof(Resources.LocalizedText))]
        public double Hp10TotalDose { get; set; }

        [UnitType(typeof(DoseRate))]
        [Display("Hp10PeakRate", typeof(Resources.LocalizedText))]
        public double Hp10PeakRate { get; set; }

        /// <summary>
        /// A nullable time lets the result record that no peak time is known, while the peak rate
        /// itself is a plain double.
        /// </summary>
        [Display("Hp10PeakTime", typeof(Resources.LocalizedText))]
        public DateTime? Hp10PeakTime { get; set; }

        [UnitType(typeof(Dose))]
        [Display("Hp07TotalDose", typeof(Strings.LocalizedText))]
        public double Hp07TotalDose { get; set; }

        [UnitType(typeof(DoseRate))]
        [Display("Hp07PeakRate", typeof(Strings.LocalizedText))]
        public double Hp07PeakRate { get; set; }

        [Display("Hp07PeakTime", typeof(Strings.LocalizedText))]
        public DateTime? Hp07PeakTime { get; set; }

        /// <summary>
        /// nameof makes the compiler check that a member named Hp10Dose exists where the attribute
        /// is declared, so renaming it breaks the build instead of silently unpairing this
        /// threshold.
        /// </summary>
        [UnitType(typeof(Dose))]
        [Display("Hp10DoseAlarm", typeof(Resources.LocalizedText))]
        [ThresholdProperty(typeof(EpdResult), nameof(Hp10Dose))]
        public double Hp10DoseAlarm { get; set; }

        /// <summary>
        /// Rate thresholds come in On and Off pairs for both alarm and warning, all compared
        /// against Hp10PeakRate, and only the On values are exposed through IGammaThresholds.
        /// </summary>
        [UnitType(typeof(DoseRate))]
        [Display("Hp10RateOnAlarm", typeof(Strings.LocalizedText))]
        [ThresholdProperty(typeof(EpdResult), nameof(Hp10PeakRate))]
        public double Hp10RateOnAlarm { get; set; }  

        [UnitType(typeof(DoseRate))]
        [Display("Hp10RateOffAlarm", typeof(Strings.LocalizedText))]
        [ThresholdProperty(typeof(EpdResult), nameof(Hp10PeakRate))]
        public double Hp10RateOffAlarm { get; set; }

        [UnitType(typeof(DoseRate))]
        [Display("Hp10RateOnWarning", typeof(Strings.LocalizedText))]
        [ThresholdProperty(typeof(EpdResult), nameof(Hp10PeakRate))]
        public double Hp10RateOnWarning { get; set; }  

        /// <summary>
        /// This Hp10 rate threshold is nullable, unlike the others, so an absent value is distinct
        /// from zero.
        /// </summary>
        [UnitType(typeof(DoseRate))]
        [Display("Hp10RateOffWarning", typeof(Strings.LocalizedText))]
        [ThresholdProperty(typeof(EpdResult), nameof(Hp10PeakRate))]
        public double? Hp10RateOffWarning { get; set; }

        /// <summary>
        /// The Hp07 dose warning and the Hp07 On warning rate are nullable to match the double?
        /// interface members that forward to them.
        /// </summary>
        [UnitType(typeof(Dose))]
        [Display("Hp07DoseWarning", typeof(Resources.LocalizedText))]
        [ThresholdProperty(typeof(EpdResult), nameof(Hp07Dose))]
        public double? Hp07DoseWarning { get; set; }

        [UnitType(typeof(Dose))]
        [Display("Hp07DoseAlarm", typeof(Strings.LocalizedText))]
        [ThresholdProperty(typeof(EpdResult), nameof(Hp07Dose))]
        public double Hp07DoseAlarm { get; set; }

        [UnitType(typeof(DoseRate))]
        [Display("Hp07RateOnAlarm", typeof(Strings.LocalizedText))]
        [ThresholdProperty(typeof(EpdResult), nameof(Hp07PeakRate))]
        public double Hp07RateOnAlarm { get; set; }  

        [UnitType(typeof(DoseRate))]
        [Display("Hp07RateOffAlarm", typeof(Strings.LocalizedText))]
        [ThresholdProperty(typeof(EpdResult), nameof(Hp07PeakRate))]
        public double Hp07RateOffAlarm { get; set; } 

        [UnitType(typeof(DoseRate))]
        [Display("Hp07RateOnWarning", typeof(Strings.LocalizedText))]
        [ThresholdProperty(typeof(EpdResult), nameof(Hp07PeakRate))]
        public double? Hp07RateOnWarning { get; set; }  

        [UnitType(typeof(DoseRate))]
        [Display("Hp07RateOffWarning", typeof(Strings.LocalizedText))]
        [ThresholdProperty(typeof(EpdResult), nameof(Hp07PeakRate))]
        public double Hp07RateOffWarning { get; set; }

        #region IBetaGammaThresholds Implementation

        /// <summary>
        /// Each interface member forwards straight to an auto-property with no conversion, so a
        /// value set through either name reads back unchanged through the other.
        /// </summary>
        double IBetaGammaThresholds.Hp07DoseAlarmThreshold
        {
            get => Hp07DoseAlarm;
            set => Hp07DoseAlarm = value;
        }

        double IBetaGammaThresholds.Hp07DoseRateAlarmThreshold
        {
            // The interface's single rate alarm maps to the On threshold, and Hp07RateOffAlarm has
            // no interface counterpart.
            get => Hp07RateOnAlarm;
            set => Hp07RateOnAlarm = value;
        }

        double? IBetaGammaThresholds.Hp07DoseRateWarningThreshold 
        {
            get => Hp07RateOnWarning;
            set => Hp07RateOnWarning = value;
        }

        double? IBetaGammaThresholds.Hp07DoseWarningThreshold
        {
            get => Hp07DoseWarning;
            set => Hp07DoseWarning = value;
        }

        #endregion

        #region IGammaThresholds Implementation

        /// <summary>
        /// IGammaThresholds has no dose-warning member, so this block maps only the Hp10 dose alarm
        /// and the two On rate thresholds.
        /// </summary>
        double IGammaThresholds.Hp10DoseAlarmThreshold
        {
            get => Hp10DoseAlarm;
            set => Hp10DoseAlarm = value;
        }

        double IGammaThresholds.Hp10DoseRateAlarmThreshold
        {
            get => Hp10RateOnAlarm;
            set => Hp10RateOnAlarm = value;
        }

        double IGammaThresholds.Hp10DoseRateWarningThreshold
        {
            get => Hp10RateOnWarning;
            set => Hp10RateOnWarning = value;
        }

        #endregion
    }
}
