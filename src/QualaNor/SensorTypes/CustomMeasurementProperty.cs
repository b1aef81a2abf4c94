/*
 * Describes one user-defined measurement field: a key name, a display name, its value type and
 * unit type, and an integer order. The value type and unit type are held as names in strings
 * rather than as Type objects, so the description serializes to JSON as plain text.
 */
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal;
using QualaNor.Providers;
using QualaNor.SensorTypes.Resources;
using QualaNor.SensorTypes.Units;

namespace QualaNor.SensorTypes
{
    [JSViewModel]
    [Display(ResourceType = typeof(LocalizedText), Name = nameof(CustomMeasurementProperty))]
    public class CustomMeasurementProperty
    {
        [Display(ResourceType = typeof(LocalizedText), Name = "CustomMeasurementProperty_Name")]
        public string Name { get; set; }

        [Display(ResourceType = typeof(LocalizedText), Name = "CustomMeasurementProperty_DisplayName")]
        public string DisplayName { get; set; }

        [Display(ResourceType = typeof(LocalizedText), Name = "CustomMeasurementProperty_TypeName")]
        public string TypeName { get; set; }

        [Display(ResourceType = typeof(LocalizedText), Name = "CustomMeasurementProperty_UnitTypeName")]
        public string UnitTypeName { get; set; }

        [Display(ResourceType = typeof(LocalizedText), Name = "CustomMeasurementProperty_Order")]
        public int Order { get; set; }
    }
}
