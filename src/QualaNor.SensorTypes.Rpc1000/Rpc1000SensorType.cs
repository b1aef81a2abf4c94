/*
 * Registers a single sensor type whose measurements use Rpc1000Measurement, building the array
 * once in the constructor and returning that same array from the overridden SensorTypes property.
 */
using System;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes.Ams4;

namespace QualaNor.SensorTypes.Rpc1000
{
    public class Rpc1000SensorType : SensorTypeRegistration {
        private readonly SensorType [] sensorTypes;

        public override SensorType [] SensorTypes => sensorTypes;


        public Rpc1000SensorType () : base () {
            this.sensorTypes = new [] {
                new SensorType {
                    // A literal GUID, so the ID is identical on every run rather than newly
                    // generated.
                    ID = new Guid ("0a326b8e-07b0-4b48-9aa3-e10b54d07969"),
                    Name = "Rpc1000",
                    DisplayName = "RPC-1000",
                    MeasurementType = typeof (Rpc1000Measurement),
                    Type = typeof (Rpc1000SensorType)
                }
            };
        }
    }
}
