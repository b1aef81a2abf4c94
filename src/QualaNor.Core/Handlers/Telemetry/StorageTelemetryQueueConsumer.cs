/*
 * Writes each packet from the storage queue to table storage inside a "Persist" activity, then
 * passes the original packet on to the deferred queue. The service runs a single instance of this
 * consumer.
 */
using Sylenix.Logging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Handlers.Telemetry.Abstractions;
using QualaNor.TableStorage;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Core.Handlers.Telemetry
{
	public sealed class StorageTelemetryQueueConsumer : TelemetryQueueConsumer
	{
		public const int CONSUMER_COUNT = 1;

		private static readonly ActivitySource activitySource = new ActivitySource("QualaNor.Telemetry.Storage");
		private readonly ITableStorage tableStorage;
		private readonly DeferredTelemetryQueue deferred;
		protected override ILogger log => LogHelper.GetLogger<StorageTelemetryQueueConsumer>();

		public StorageTelemetryQueueConsumer(ITableStorage tableStorage, StorageTelemetryQueue queue, DeferredTelemetryQueue deferred, IServiceScopeFactory scopes) : base(scopes, queue)
		{
			this.tableStorage = tableStorage;
			this.deferred = deferred;
		}

		protected override async Task ProcessPacketAsync(MeasurementPacket packet, CancellationToken cancellationToken)
		{
			using var activity = activitySource.StartActivity($"Persist", ActivityKind.Internal);
			// The object initializer sets Name and StorageType on the new HandlerInfo, not on
			// packet.HandlerInfo. The archived copy is stored with the provider measurement type,
			// while the original packet travels on unchanged.
			var archivedPacket = new HandlerInfo(packet.HandlerInfo)
			{
				Name = packet.HandlerInfo.Name,
				StorageType = packet.HandlerInfo.ProviderMeasurementType,
			}.CreatePacket(packet.SensorID, packet.Measurements);

			await tableStorage.Insert(archivedPacket).ConfigureAwait(false);
			activity?.SetCustomProperty("packet", packet);
			activity?.Stop();
			// The packet is enqueued only after Insert completes. If Insert throws, the packet
			// never reaches the deferred queue, and the using statement still disposes the
			// activity.
			deferred.Enqueue(packet);
		}
	}
}
