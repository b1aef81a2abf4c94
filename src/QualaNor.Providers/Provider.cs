/*
 * Base class for providers that decode a stream into measurement batches and pass each batch to an
 * async callback.
 */
using QualaNor.SensorTypes;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Providers
{
	public abstract class Provider : IDisposable
	{
		public abstract string Name { get; }
		public abstract string DisplayName { get; }

		public abstract Task Deserialize(Stream stream, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, CancellationToken cancellationToken, SensorType sensorType = null);

		protected bool CanReadFromStream(Stream stream, CancellationToken cancellationToken)
		{
			// Reading goes on only while the token is not cancelled and the stream is readable.
			// Seekable streams also stop at their end, while non-seekable streams are judged by
			// CanRead alone.
			return !cancellationToken.IsCancellationRequested && stream != null && stream.CanRead && (!stream.CanSeek || stream.Position < stream.Length);
		}

		public virtual void Dispose()
		{
		}
	}
}
