/*
 * Holds one row of the telemetry session index: a session paired with its zone, which may be
 * absent.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.Session.Controllers;

[JSViewModel]
public class TelemetrySessionIndexRowViewModel
{
    #region Properties

    public TelemetrySession TelemetrySession { get; set; }
    public Zone? Zone { get; set; }

    #endregion
}
