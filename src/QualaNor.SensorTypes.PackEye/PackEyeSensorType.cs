/*
 * Registers the PackEye sensor type by building one SensorType entry that ties a fixed GUID and
 * name to PackEyeMeasurement and back to this registration class.
 */
using QualaNor.SensorTypes.Attributes;
using QualaNor.Providers;
using System;

namespace QualaNor.SensorTypes.PackEye
{
    public class PackEyeSensorType : SensorTypeRegistration
    {
        #region Fields
        
        private readonly SensorType[] sensorTypes;

        #endregion

        #region Construction

        public PackEyeSensorType() : base()
        {
            // The ID is parsed from a constant string, so every instance produces the same GUID
            // for this sensor type.
            this.sensorTypes = new SensorType[]
            {
                new SensorType
                {
                    ID = Guid.Parse("2cf88860-962a-41ca-a137-c0e7b3da658d"),
                    Name = "PackEye",
                    DisplayName = "PackEye",
                    MeasurementType = typeof(PackEyeMeasurement),
                    Type = typeof(PackEyeSensorType),
                }
            };
        }

        #endregion

        #region SensorTypeRegistration members

        /// <summary>
        /// Returns the field itself, so callers share the single array built in the constructor.
        /// </summary>
        public override SensorType[] SensorTypes => this.sensorTypes;

        #endregion
        
    }
}
