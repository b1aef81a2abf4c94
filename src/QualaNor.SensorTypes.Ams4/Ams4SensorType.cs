/*
 * Registers AMS4 as a sensor type through a single SensorType entry that ties a fixed ID, name and
 * display name to Ams4Measurement as its measurement type and to this class.
 */
namespace QualaNor.SensorTypes.Ams4
{
    public class Ams4SensorType : SensorTypeRegistration
    {
        private readonly SensorType[] sensorTypes = new[]
        {
            new SensorType
            {
                ID = new System.Guid("47d4dd95-8e27-42ac-bd1a-2f278dbebbcd"),
                Name = "Ams4",
                DisplayName = "AMS4",
                MeasurementType = typeof (Ams4Measurement),
                Type = typeof (Ams4SensorType)

            }
        };

        public override SensorType[] SensorTypes => this.sensorTypes;
    }
}
