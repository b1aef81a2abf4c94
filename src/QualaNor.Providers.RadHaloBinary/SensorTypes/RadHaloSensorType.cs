/*
 * Registers the single RadHalo sensor type, tying its fixed ID to RadHaloMeasurement and to this
 * class. The array is built once in the constructor, and SensorTypes returns that same array.
 */
using System;

namespace QualaNor.SensorTypes.RadHalo
{
    /// <summary>
    /// Represents the RadHalo radionuclide identifier.
    /// </summary>
    public class RadHaloSensorType : SensorTypeRegistration
    {
        private readonly SensorType[] sensorTypes;

        public override SensorType[] SensorTypes { get { return sensorTypes; } }

        public RadHaloSensorType()
        {
            this.sensorTypes = new[]
            {
                new SensorType()
                {
                    // A constant, so every instance registers the same ID.
                    ID = new Guid("EBE2AF88-0FE9-4735-8A02-D8493B640FE1"),
                    Name = "RadHalo",
                    DisplayName = "RadHalo",
                    MeasurementType = typeof(RadHaloMeasurement),
                    Type = typeof(RadHaloSensorType)
                }
            };
        }
    }
}
