/*
 * Beta-gamma settings add Hp07 dose and dose-rate thresholds beside the Hp10 ones inherited from
 * the gamma settings. Through ThresholdProperty, each threshold names the measurement property it
 * applies to. The Hp07 defaults are derived from the Hp10 defaults.
 */
using Sylenix.CS.Attributes;
using QualaNor.Providers;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Resources;
using QualaNor.SensorTypes.Units;

namespace QualaNor.SensorTypes
{
    public abstract class BetaGammaDosemeterSettings : GammaDosemeterSettings, IBetaGammaThresholds
    {
        public BetaGammaDosemeterSettings()
        {
            const int hp07ToHp10ThresholdMultiplier = 5; //for backwards compatability

            // The base constructor runs first, so the Hp10 defaults are already set: dose alarm 10
            // × 5 = 50, dose-rate warning and alarm 20 × 5 = 100 each. The unset Hp10 dose warning
            // stays null, because null × 5 is null for a double?.
            this.Hp07DoseAlarmThreshold = this.Hp10DoseAlarmThreshold * hp07ToHp10ThresholdMultiplier;
            this.Hp07DoseWarningThreshold = this.Hp10DoseWarningThreshold * hp07ToHp10ThresholdMultiplier;
            this.Hp07DoseRateWarningThreshold = this.Hp10DoseRateWarningThreshold * hp07ToHp10ThresholdMultiplier;
            this.Hp07DoseRateAlarmThreshold = this.Hp10DoseRateAlarmThreshold * hp07ToHp10ThresholdMultiplier;
        }

        [UnitType(typeof(Dose))]
        [Display(ResourceType = typeof(LocalizedText), Name = nameof(Hp07DoseAlarmThreshold))]
        [ThresholdProperty(typeof(BetaGammaDosemeterMeasurement), nameof(BetaGammaDosemeterMeasurement.Hp07Dose))]
        public double Hp07DoseAlarmThreshold { get; set; }

        [UnitType(typeof(Dose))]
        [Display(ResourceType = typeof(LocalizedText), Name = nameof(Hp07DoseWarningThreshold))]
        [ThresholdProperty(typeof(BetaGammaDosemeterMeasurement), nameof(BetaGammaDosemeterMeasurement.Hp07Dose))]
        public double? Hp07DoseWarningThreshold { get; set; }

        /// <summary>
        /// Order 0 and 1 set apart the two thresholds tied to Hp07DoseRate, with the warning before
        /// the alarm.
        /// </summary>
        [UnitType(typeof(DoseRate))]
        [Display(ResourceType = typeof(LocalizedText), Name = nameof(Hp07DoseRateWarningThreshold))]
        [ThresholdProperty(typeof(BetaGammaDosemeterMeasurement), nameof(BetaGammaDosemeterMeasurement.Hp07DoseRate), Order = 0)]
        public double? Hp07DoseRateWarningThreshold { get; set; }

        [UnitType(typeof(DoseRate))]
        [Display(ResourceType = typeof(LocalizedText), Name = nameof(Hp07DoseRateAlarmThreshold))]
        [ThresholdProperty(typeof(BetaGammaDosemeterMeasurement), nameof(BetaGammaDosemeterMeasurement.Hp07DoseRate), Order = 1)]
        public double Hp07DoseRateAlarmThreshold { get; set; }
    }
}
