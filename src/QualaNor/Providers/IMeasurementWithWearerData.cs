/*
 * Wearer name plus Hp10 dose-rate warning and alarm thresholds for a measurement; either threshold
 * may be null.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Resources;
using System.Runtime.CompilerServices;

namespace QualaNor.Providers
{
    public interface IMeasurementWithWearerData
    {
        string WearerName { get; set; }
        double? Hp10DoseRateWarningThreshold { get; set; }
        double? Hp10DoseRateAlarmThreshold { get; set; }
    }
}
