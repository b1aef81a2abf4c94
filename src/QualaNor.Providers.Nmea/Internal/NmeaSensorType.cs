/*
 * Registers a single sensor type that links the NMEA name to NmeaMeasurement as its measurement
 * type. The provider fetches it with Single(), which requires exactly one entry here.
 */
using System;
using QualaNor.SensorTypes;

namespace QualaNor.Providers.Nmea.Internal
{
	internal class NmeaSensorType : SensorTypeRegistration
	{
		private readonly SensorType[] sensorTypes =
		{
			new SensorType
			{
				ID              = new Guid("D7DA7DCE-1395-4DF3-A811-1BAAED35341D"),
				Name            = "NMEA",
				DisplayName     = "NMEA (GPS)",
				MeasurementType = typeof (NmeaMeasurement),
				Type            = typeof (NmeaSensorType)
			}
		};

		public override SensorType[] SensorTypes => sensorTypes;
	}
}
