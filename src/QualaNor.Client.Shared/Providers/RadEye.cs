/*
 * Measurement from a radiation reading. Dose rate, dose, count rate, battery voltage, temperature
 * and phone battery percent each carry a Display label. ID is the only property without one.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Providers;

namespace QualaNor.Client.Shared.Providers
{
	public class RadEye : Measurement
	{
		public Guid ID { get; set; }

		[Display("Dose Rate")] public double DoseRate { get; set; }

		[Display("Dose")] public double Dose { get; set; }

		[Display("Count Rate")] public double CountRate { get; set; }

		[Display("Battery Voltage")] public double BatteryVoltage { get; set; }

		[Display("Temperature")] public double Temperature { get; set; }

		[Display("Phone Battery Percent")] public double PhoneBatteryPercent { get; set; }
	}
}
