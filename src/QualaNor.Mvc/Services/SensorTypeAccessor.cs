using Sylenix.CS.Universal.Concurrency;
using QualaNor.SensorTypes;

namespace QualaNor.Mvc.Services {
    /// <summary>
    /// Keeps the built-in sensor types, given once at construction, and the custom sensor types
    /// registered afterwards, keyed by ID.
    /// </summary>
    public class SensorTypeAccessor : ISensorTypeAccessor {
        private readonly IReadOnlyCollection<SensorType> systemSensorTypes;
        private readonly ThreadSafeDictionary<Guid, CustomSensorType> customSensorTypes = new ThreadSafeDictionary<Guid, CustomSensorType>();

        public SensorTypeAccessor(IEnumerable<SensorType> systemSensorTypes) {
            this.systemSensorTypes = systemSensorTypes.ToArray();
        }

        public IReadOnlyCollection<SensorType> SystemSensorTypes => systemSensorTypes;

        /// <summary>
        /// A snapshot of the built-in and custom types, safe to enumerate while types are registered.
        /// </summary>
        public IReadOnlyCollection<SensorType> SensorTypes => systemSensorTypes.Concat(customSensorTypes.Values).ToArray();

        /// <summary>
        /// Matches the name or type name, ignoring case; a null or empty name finds nothing.
        /// </summary>
        public SensorType? FindByName(string sensorTypeName) {
            if (string.IsNullOrEmpty(sensorTypeName)) {
                return null;
            }
            return SensorTypes.FirstOrDefault(m => string.Equals(m.Name, sensorTypeName, StringComparison.OrdinalIgnoreCase)
                || string.Equals(m.TypeName, sensorTypeName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Adds the custom type, or replaces the one registered with the same ID.
        /// </summary>
        public void RegisterCustomSensorType(CustomSensorType sensorType) {
            customSensorTypes[sensorType.ID] = sensorType;
        }
    }
}
