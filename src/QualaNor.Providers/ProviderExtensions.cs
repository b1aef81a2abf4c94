/*
 * Convenience wrappers around Provider.Deserialize. One runs it over a byte array through a
 * MemoryStream; the others collect the callback's results into arrays instead of handling each
 * batch as it arrives.
 */
using QualaNor.SensorTypes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Providers
{
	public static class ProviderExtensions
	{
		public static async Task Deserialize(this Provider provider, byte[] bytes, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, CancellationToken cancellationToken, SensorType sensorType = null)
		{
			// The memory stream is disposed only after the provider's task completes, so the
			// provider has to finish reading before that task ends.
			using (var stream = new MemoryStream(bytes))
			{
				await provider.Deserialize(stream, onMeasurementReceived, cancellationToken, sensorType);
			}
		}

		public static async Task<Measurement[]> DeserializeAll(this Provider provider, byte[] bytes, CancellationToken cancellationToken, SensorType sensorType = null)
		{
			var measurements = new List<Measurement>();
			// The callback completes synchronously and appends batches in callback order,
			// flattening every batch's measurements into one array.
			await provider.Deserialize(bytes, args =>
			{
				measurements.AddRange(args.Measurements);
				return Task.FromResult(0);
			}, cancellationToken, sensorType);
			return measurements.ToArray();
		}


		/// <summary>
		/// Keeps whole event args, so each batch's serial number and sensor type are preserved,
		/// unlike DeserializeAll.
		/// </summary>
		public static async Task<MeasurementReceivedEventArgs[]> DeserializeAllData(this Provider provider, byte[] bytes, CancellationToken cancellationToken, SensorType sensorType = null)
		{
			var measurements = new List<MeasurementReceivedEventArgs>();
			await provider.Deserialize(bytes, args =>
			{
				measurements.Add(args);
				return Task.FromResult(0);
			}, cancellationToken, sensorType);
			return measurements.ToArray();
		}

		/// <summary>
		/// This overload leaves the stream open; the caller keeps ownership of it.
		/// </summary>
		public static async Task<Measurement[]> DeserializeAll(this Provider provider, Stream stream, CancellationToken cancellationToken, SensorType sensorType = null)
		{
			var measurements = new List<Measurement>();
			await provider.Deserialize(stream, args =>
			{
				measurements.AddRange(args.Measurements);
				return Task.FromResult(0);
			}, cancellationToken, sensorType);
			return measurements.ToArray();
		}
	}
}
