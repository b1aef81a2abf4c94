/*
 * Gives read-only access to a collection of sensor types.
 */
using System.Collections.Generic;
using QualaNor.SensorTypes;

namespace QualaNor.Modules.Reporting.Services
{
    public interface ISensorTypeAccessor
    {
        IReadOnlyCollection<SensorType> SensorTypes { get; }
    }
}
