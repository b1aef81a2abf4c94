/*
 * Measurement with heart rate, respiration rate and speed, each labelled for display through its
 * Display attribute.
 */
using Sylenix.CS.Attributes;
using QualaNor.Providers;

namespace QualaNor.Client.Shared.Providers
{
	public class HeartRateMonitor : Measurement
	{
		[Display("Heart Rate")] public double HeartRate { get; set; }

		[Display("Respiration Rate")] public double RespirationRate { get; set; }

		[Display("Speed")] public double Speed { get; set; }
	}
}
