/*
 * Registers the ARM-1000 as a single sensor type, tying a fixed ID, internal name and display name
 * to Arm1000Measurement as its reading type.
 */
using Sylenix.CS;
using System;

namespace QualaNor.SensorTypes.Arm1000
{
    public class Arm1000SensorType : SensorTypeRegistration
    {
        private readonly SensorType[] sensorTypes;

        /// <summary>
        /// Each instance builds its one-element array once, in the constructor.
        /// </summary>
        public Arm1000SensorType()
        {
            sensorTypes = new[]
            {
                new SensorType
                {
                    ID = new Guid("69c53717-491d-42e7-9def-3b22bb4a7848"),
                    Name = "ARM1000",
                    DisplayName = "ARM-1000",
                    MeasurementType = typeof (Arm1000Measurement),
                    Type = typeof (Arm1000SensorType),
                }
            };
        }

        /// <summary>
        /// The same array instance is returned on every read, so callers share it.
        /// </summary>
        public override SensorType[] SensorTypes
        {
            get { return sensorTypes; }
        }
    }
}
