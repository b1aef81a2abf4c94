/*
 * Gives read-only SystemSensorTypes and SensorTypes, a lookup by name whose nullable result allows
 * for no match, and registration of a CustomSensorType.
 */
using System.Collections.Generic;

namespace QualaNor.SensorTypes;

public interface ISensorTypeAccessor
{
    IReadOnlyCollection<SensorType> SystemSensorTypes { get; }

    IReadOnlyCollection<SensorType> SensorTypes { get; }

    SensorType? FindByName(string sensorTypeName);

    void RegisterCustomSensorType(CustomSensorType sensorType);
}
