/*
 * Registers one GPS sensor type with a fixed ID, tying GpsMeasurement to this registration class.
 * CnetGpsProvider selects that entry by its measurement type.
 */
using System;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes;

namespace QualaNor.Providers.Cnet.Internal
{
	internal class GpsSensorType : SensorTypeRegistration
	{
		private readonly SensorType[] sensorTypes = new[]
		{
			new SensorType
			{
				ID = new Guid ("22a50b05-f6a4-448f-88aa-57aa9b52d934"),
				Name = "GPS",
				DisplayName = "GPS",
				MeasurementType = typeof (GpsMeasurement),
				Type = typeof (GpsSensorType),
			},
		};

		public override SensorType[] SensorTypes => sensorTypes;
	}
}
