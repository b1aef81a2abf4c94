using System;

namespace QualaNor.SensorTypes.EpVehicle
{
    /// <summary>
    /// Represents an emergency-preparedness vehicle: two RadEye meters (closed and open) and up to three crew dosemeters
    /// reported as one sensor.
    /// </summary>
    public class EpVehicleSensorType : SensorTypeRegistration
    {
        private readonly SensorType[] sensorTypes;

        public override SensorType[] SensorTypes { get { return sensorTypes; } }

        public EpVehicleSensorType()
        {
            this.sensorTypes = new[]
            {
                new SensorType()
                {
                    ID = new Guid("70E4F8EE-7C4A-4CDE-A711-B067573F34C9"),
                    Name = "EpVehicle",
                    DisplayName = "EP Vehicle",
                    MeasurementType = typeof(EpVehicleMeasurement),
                    Type = typeof(EpVehicleSensorType)
                }
            };
        }
    }
}
