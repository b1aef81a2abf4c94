/*
 * Runs the first stage of the telemetry pipeline. For each packet it runs the simulation provider
 * against a scoped CoreDbContext, then awaits all registered IPriorityMeasurementHandler instances
 * concurrently, then forwards the packet to the storage queue. Everything runs inside one scope
 * created with full system access.
 */
using Sylenix.Logging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Classes;
using QualaNor.Core.Classes.Interfaces;
using QualaNor.Core.Database;
using QualaNor.Core.Handlers.Telemetry.Abstractions;
using QualaNor.TableStorage;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static QualaNor.Core.Extensions.ServiceScopeFactoryExtensions;

namespace QualaNor.Core.Handlers.Telemetry
{
	public class PriorityTelemetryQueueConsumer : TelemetryQueueConsumer
	{
		private readonly ISimulationProvider simulationProvider;
		private readonly StorageTelemetryQueue storageTelemetryQueue;

		public const int CONSUMER_COUNT = 5;
		protected override ILogger log => LogHelper.GetLogger<PriorityTelemetryQueueConsumer>().WithFormat($"[Instance {instanceId}/{CONSUMER_COUNT}] | {{0}}");
		private readonly long instanceId = InstanceCounter.Default.Increment<PriorityTelemetryQueueConsumer>();

		public PriorityTelemetryQueueConsumer(ISimulationProvider simulationProvider, StorageTelemetryQueue storageTelemetryQueue, IServiceScopeFactory serviceScopeFactory, PriorityTelemetryQueue priorityTelemetryQueue) : base(serviceScopeFactory, priorityTelemetryQueue)
		{
			this.simulationProvider = simulationProvider;
			this.storageTelemetryQueue = storageTelemetryQueue;
		}

		protected override async Task ProcessPacketAsync(MeasurementPacket packet, CancellationToken cancellationToken)
		{
			using var scope = serviceScopeFactory.CreateAuthScope(Core.Authentication.AuthContext.FullSystemAccess);

			var coreDb = scope.ServiceProvider.GetRequiredService<CoreDbContext>();
			// The simulation step runs synchronously and finishes before any priority handler
			// starts.
			simulationProvider.Process(packet, coreDb);

			var priorityHandlers = scope.ServiceProvider.GetServices<IPriorityMeasurementHandler>();
			// The Select is lazy, so each handler's Process call starts only when Task.WhenAll
			// enumerates the tasks.
			var tasks = priorityHandlers.Select(handler => handler.Process(packet));

			log.Debug(m => m("Invoking {0} priority handlers.", priorityHandlers.Count()));
			await Task.WhenAll(tasks).ConfigureAwait(false);

			// The packet is forwarded only after every handler has completed. If any handler
			// throws, Task.WhenAll rethrows and this method exits before the packet reaches the
			// storage queue.
			storageTelemetryQueue.Enqueue(packet);
			log.Debug(m => m("Deferred packet after processing (sensorID: {0}, measurements: {1}).", packet.SensorID, packet.Measurements.Length));
		}
	}
}
