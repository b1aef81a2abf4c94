/*
 * Registers one sensor type, ADR1500, tying a fixed ID to its measurement and registration
 * classes. The SettingsType attribute links it to its settings class.
 */
using QualaNor.SensorTypes.Attributes;
using System;

namespace QualaNor.SensorTypes.Adr1500
{
	[SettingsType(typeof(Adr1500Settings))]
	public class Adr1500SensorType : SensorTypeRegistration
	{
		/// <summary>
		/// Built once in the constructor; the getter returns this same array every time.
		/// </summary>
		private readonly SensorType[] sensorTypes;

		public override SensorType[] SensorTypes
		{
			get
			{
				return sensorTypes;
			}
		}

		public Adr1500SensorType()
		{
			SensorType sensorType = new SensorType();
			// A constant ID, so the sensor type keeps the same identity across runs.
			sensorType.ID = new Guid("0F58F5D2-42D0-49F7-A63D-18B043C2A1E4");
			sensorType.Name = "ADR1500";
			sensorType.DisplayName = "ADR1500";
			sensorType.MeasurementType = typeof(Adr1500Measurement);
			sensorType.Type = typeof(Adr1500SensorType);
			sensorTypes = new SensorType[] { sensorType };
		}
	}
}
