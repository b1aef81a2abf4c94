/*
 * Read-only status and wearer details of an EPD result, with a writable Hp10 dose and an optional
 * Hp07 dose.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Resources;

namespace QualaNor.SensorTypes
{
    public interface IEpdResult : ISensorResult
    {
        bool IsAlarmed { get; }
        bool IsIssued { get; }
        string WearerName { get; }
        string WearerId { get; }
        bool IsTelemetryEnabled { get; }
        double Hp10Dose { get; set; }
        double? Hp07Dose { get; set; }
    }
}
