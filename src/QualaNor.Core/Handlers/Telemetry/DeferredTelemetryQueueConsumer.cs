/*
 * Runs the last stage of the telemetry pipeline: each call drains up to 32 packets from the
 * deferred queue and hands them to every registered IDeferredMeasurementHandler. Handlers that
 * implement IBatchedDeferredMeasurementHandler get the whole batch in one call, while every other
 * handler sees one packet at a time. All batched handlers and the per-packet pass run
 * concurrently, and each is wrapped so that one failure is logged without stopping the others.
 * Handlers are resolved from scopes created with full system access.
 */
using Sylenix.Logging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Handlers.Telemetry.Abstractions;
using QualaNor.TableStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static QualaNor.Core.Extensions.ServiceScopeFactoryExtensions;

namespace QualaNor.Core.Handlers.Telemetry
{
	public class DeferredTelemetryQueueConsumer : TelemetryQueueConsumer
	{
		public const int CONSUMER_COUNT = 2;
		/// <summary>
		/// The doubled braces leave a literal {0} in the format string, so each message is
		/// formatted after the instance prefix.
		/// </summary>
		protected override ILogger log => LogHelper.GetLogger<DeferredTelemetryQueueConsumer>().WithFormat($"[Instance {instanceId}/{CONSUMER_COUNT}] | {{0}}");
		private readonly long instanceId = Classes.InstanceCounter.Default.Increment<DeferredTelemetryQueueConsumer>();


		public DeferredTelemetryQueueConsumer(IServiceScopeFactory serviceScopeFactory, DeferredTelemetryQueue telemetryQueue) : base(serviceScopeFactory, telemetryQueue) { }

		protected override async Task ProcessPacketAsync(MeasurementPacket packet, CancellationToken cancellationToken)
		{
			// The packet handed in by the base consumer always opens the batch. The loop adds more
			// only while the batch holds fewer than 32 and TryDequeueAvailable returns true. With
			// 50 packets waiting, this call takes 32 and the other 18 stay in the queue.
			var packets = new List<MeasurementPacket> { packet };

			while (packets.Count < 32 && telemetryQueue.TryDequeueAvailable(out var nextPacket))
			{
				packets.Add(nextPacket);
			}

			// The scope is disposed only after the awaited Task.WhenAll below, so batched handlers
			// resolved from it stay alive until every task has finished.
			using var scope = serviceScopeFactory.CreateAuthScope(Core.Authentication.AuthContext.FullSystemAccess);
			var deferredHandlers = scope.ServiceProvider.GetServices<IDeferredMeasurementHandler>();
			var batchedHandlers = deferredHandlers.OfType<IBatchedDeferredMeasurementHandler>().ToArray();

			var tasks = batchedHandlers.Select(handler => ProcessBatchHandler(handler, packets)).ToList();
			// Non-batched handlers are run as one extra task beside the batched ones, so both
			// kinds work on the same batch in parallel.
			tasks.Add(ProcessOtherHandlers(packets));

			await Task.WhenAll(tasks).ConfigureAwait(false);
		}

		private async Task ProcessBatchHandler(IBatchedDeferredMeasurementHandler handler, List<MeasurementPacket> packets)
		{
			try
			{
				await handler.ProcessBatch(packets).ConfigureAwait(false);
			}
			catch (Exception exception)
			{
				// The failure is logged against the whole batch and then swallowed, so the other
				// batched handlers and the per-packet pass still complete.
				log.Error(m => m(
					"{0} batch processing failed for sensors {1} ({2} measurements).",
					handler.GetType().Name,
					string.Join(", ", packets.Select(packet => packet.SensorID)),
					packets.Sum(packet => packet.Measurements.Length)),
					exception);
			}
		}

		/// <summary>
		/// Packets are handled strictly one after another. A failing packet is logged and skipped,
		/// and the loop moves on to the next one.
		/// </summary>
		private async Task ProcessOtherHandlers(List<MeasurementPacket> packets)
		{
			foreach (var packet in packets)
			{
				try
				{
					await ProcessOtherHandlers(packet).ConfigureAwait(false);
				}
				catch (Exception exception)
				{
					log.Error(
						m => m(
							"Discard packet due to processing error. (sensorID: {0}, measurements: {1}).",
							packet.SensorID,
							packet.Measurements.Length),
						exception);
				}
			}
		}

		private async Task ProcessOtherHandlers(MeasurementPacket packet)
		{
			// Each packet gets its own scope. Only handlers that are not batched are kept, so no
			// handler sees the same packet twice.
			using var scope = serviceScopeFactory.CreateAuthScope(Core.Authentication.AuthContext.FullSystemAccess);
			var deferredHandlers = scope.ServiceProvider.GetServices<IDeferredMeasurementHandler>()
					.Where(handler => handler is not IBatchedDeferredMeasurementHandler)
					.ToArray();
			// Select is lazy, so Process is called on each handler only when Task.WhenAll
			// enumerates the sequence. The handlers for one packet then run concurrently.
			var tasks = deferredHandlers.Select(handler => handler.Process(packet));
			log.Debug(m => m("Invoking {0} deferred handlers.", deferredHandlers.Count()));

			await Task.WhenAll(tasks).ConfigureAwait(false);
		}
	}
}
