/*
 * Registers the BioHarness sensor by exposing one SensorType that ties a fixed GUID and names to
 * BioHarnessMeasurement.
 */
using QualaNor.SensorTypes;
using System;

namespace QualaNor.SensorTypes.BioHarness
{
    public class BioHarnessSensorType : SensorTypeRegistration
    {
        readonly SensorType[] sensorTypes;
        public override SensorType[] SensorTypes => sensorTypes;

        public BioHarnessSensorType()
        {
            // Built once in the constructor, so SensorTypes returns the same array instance on
            // every call.
            sensorTypes = new SensorType[] {
                new SensorType() {
                    ID = new Guid("64EFB190-666E-4B42-A948-A1CE8E2D514A"),
                    Name = "BioHarness",
                    DisplayName = "BioHarness",
                    MeasurementType = typeof(BioHarnessMeasurement),
                    Type = typeof(BioHarnessSensorType)
                }
            };
        }
    }
}
