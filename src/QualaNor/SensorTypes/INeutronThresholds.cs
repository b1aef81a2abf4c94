/*
 * On top of the gamma Hp10 set, adds a dose alarm threshold, a dose-rate alarm threshold and a
 * dose-rate warning threshold for each of the G, N and G-plus-N quantities.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.SensorTypes.Resources;

namespace QualaNor.SensorTypes
{
    public interface INeutronThresholds : IGammaThresholds
    {
        double HpGPlusNDoseAlarmThreshold { get; set; }
        double HpGPlusNDoseRateAlarmThreshold { get; set; }
        double HpGPlusNDoseRateWarningThreshold { get; set; }
        double HpNDoseAlarmThreshold { get; set; }
        double HpNDoseRateAlarmThreshold { get; set; }
        double HpNDoseRateWarningThreshold { get; set; }
        double HpGDoseAlarmThreshold { get; set; }
        double HpGDoseRateAlarmThreshold { get; set; }
        double HpGDoseRateWarningThreshold { get; set; }
    }
}
