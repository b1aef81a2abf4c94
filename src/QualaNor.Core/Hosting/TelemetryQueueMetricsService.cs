/*
 * Publishes the three telemetry queues as metrics on a "QualaNor.Diagnostics" meter. Two
 * observable instruments are registered in the constructor, and their callbacks read each queue's
 * Count and DequeueCount when metrics are collected. Each reading carries a "queue" tag naming its
 * queue. StartAsync and StopAsync do nothing, and the instruments report until Dispose releases
 * the meter.
 */
using Microsoft.Extensions.Hosting;
using QualaNor.Core.Handlers.Telemetry;
using System;
using System.Diagnostics;
using System.Diagnostics.Metrics;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Core.Hosting
{
	public class TelemetryQueueMetricsService : IHostedService, IDisposable
	{
		private readonly Meter meter;

		public TelemetryQueueMetricsService(PriorityTelemetryQueue priorityTelemetryQueue, DeferredTelemetryQueue deferredTelemetryQueue, IMeterFactory meterFactory, StorageTelemetryQueue storageTelemetryQueue)
		{
			ArgumentNullException.ThrowIfNull(priorityTelemetryQueue);
			ArgumentNullException.ThrowIfNull(deferredTelemetryQueue);
			ArgumentNullException.ThrowIfNull(storageTelemetryQueue);
			ArgumentNullException.ThrowIfNull(meterFactory);

			// The meter comes from the injected factory and is kept in a field so Dispose can
			// release it.
			meter = meterFactory.Create("QualaNor.Diagnostics", "1.0.0");

			// The callback runs at each collection and returns three readings, one for each queue.
			// Nothing is sampled between collections.
			meter.CreateObservableGauge<long>(
			name: "qualanor.telemetry.queue.depth",
			observeValues: () =>
			[
				new Measurement<long>(priorityTelemetryQueue.Count, new TagList { { "queue", "priority" } }),
				new Measurement<long>(deferredTelemetryQueue.Count, new TagList { { "queue", "deferred" } }),
				new Measurement<long>(storageTelemetryQueue.Count, new TagList { { "queue", "storage" } })
			],
			unit: "{measurement}",
			description: "The current number of telemetry measurements waiting in a queue.");

			// An observable counter reports running totals, so DequeueCount is passed as the total
			// so far rather than as a change since the last reading.
			meter.CreateObservableCounter<long>(
				name: "qualanor.telemetry.queue.processed",
				observeValues: () =>
				[
					new Measurement<long>(priorityTelemetryQueue.DequeueCount, new TagList { { "queue", "priority" } }),
					new Measurement<long>(deferredTelemetryQueue.DequeueCount, new TagList { { "queue", "deferred" } }),
					new Measurement<long>(storageTelemetryQueue.DequeueCount, new TagList { { "queue", "storage" } })
				],
				unit: "{measurement}",
				description: "The cumulative number of telemetry measurements processed from a queue.");
		}

		public void Dispose()
		{
			// Disposing the meter stops both instruments from being collected.
			meter.Dispose();
		}

		public Task StartAsync(CancellationToken cancellationToken)
		{
			return Task.CompletedTask;
		}

		public Task StopAsync(CancellationToken cancellationToken)
		{
			return Task.CompletedTask;
		}
	}
}
