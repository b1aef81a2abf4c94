/*
 * Picks which sensor types to seed. It drops the EpVehicle sensor type and custom sensor types,
 * and a license can narrow the rest by name.
 */
using QualaNor.Core.Authentication;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.EpVehicle;

namespace QualaNor.Seeding.Extensions;

internal static class SensorTypeAccessorExtensions
{
    private static readonly SensorType EP_VEHICLE_SENSOR_TYPE = new EpVehicleSensorType().SensorTypes.Single();

    internal static IEnumerable<SensorType> GetSeededSensorTypes(this ISensorTypeAccessor sensorTypeAccessor, LicenseInfo license = null!)
    {
        // A null license, LicenseInfo.None or a null LimitToSensorTypes lets every remaining type
        // through. The query is deferred, so it is re-evaluated on each enumeration.
        var sensorTypes = sensorTypeAccessor.SensorTypes
            .Where(sensorType => 
                sensorType.ID != EP_VEHICLE_SENSOR_TYPE.ID &&
                sensorType is not CustomSensorType &&
                (license is null ||
                 license == LicenseInfo.None ||
                 license.LimitToSensorTypes is null ||
                 license.LimitToSensorTypes.Contains(sensorType.Name)));
        return sensorTypes;
    }
}
