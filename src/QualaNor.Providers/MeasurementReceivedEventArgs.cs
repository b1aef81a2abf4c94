/*
 * Carries one batch of measurements from a provider to its callback, along with the sensor type
 * and an optional serial number.
 */
using QualaNor.SensorTypes;
using System;

namespace QualaNor.Providers
{
	public class MeasurementReceivedEventArgs
	{
		public MeasurementReceivedEventArgs(SensorType sensorType, params Measurement[] measurements) : this(null, sensorType, measurements)
		{
		}
		public MeasurementReceivedEventArgs(string serialNo, SensorType sensorType, params Measurement[] measurements)
		{
			this.SerialNo = serialNo;
			// The sensor type and the array are required; calling with no measurements gives an
			// empty array, not null, and the shorter constructor leaves SerialNo null.
			this.SensorType = sensorType ?? throw new ArgumentNullException(nameof(sensorType));
			this.Measurements = measurements ?? throw new ArgumentNullException(nameof(measurements));
		}

		public string SerialNo { get; private set; }
		public SensorType SensorType { get; private set; }
		public Measurement[] Measurements { get; private set; }
	}
}
