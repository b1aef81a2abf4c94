/*
 * Registers the RadEye as one sensor type under a fixed GUID and links it to RadEyeMeasurement.
 * The class attributes link it to RadEyeResult for readings and to RadEyeSettings for
 * configuration.
 */
using QualaNor.SensorTypes.Attributes;
using System;
using Sylenix.CS.Attributes;

namespace QualaNor.SensorTypes.RadEye
{
    /// <summary>
    /// Represents the RadEye hand-held survey meter.
    /// </summary>
    [ResultsType(typeof(RadEyeResult))]
    [SettingsType(typeof(RadEyeSettings))]
    public class RadEyeSensorType : SensorTypeRegistration
    {
        /// <summary>
        /// Built once in the constructor; SensorTypes returns this same array instance on every
        /// call.
        /// </summary>
        private readonly SensorType[] sensorTypes;

        public override SensorType[] SensorTypes { get { return sensorTypes; } }

        public RadEyeSensorType()
        {
            this.sensorTypes = new[]
            {
                new SensorType()
                {
                    // The GUID is a literal, so every instance of this registration reports the
                    // same ID.
                    ID = new Guid("8CD6F12C-EE71-4FD2-8DC2-D762AE3B4D21"),
                    Name = "RadEye",
                    DisplayName = "RadEye",
                    MeasurementType = typeof (RadEyeMeasurement),
                    Type = typeof(RadEyeSensorType)
                }
            };
        }
    }
}
