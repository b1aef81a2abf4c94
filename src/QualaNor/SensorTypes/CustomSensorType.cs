/*
 * Sensor type configured at runtime. Every instance reports typeof(CustomSensorType) as its Type,
 * so TypeName returns the user-set Name to tell custom types apart. Its measurement layout lives
 * in a configuration backed by JSON.
 */
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Providers;
using QualaNor.SensorTypes.Resources;
using System;

namespace QualaNor.SensorTypes
{
    [JSViewModel]
    [Display(ResourceType = typeof(LocalizedText), Name = nameof(CustomSensorType))]
    [CollectionDisplay(ResourceType = typeof(LocalizedText), Name = "CustomSensorTypes")]
    public class CustomSensorType : SensorType
    {
        [Display(ResourceType = typeof(LocalizedText), Name = "SensorType_Type")]
        public override Type Type => typeof(CustomSensorType);

        [Display(ResourceType = typeof(LocalizedText), Name = "SensorType_TypeName")]
        public override string TypeName => this.Name;

        [JsonIgnore]
        [Display(ResourceType = typeof(LocalizedText), Name = nameof(CustomMeasurementConfiguration))]
        public virtual CustomMeasurementConfiguration CustomMeasurementConfiguration { get; set; }

        /// <summary>
        /// The getter serializes the current configuration on each read, and the setter replaces it
        /// with a newly deserialized object. The object property is JsonIgnore'd, so this string is
        /// the form the configuration takes in JSON.
        /// </summary>
        public string CustomMeasurementConfigurationJSON
        {
            get { return JsonConvert.SerializeObject(this.CustomMeasurementConfiguration); }
            set { this.CustomMeasurementConfiguration = JsonConvert.DeserializeObject<CustomMeasurementConfiguration>(value); }
        }
    }
}
