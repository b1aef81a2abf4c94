/*
 * Starts the telemetry consumers as child background services: 5 priority consumers, then 2
 * deferred consumers, then 1 storage consumer. It then waits until any one of them finishes. If
 * that happens without a stop request, it treats the ending as an error. On every exit path it
 * stops and disposes each consumer it created.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Core.Handlers.Telemetry
{
	public class TelemetryQueueConsumerService : BackgroundService
	{
		private readonly IServiceProvider serviceProvider;

		public TelemetryQueueConsumerService(IServiceProvider serviceProvider)
		{
			this.serviceProvider = serviceProvider;
		}

		protected override async Task ExecuteAsync(CancellationToken stoppingToken)
		{
			var consumers = new List<BackgroundService>();

			try
			{
				for (int i = 0; i < PriorityTelemetryQueueConsumer.CONSUMER_COUNT; i++)
				{
					var consumer = ActivatorUtilities.CreateInstance<PriorityTelemetryQueueConsumer>(serviceProvider);
					// The consumer is added before StartAsync, so the finally block still stops it
					// if its start throws.
					consumers.Add(consumer);
					await consumer.StartAsync(stoppingToken).ConfigureAwait(false);
				}

				for (int i = 0; i < DeferredTelemetryQueueConsumer.CONSUMER_COUNT; i++)
				{
					var consumer = ActivatorUtilities.CreateInstance<DeferredTelemetryQueueConsumer>(serviceProvider);
					consumers.Add(consumer);
					await consumer.StartAsync(stoppingToken).ConfigureAwait(false);
				}

				for (int i = 0; i < StorageTelemetryQueueConsumer.CONSUMER_COUNT; i++)
				{
					var consumer = ActivatorUtilities.CreateInstance<StorageTelemetryQueueConsumer>(serviceProvider);
					consumers.Add(consumer);
					await consumer.StartAsync(stoppingToken).ConfigureAwait(false);
				}

				// WhenAny returns the first consumer task to finish. Awaiting that task rethrows
				// its exception if it faulted, and otherwise the check below throws.
				var completedTask = await Task.WhenAny(consumers.Select(consumer => consumer.ExecuteTask!)).ConfigureAwait(false);
				await completedTask.ConfigureAwait(false);

				if (!stoppingToken.IsCancellationRequested)
				{
					throw new InvalidOperationException("A telemetry consumer stopped unexpectedly.");
				}
			}
			finally
			{
				foreach (var consumer in consumers)
				{
					// CancellationToken.None is passed because stoppingToken may already be
					// cancelled and would cut the shutdown of each consumer short.
					await consumer.StopAsync(CancellationToken.None).ConfigureAwait(false);
					consumer.Dispose();
				}
			}
		}
	}
}
