/*
 * Fills EPD and neutron EPD measurements with synthetic dose rates for demo mode and adds the Demo
 * flag to each one's Kind. Both overloads share one static spike clock, so their values rise and
 * fall together. In each two-minute cycle, the first 20 seconds give rates near 2500 and the rest
 * give rates below 10.
 */
using System;
using QualaNor.Providers;
using QualaNor.SensorTypes.Epd.Neutron;

namespace QualaNor.SensorTypes.Epd.Extensions
{
	public static class EpdMeasurementExtensions
	{
        /// <summary>
        /// This is set when the type is first used, so the first 20 seconds after that produce
        /// spikes.
        /// </summary>
        private static DateTime lastSpikeTimestamp = DateTime.UtcNow;
		private static readonly Random RAND = new Random();
		public static void InjectDemoData(this EpdMeasurement epdMeasurement)
		{
			epdMeasurement.Kind |= MeasurementKind.Demo;

			var timeSinceLastChange = DateTime.UtcNow - lastSpikeTimestamp;
			// Example: 30 s since the last reset gives low rates, while 125 s resets the clock to
			// now and starts a new spike window.
			if (timeSinceLastChange > TimeSpan.FromMinutes(2))
			{
				lastSpikeTimestamp = DateTime.UtcNow;
				timeSinceLastChange = TimeSpan.FromSeconds(0);
			}
			if (timeSinceLastChange < TimeSpan.FromSeconds(20))
			{
				// Next excludes its upper bound, so with the added fraction each spike rate lies
				// in [2450, 2549).
				epdMeasurement.Hp07DoseRate = RAND.Next(2450, 2549) + RAND.NextDouble();
				epdMeasurement.Hp10DoseRate = RAND.Next(2450, 2549) + RAND.NextDouble();
			}
			else
			{
				epdMeasurement.Hp07DoseRate = RAND.NextDouble() * 10;
				epdMeasurement.Hp10DoseRate = RAND.NextDouble() * 10;
			}
		}
		public static void InjectDemoData(this NeutronEpdMeasurement epdMeasurement)
		{
			epdMeasurement.Kind |= MeasurementKind.Demo;

			var timeSinceLastChange = DateTime.UtcNow - lastSpikeTimestamp;
			if (timeSinceLastChange > TimeSpan.FromMinutes(2))
			{
                lastSpikeTimestamp = DateTime.UtcNow;
				timeSinceLastChange = TimeSpan.FromSeconds(0);
			}
			if (timeSinceLastChange < TimeSpan.FromSeconds(20))
			{
				epdMeasurement.HpNDoseRate = RAND.Next(2450, 2549) + RAND.NextDouble();
				epdMeasurement.HpGDoseRate = RAND.Next(2450, 2549) + RAND.NextDouble();
			}
			else
			{
				epdMeasurement.HpNDoseRate = RAND.NextDouble() * 10;
				epdMeasurement.HpGDoseRate = RAND.NextDouble() * 10;
			}
			// The combined rate is the sum of the two rates, as the providers set it.
			epdMeasurement.HpGPlusNDoseRate = epdMeasurement.HpNDoseRate + epdMeasurement.HpGDoseRate;
		}
	}
}
