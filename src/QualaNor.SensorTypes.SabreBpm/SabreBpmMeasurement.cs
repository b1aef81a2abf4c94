/*
 * Holds one SabreBPM reading as a Measurement subclass: alive time, alarm status, beta and Pu239
 * values, flow rate and volume. Each property carries a Display label, and most also carry a Units
 * attribute.
 */
using Sylenix.CS.Attributes;
using QualaNor.Providers;
using QualaNor.SensorTypes.Attributes;

namespace QualaNor.SensorTypes.SabreBpm
{
	public class SabreBpmMeasurement : Measurement
	{
		[Display("Alive Time")]
		public uint AliveTime { get; set; }

		[Display("Alarm Status")]
		public int AlarmStatus { get; set; }									// alarm status

		/// <summary>
		/// Unlike the beta MDC, DAC-h and MDD values, this one has no Units attribute; Pu239 DAC
		/// below is the same.
		/// </summary>
		[Display("Beta DAC")]
		public double BetaDAC { get; set; }

		[Display("Beta MDC")]
		[Units("DAC")]
		public double BetaMDC { get; set; }

		[Display("Beta DAC-h")]
		[Units("DAC/Hr")]
		public double BetaDACh { get; set; }

		[Display("Beta MDD")]
		[Units("DAC/Hr")]
		public double BetaMDD { get; set; }

		[Display("Pu239 DAC")]
		public double Pu239DAC { get; set; }

		[Display("Pu239 MDC")]
		[Units("DAC")]
		public double Pu239MDC { get; set; }

		[Display("Pu239 DAC-h")]
		[Units("DAC/Hr")]
		public double Pu239DACh { get; set; }

		[Display("Pu239 MDD")]
		[Units("DAC/Hr")]
		public double Pu239MDD { get; set; }

		[Display("Flow Rate")]
		[Units("lpm")]
		public double FlowRate { get; set; }

		[Display("Volume")]
		[Units("l")]
		public double Volume { get; set; }

		public SabreBpmMeasurement() {
		}
	}
}
