/*
 * Registers the air sampler as one sensor type, linking its fixed identifier and name to
 * AirSamplerMeasurement as its record type.
 */
using System;
using QualaNor.Providers;

namespace QualaNor.SensorTypes.AirSampler
{
    public class AirSamplerSensorType : SensorTypeRegistration
    {
        private readonly SensorType[] sensorTypes;

        public override SensorType[] SensorTypes { get { return sensorTypes; } }

        public AirSamplerSensorType()
        {
            // Built once per instance, so every read of SensorTypes returns this same array.
            sensorTypes = new[]
            {
                new SensorType
                {
                    ID = new Guid("E83EBD1E-4C18-47EA-8962-450292095D72"), 
                    Name = "AirSampler", 
                    DisplayName = "Air Sampler", 
                    MeasurementType = typeof(AirSamplerMeasurement), 
                    Type = typeof(AirSamplerSensorType)
                }
            };
        }
    }

}
