/*
 * Registers one sensor type, linking a fixed GUID and names to the heart rate measurement class;
 * SensorTypes returns the array built in the constructor.
 */
using System;

namespace QualaNor.SensorTypes.HeartRateMonitor
{
    public class HeartRateMonitorSensorType : SensorTypeRegistration
    {
        readonly SensorType[] sensorTypes;
        public override SensorType[] SensorTypes { get { return sensorTypes; } }

        public HeartRateMonitorSensorType()
        {
            // Type refers back to this registration class; MeasurementType names the reading
            // class.
            SensorType[] sensorTypeArr = { 
                new SensorType { ID = new Guid("CD55AAFD-5D8D-41D8-8C4F-85180E444F92"), Name = "HeartRateMonitor", DisplayName = "Heart Rate Monitor",
                    MeasurementType = typeof(HeartRateMonitorMeasurement), Type = typeof(HeartRateMonitorSensorType) },
            };

            sensorTypes = sensorTypeArr;
        }
    }
}
