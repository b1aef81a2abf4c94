/*
 * Holds priority packets in an unordered ConcurrentBag, so packets are not taken in arrival order.
 * A packet for a sensor that is still waiting is merged into that sensor's item.
 */
using QualaNor.Core.Handlers.Telemetry.Abstractions;
using QualaNor.TableStorage;
using System.Collections.Concurrent;
using System.Linq;

namespace QualaNor.Core.Handlers.Telemetry
{
	public class PriorityTelemetryQueue : TelemetryQueue
	{
		private readonly ConcurrentBag<TelemetryQueueItem> priorityQueue = new ConcurrentBag<TelemetryQueueItem>();

		protected override void EnqueueInternal(MeasurementPacket packet)
		{
			// Merge throws InvalidOperationException when the waiting packet's HandlerInfo
			// differs, so Enqueue fails in that case.
			var item = priorityQueue.Where(x => x.MeasurementPacket.SensorID == packet.SensorID).FirstOrDefault();

			if (item is not null)
			{
				item.Merge(packet);
			}
			else
			{
				priorityQueue.Add(new TelemetryQueueItem(packet));
			}
		}

		protected override MeasurementPacket? DequeueInternal()
		{
			return priorityQueue.TryTake(out var queueItem) ? queueItem.MeasurementPacket : null;
		}
	}
}
