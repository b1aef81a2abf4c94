/*
 * Logs the count and dequeue count of the priority, deferred and storage queues when the service
 * starts and every five minutes after that. A timer callback takes a snapshot of all six counters
 * each time. It skips logging only when all three queues are empty and the snapshot matches the
 * previous one, so an idle system stays quiet. ExecuteAsync only keeps the timer alive until
 * shutdown and logs how the service ended.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Handlers.Telemetry;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Core.Hosting
{
	/// <summary>
	/// Background service that periodically logs telemetry queue status.
	/// </summary>
	public class TelemetryQueueLoggingService : BackgroundService
	{
		private static ILogger log => LogHelper.GetLogger<TelemetryQueueLoggingService>();
		private static readonly TimeSpan LOG_INTERVAL = TimeSpan.FromMinutes(5);

		private readonly PriorityTelemetryQueue priorityTelemetryQueue;
		private readonly DeferredTelemetryQueue deferredTelemetryQueue;
		private readonly StorageTelemetryQueue storageTelemetryQueue;
		/// <summary>
		/// The field is null until the first tick. Equals(null) is false, so the first status is
		/// always logged.
		/// </summary>
		private TelemetryQueueSnapshot? lastSnapshot;

		public TelemetryQueueLoggingService(PriorityTelemetryQueue priorityTelemetryQueue, DeferredTelemetryQueue deferredTelemetryQueue, StorageTelemetryQueue storageTelemetryQueue)
		{
			this.storageTelemetryQueue = storageTelemetryQueue ?? throw new ArgumentNullException(nameof(storageTelemetryQueue));
			this.priorityTelemetryQueue = priorityTelemetryQueue ?? throw new ArgumentNullException(nameof(priorityTelemetryQueue));
			this.deferredTelemetryQueue = deferredTelemetryQueue ?? throw new ArgumentNullException(nameof(deferredTelemetryQueue));
		}

		protected override async Task ExecuteAsync(CancellationToken stoppingToken)
		{
			try
			{
				log.Info(m => m("Telemetry queue logging service started."));

				// A due time of TimeSpan.Zero fires the first callback at once. Disposing the
				// timer when the method leaves this scope stops further callbacks.
				using var timer = new Timer(LogStatus, null, TimeSpan.Zero, LOG_INTERVAL);
				// An infinite delay ends only through cancellation, which keeps the timer alive
				// until the service stops.
				await Task.Delay(Timeout.Infinite, stoppingToken).ConfigureAwait(false);

				log.Info(m => m("Telemetry queue logging service stopped."));
			}
			catch (OperationCanceledException) when (stoppingToken.IsCancellationRequested)
			{
				log.Warn(m => m("Telemetry queue logging service cancelled."));
			}
			catch (Exception exception)
			{
				log.Error(m => m("Telemetry queue logging service stopped unexpectedly due to an error."), exception);
			}
		}

		private void LogStatus(object? state)
		{
			var snapshot = new TelemetryQueueSnapshot(priorityTelemetryQueue.Count, priorityTelemetryQueue.DequeueCount, deferredTelemetryQueue.Count, deferredTelemetryQueue.DequeueCount, storageTelemetryQueue.Count, storageTelemetryQueue.DequeueCount);
			var isIdle = snapshot.PriorityCount == 0 && snapshot.DeferredCount == 0 && snapshot.StorageCount == 0;

			// Example: if every count is 0 and the dequeue counts match the last tick, nothing is
			// logged. If one waiting packet remains unchanged since the last tick, the status is
			// still logged because the system is not idle.
			if (!snapshot.Equals(lastSnapshot) || !isIdle)
			{
				log.Debug(m => m("Priority queue status - Queue Count: {0}, Processed Count: {1}", snapshot.PriorityCount, snapshot.PriorityDequeueCount));
				log.Debug(m => m("Storage queue status - Queue Count: {0}, Processed Count: {1}", snapshot.StorageCount, snapshot.StorageDequeueCount));
				log.Debug(m => m("Deferred queue status - Queue Count: {0}, Processed Count: {1}", snapshot.DeferredCount, snapshot.DeferredDequeueCount));
			}

			// The snapshot is saved on every tick, so the comparison is always against the
			// previous tick, even when that tick was not logged.
			lastSnapshot = snapshot;
		}

		/// <summary>
		/// Gives value equality over the six counters. GetHashCode combines the same fields, so
		/// equal snapshots hash alike.
		/// </summary>
		private sealed class TelemetryQueueSnapshot
		{
			public TelemetryQueueSnapshot(long priorityCount, long priorityDequeueCount, long deferredCount, long deferredDequeueCount, long storageCount, long storageDequeueCount)
			{
				StorageCount = storageCount;
				StorageDequeueCount = storageDequeueCount;
				PriorityCount = priorityCount;
				PriorityDequeueCount = priorityDequeueCount;
				DeferredCount = deferredCount;
				DeferredDequeueCount = deferredDequeueCount;
			}

			public long StorageCount { get; }
			public long StorageDequeueCount { get; }
			public long PriorityCount { get; }
			public long PriorityDequeueCount { get; }
			public long DeferredCount { get; }
			public long DeferredDequeueCount { get; }

			public override bool Equals(object? obj)
			{
				return obj is TelemetryQueueSnapshot snapshot &&
					   PriorityCount == snapshot.PriorityCount &&
					   PriorityDequeueCount == snapshot.PriorityDequeueCount &&
					   DeferredCount == snapshot.DeferredCount &&
					   DeferredDequeueCount == snapshot.DeferredDequeueCount &&
					   StorageCount == snapshot.StorageCount &&
					   StorageDequeueCount == snapshot.StorageDequeueCount;
			}

			public override int GetHashCode()
			{
				return HashCode.Combine(
					PriorityCount,
					PriorityDequeueCount,
					DeferredCount,
					DeferredDequeueCount,
					StorageCount,
					StorageDequeueCount);
			}
		}
	}
}
