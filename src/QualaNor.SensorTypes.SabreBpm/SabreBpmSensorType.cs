/*
 * Registers the single SabreBPM sensor type, pairing its fixed ID and names with
 * SabreBpmMeasurement as the measurement class.
 */
using System;

using QualaNor.SensorTypes;

namespace QualaNor.SensorTypes.SabreBpm {
	//
	// Sensor Type Configuration
	//
	public class SabreBpmSensorType : SensorTypeRegistration {


		/// <summary>
		/// Returns the same array on every call.
		/// </summary>
		public override SensorType[] SensorTypes => sensorTypes;
		readonly SensorType[] sensorTypes = {
			new SensorType {
				ID = new Guid("E8C5FEBE-3019-4184-9B5D-111FD703B4E1"),
				Name = "SabreBPM",
				DisplayName = "SabreBPM",
				MeasurementType = typeof(SabreBpmMeasurement),
				Type = typeof(SabreBpmSensorType)
			},

		};
	}
} // end namespace
