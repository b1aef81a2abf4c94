/*
 * Adds Hp07 dose and dose-rate thresholds to the gamma ones. Alarm levels are required; warning
 * levels may be null.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.SensorTypes.Resources;

namespace QualaNor.SensorTypes
{
    public interface IBetaGammaThresholds : IGammaThresholds
    {
        double Hp07DoseAlarmThreshold { get; set; }
        double Hp07DoseRateAlarmThreshold { get; set; }
        double? Hp07DoseWarningThreshold { get; set; }
        double? Hp07DoseRateWarningThreshold { get; set; }
    }
}
