/*
 * Maps a sensor type to the handler record used to store measurements in table storage, using the
 * sensor's measurement type for both the provider and storage types.
 */
using QualaNor.SensorTypes;
using QualaNor.TableStorage;
using System;

namespace QualaNor.Providers
{
	public static class HandlerInfoExtensions
	{
		public static HandlerInfo ToHandlerInfo(this SensorType sensorType)
		{
			// Sensor types without telemetry support are rejected with an ArgumentException
			// instead of producing a handler.
			if (!sensorType.IsTelemetrySupported)
				throw new ArgumentException("Unable to convert '" + sensorType.DisplayName + "' sensor type to " + typeof(HandlerInfo).FullName + ". Only sensor types that support telemetry can be used to store measurements to table storage.", nameof(sensorType));
			return new HandlerInfo()
			{
				Name = sensorType.Name,
				ProviderMeasurementType = sensorType.MeasurementType,
				StorageType = sensorType.MeasurementType
			};
		}
	}
}
