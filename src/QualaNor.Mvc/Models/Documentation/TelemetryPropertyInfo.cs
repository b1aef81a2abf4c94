/*
 * Telemetry flavour of ApiPropertyInfo, adding nothing of its own.
 */
using System.Reflection;
using Sylenix.CS.Attributes;
using QualaNor.Mvc.Models.Documentation.Abstractions;

namespace QualaNor.Mvc.Models.Documentation
{
    [JSViewModel]
    public class TelemetryPropertyInfo : ApiPropertyInfo
    {
        public TelemetryPropertyInfo(PropertyInfo property) : base(property)
        {
        }
    }
}
