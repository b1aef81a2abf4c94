/*
 * Registers a single WAM500 sensor type, linking a fixed identifier to Wam500Measurement and to
 * this registration class.
 */
using System;

namespace QualaNor.SensorTypes.Wam500
{
    public class Wam500SensorType : SensorTypeRegistration
    {
        private readonly SensorType[] sensorTypes;

        public override SensorType[] SensorTypes => sensorTypes;

        public Wam500SensorType()
        {
            // The array is built once per instance, and SensorTypes returns that same array on
            // each call.
            sensorTypes = new SensorType[]
            {
                new SensorType
                {
                    ID = Guid.Parse("A7729BFA-8953-4BD4-9070-A9467264CE2C"),
                    Name = "WAM500",
                    DisplayName = "WAM500",
                    MeasurementType = typeof(Wam500Measurement),
                    Type = typeof(Wam500SensorType)
                }
            };
        }
    }
}
