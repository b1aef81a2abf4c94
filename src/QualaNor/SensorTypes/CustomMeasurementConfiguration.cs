/*
 * Holds the list of extra measurement properties for a custom sensor type; CustomSensorType stores
 * it as JSON, so the shape of this object is what gets serialized.
 */
using Sylenix.CS.Attributes;
using QualaNor.Providers;
using QualaNor.SensorTypes.Resources;
using System.Collections.Generic;

namespace QualaNor.SensorTypes
{
    [JSViewModel]
    [Display(ResourceType = typeof(LocalizedText), Name = nameof(CustomMeasurementConfiguration))]
    public class CustomMeasurementConfiguration
    {
        [Display(ResourceType = typeof(LocalizedText), Name = "CustomSensorType_CustomMeasurementProperties")]
        public ICollection<CustomMeasurementProperty> CustomMeasurementProperties { get; set; }
    }
}
