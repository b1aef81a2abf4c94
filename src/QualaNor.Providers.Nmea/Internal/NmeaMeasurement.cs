/*
 * Measurement subtype that marks GPS readings from the NMEA provider; it declares no members of
 * its own.
 */
using QualaNor.SensorTypes.Models;

namespace QualaNor.Providers.Nmea.Internal
{
	internal class NmeaMeasurement : Measurement, IGpsMeasurement
	{
	}
}
