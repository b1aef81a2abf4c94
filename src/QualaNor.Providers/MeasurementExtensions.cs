/*
 * Copies a measurement of any derived type through JsonCopier, keeping its static type.
 */
using Sylenix.Json;

namespace QualaNor.Providers
{
	public static partial class MeasurementExtensions
	{
		public static T Copy<T>(this T measurement) where T : Measurement => JsonCopier.Copy(measurement);
	}
}
