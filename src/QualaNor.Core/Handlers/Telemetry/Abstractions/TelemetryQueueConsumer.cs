/*
 * Provides a background service base that pulls packets one at a time from a TelemetryQueue and
 * passes each to the subclass's ProcessPacketAsync until the host stops. A processing failure is
 * logged with the packet's sensor id and measurement count, and the packet is discarded so the
 * loop continues. Cancellation during shutdown is logged as a warning and ends the loop.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using QualaNor.TableStorage;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Core.Handlers.Telemetry.Abstractions
{
	public abstract class TelemetryQueueConsumer : BackgroundService
	{
		/// <summary>
		/// Kept for subclasses, which can create their own scopes per packet.
		/// </summary>
		protected readonly IServiceScopeFactory serviceScopeFactory;
		protected readonly TelemetryQueue telemetryQueue;

		protected abstract ILogger log { get; }

		protected abstract Task ProcessPacketAsync(MeasurementPacket packet, CancellationToken cancellationToken);

		protected TelemetryQueueConsumer(IServiceScopeFactory serviceScopeFactory, TelemetryQueue telemetryQueue)
		{
			this.serviceScopeFactory = serviceScopeFactory;
			this.telemetryQueue = telemetryQueue;
		}

		protected override async Task ExecuteAsync(CancellationToken stoppingToken)
		{
			try
			{
				log.Info(m => m("Telemetry processing started."));

				while (!stoppingToken.IsCancellationRequested)
				{
					MeasurementPacket packet = null;

					try
					{
						packet = await telemetryQueue.DequeueAsync(stoppingToken).ConfigureAwait(continueOnCapturedContext: false);

						// A null packet means DequeueAsync saw cancellation; the loop condition
						// then exits.
						if (packet != null)
						{
							await ProcessPacketAsync(packet, stoppingToken).ConfigureAwait(continueOnCapturedContext: false);
						}
					}
					catch (OperationCanceledException) when (stoppingToken.IsCancellationRequested)
					{
						log.Warn(m => m("Telemetry processing cancelled."));
					}
					catch (Exception ex)
					{
						log.Error(m => m(
							"Discard packet due to processing error. (sensorID: {0}, measurements: {1}).",
							packet?.SensorID,
							packet?.Measurements?.Length),
							ex);
					}
				}

				log.Info(m => m("Telemetry processing stopped."));
			}
			catch (Exception ex)
			{
				// Reached only if an exception escapes the inner handlers, for example from
				// logging itself; after this the service stops consuming.
				log.Error(m => m("Telemetry processing stopped unexpectedly due to an error."), ex);
			}
		}
	}
}
