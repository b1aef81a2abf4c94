/*
 * Hp10 thresholds: an alarm level for dose, and alarm and warning levels for dose rate. None of
 * them are nullable.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.SensorTypes.Resources;

namespace QualaNor.SensorTypes
{
    public interface IGammaThresholds
    {
        double Hp10DoseAlarmThreshold { get; set; }
        double Hp10DoseRateAlarmThreshold { get; set; }
        double Hp10DoseRateWarningThreshold { get; set; }
    }
}
