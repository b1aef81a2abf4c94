using QualaNor.Core.Handlers.Telemetry.Abstractions;
using QualaNor.TableStorage;
using System.Collections.Concurrent;

namespace QualaNor.Core.Handlers.Telemetry
{
	/// <summary>
	/// Packets are handed on one by one in the order they came, without merging.
	/// </summary>
	public class DeferredTelemetryQueue : TelemetryQueue
	{
		private readonly ConcurrentQueue<MeasurementPacket> queue = new ConcurrentQueue<MeasurementPacket>();

		protected override void EnqueueInternal(MeasurementPacket packet)
		{
			queue.Enqueue(packet);
		}

		protected override MeasurementPacket? DequeueInternal()
		{
			return queue.TryDequeue(out var packet) ? packet : null;
		}
	}
}
