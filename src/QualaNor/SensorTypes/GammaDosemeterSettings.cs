/*
 * Gamma dosemeter settings hold the thresholds for Hp10 dose and dose rate. Each is linked by
 * ThresholdProperty to the matching GammaDosemeterMeasurement property and has a display Order
 * from -5 to -2. The constructor fills the defaults that the beta-gamma settings scale for Hp07.
 */
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Providers;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Resources;
using QualaNor.SensorTypes.Units;

namespace QualaNor.SensorTypes
{
    public abstract class GammaDosemeterSettings : SensorSettings, IGammaThresholds
    {
        public GammaDosemeterSettings()
        {
            // The defaults are a dose alarm of 10 and a dose-rate warning and alarm of 20 each,
            // and Hp10DoseWarningThreshold is left null. BetaGammaDosemeterSettings multiplies
            // these values, so changing them also changes its Hp07 defaults.
            this.Hp10DoseAlarmThreshold = 10;
            this.Hp10DoseRateWarningThreshold = 20;
            this.Hp10DoseRateAlarmThreshold = 20;
        }

        [UnitType(typeof(Dose))]
        [Display(ResourceType = typeof(LocalizedText), Name = nameof(Hp10DoseAlarmThreshold))]
        [ThresholdProperty(typeof(GammaDosemeterMeasurement), nameof(GammaDosemeterMeasurement.Hp10Dose))]
        [Order(-5)]
        public double Hp10DoseAlarmThreshold { get; set; }

        [UnitType(typeof(DoseRate))]
        [Display(ResourceType = typeof(LocalizedText), Name = nameof(Hp10DoseRateWarningThreshold))]
        [ThresholdProperty(typeof(GammaDosemeterMeasurement), nameof(GammaDosemeterMeasurement.Hp10DoseRate), Order = 0)]
        [Order(-4)]
        public double Hp10DoseRateWarningThreshold { get; set; }

        [UnitType(typeof(DoseRate))]
        [Display(ResourceType = typeof(LocalizedText), Name = nameof(Hp10DoseRateAlarmThreshold))]
        [ThresholdProperty(typeof(GammaDosemeterMeasurement), nameof(GammaDosemeterMeasurement.Hp10DoseRate), Order = 1)]
        [Order(-3)]
        public double Hp10DoseRateAlarmThreshold { get; set; }

        /// <summary>
        /// Declared last but given Order -2, so it ranks after the rate thresholds wherever Order
        /// is used for sorting.
        /// </summary>
        [UnitType(typeof(Dose))]
        [Display(ResourceType = typeof(LocalizedText), Name = nameof(Hp10DoseWarningThreshold))]
        [ThresholdProperty(typeof(GammaDosemeterMeasurement), nameof(GammaDosemeterMeasurement.Hp10Dose))]
        [Order(-2)]
        public double? Hp10DoseWarningThreshold { get; set; }
    }
}
