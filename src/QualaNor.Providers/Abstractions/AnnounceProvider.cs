using QualaNor.SensorTypes;
using System;
using System.IO;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace QualaNor.Providers.Abstractions
{
	/// <summary>
	/// A provider for advertisement (announce) payloads: each payload is one whole message, queued with
	/// <see cref="Enqueue(byte[])"/> and decoded one at a time by <see cref="ReadAsync(CancellationToken)"/>.
	/// </summary>
	public abstract class AnnounceProvider : Provider
	{
		private readonly Channel<byte[]> payloads;
		private readonly int capacity;

		/// <param name="capacity">The most payloads held; when full, the oldest is dropped.</param>
		protected AnnounceProvider(int capacity)
		{
			this.capacity = capacity;
			this.payloads = Channel.CreateBounded<byte[]>(new BoundedChannelOptions(capacity)
			{
				FullMode = BoundedChannelFullMode.DropOldest,
				SingleReader = true,
			});
		}

		/// <summary>
		/// Raised with each payload as it is taken from the queue, before it is decoded.
		/// </summary>
		public event EventHandler<BytesEventArgs> BytesReceived;

		/// <summary>
		/// Decodes one payload; null when it holds nothing to report.
		/// </summary>
		public abstract MeasurementReceivedEventArgs DeserializePayload(byte[] payload);

		public void Enqueue(byte[] payload)
		{
			if (payload != null)
				payloads.Writer.TryWrite(payload);
		}

		public void Clear()
		{
			while (payloads.Reader.TryRead(out _))
			{
			}
		}

		/// <summary>
		/// Waits for the next payload and decodes it; null when it gave no measurement.
		/// </summary>
		public async Task<MeasurementReceivedEventArgs> ReadAsync(CancellationToken cancellationToken)
		{
			var payload = await payloads.Reader.ReadAsync(cancellationToken).ConfigureAwait(false);
			BytesReceived?.Invoke(this, new BytesEventArgs(payload));
			return DeserializePayload(payload);
		}

		/// <summary>
		/// Treats each read from the stream (up to the capacity in bytes) as one payload.
		/// </summary>
		public override async Task Deserialize(Stream stream, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, CancellationToken cancellationToken, SensorType sensorType = null)
		{
			var buffer = new byte[Math.Max(capacity, 1)];
			int count;
			while (CanReadFromStream(stream, cancellationToken) && (count = await stream.ReadAsync(buffer, 0, buffer.Length, cancellationToken).ConfigureAwait(false)) > 0)
			{
				var payload = new byte[count];
				Array.Copy(buffer, payload, count);
				BytesReceived?.Invoke(this, new BytesEventArgs(payload));
				if (DeserializePayload(payload) is { } args)
					await onMeasurementReceived(args).ConfigureAwait(false);
			}
		}
	}
}
