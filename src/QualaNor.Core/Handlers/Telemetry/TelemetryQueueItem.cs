/*
 * Wraps a queued packet so later packets from the same sensor and HandlerInfo can be appended to
 * it. The wrapped packet's Measurements array is replaced in place on each merge.
 */
using QualaNor.TableStorage;
using System;
using System.Linq;

namespace QualaNor.Core.Handlers.Telemetry
{
	public class TelemetryQueueItem
	{
		private readonly MeasurementPacket measurementPacket;
		private readonly object _lock = new object();

		public TelemetryQueueItem(MeasurementPacket measurementPacket)
		{
			this.measurementPacket = measurementPacket;
		}

		public MeasurementPacket MeasurementPacket
		{
			get
			{
				return measurementPacket;
			}
		}

		public void Merge(MeasurementPacket packet)
		{
			if (packet == null) throw new ArgumentNullException(nameof(packet));
			if (packet.SensorID != measurementPacket.SensorID) throw new InvalidOperationException($"Cannot merge packets with different SensorIDs. Expected: {measurementPacket.SensorID}, Received: {packet.SensorID}");
			// HandlerInfo is compared with Equals, so packets can merge only when that comparison
			// says they match.
			if (!packet.HandlerInfo.Equals(measurementPacket.HandlerInfo)) throw new InvalidOperationException($"Cannot merge packets with different HandlerInfo. Expected: {measurementPacket.HandlerInfo}, Received: {packet.HandlerInfo}");

			lock (_lock)
			{
				// Existing measurements come first. For example, 3 waiting measurements plus 2 new
				// ones give 5 in that order. The lock stops two concurrent merges on one item from
				// losing either append.
				measurementPacket.Measurements = measurementPacket.Measurements.Concat(packet.Measurements).ToArray();
			}
		}
	}
}
