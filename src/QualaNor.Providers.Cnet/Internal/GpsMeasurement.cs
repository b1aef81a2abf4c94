/*
 * Measurement subtype that tags GPS readings so they map to the GPS sensor type.
 */
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Models;
using QualaNor.Providers;

namespace QualaNor.Providers.Cnet.Internal
{
	internal class GpsMeasurement : Measurement
	{
		public GpsMeasurement()
		{

		}
	}
}
