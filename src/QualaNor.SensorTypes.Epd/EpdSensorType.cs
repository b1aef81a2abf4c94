/*
 * Registers the EPD sensor type as one SensorType descriptor with a fixed ID that names
 * EpdMeasurement as its measurement class, while the class attributes link it to EpdResult and
 * EpdSettings.
 */
using System;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Attributes;

namespace QualaNor.SensorTypes.Epd
{
    [ResultsType(typeof(EpdResult))]
    [SettingsType(typeof(EpdSettings))]
    public class EpdSensorType : SensorTypeRegistration
    {
        private readonly SensorType[] sensorTypes = new[]
        {
            new SensorType
            {
                ID = new Guid("7D7D09D3-256A-4C15-9318-F86BEA6AE1F0"),
                Name = "EPD",
                DisplayName = "Brimerel EPD",
                MeasurementType = typeof(EpdMeasurement),
                Type = typeof(EpdSensorType),
                IsAutoTrimEnabled = true
            }
        };

        /// <summary>
        /// Returns the same array instance on every call.
        /// </summary>
        public override SensorType[] SensorTypes => sensorTypes;
    }
}
