/*
 * Moves stored data from a source table storage to a target one, resuming from a persisted status
 * record. Start loads the status, deletes log entries from the source, then moves each pending
 * sensor's raw, state and average entities and each pending outbound endpoint's queue entities in
 * batches, saving the status when each item starts and finishes. A failure in one item is logged
 * and leaves that item incomplete without stopping the others, and the whole migration is marked
 * complete only when every part is. Sensors get averages recalculated and state set to idle, and
 * endpoints with moved queue entries get their active processor signalled.
 */
using Sylenix.Observable;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Extensions;
using QualaNor.Core.Handlers;
using QualaNor.Core.Handlers.Averaging;
using QualaNor.Core.Handlers.SensorState;
using QualaNor.Core.TableStorageMigration.Status;
using QualaNor.Observable.Models;
using QualaNor.Providers;
using QualaNor.SensorTypes;
using QualaNor.TableStorage;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace QualaNor.Core.TableStorageMigration;

public class TableStorageMigrationService
{
	/// <summary>
	/// Upper bound on entities read from the source per Select; each batch is then written and
	/// removed as one packet.
	/// </summary>
	private const int MIGRATION_BATCH_SIZE = 1000;
	private readonly ILogger<TableStorageMigrationService> log;
	private ITableStorage sourceTableStorage;
	private ITableStorage targetTableStorage;
	private readonly OutboundEndpointMonitor outboundEndpointMonitor;
	private readonly ISensorTypeAccessor sensorTypeAccessor;
	private readonly MigrationStatusManager statusManager;
	private readonly IServiceScopeFactory serviceScopeFactory;

	public TableStorageMigrationService(ITableStorage source, ITableStorage target, IServiceScopeFactory serviceScopeFactory, ISensorTypeAccessor sensorTypeAccessor, MigrationStatusManager migrationStatusManager, OutboundEndpointMonitor outboundEndpointMonitor, ILogger<TableStorageMigrationService> logger)
	{
		this.sourceTableStorage = source;
		this.targetTableStorage = target;
		this.sensorTypeAccessor = sensorTypeAccessor;
		this.serviceScopeFactory = serviceScopeFactory;
		this.statusManager = migrationStatusManager;
		this.outboundEndpointMonitor = outboundEndpointMonitor;
		this.log = logger;
	}

	/// <summary>
	/// Runs the whole migration once and logs any exception instead of passing it to the caller.
	/// Logs, sensors and outbound queues are handled in that order against one status object, which
	/// each step updates and saves.
	/// </summary>
	public async void Start()
	{
		try
		{
			this.log.Debug("Starting migration service...");

			Status.SystemMigrationStatus status = await this.statusManager.GetMigrationStatus(this.sourceTableStorage, this.targetTableStorage).ConfigureAwait(false);
			// A status already marked complete ends the run at once, so later calls do nothing
			// after every part has finished.
			if (status.IsComplete)
			{
				this.log.Info("Migration has already been completed. No work to do.");
			}
			else
			{
				await this.MigrateLogs(status).ConfigureAwait(false);
				await this.MigrateSensors(status).ConfigureAwait(false);
				await this.MigrateOutboundQueues(status).ConfigureAwait(false);

				// Overall completion needs logs, every sensor and every endpoint complete; All is
				// true on an empty array, so with no sensors or endpoints only the logs flag
				// counts. Anything left incomplete keeps IsComplete false, so a later run picks it
				// up again.
				if (status.LogsMigrationStatus.IsComplete && status.SensorMigrationStatuses.All(m => m.IsComplete) && status.OutboundEndpointMigrationStatuses.All(m => m.IsComplete))
				{
					status.IsComplete = true;
					await this.statusManager.Save(status).ConfigureAwait(false);
				}
				else
				{
					this.log.Warn("Table storage migration is not complete; incomplete work will be retried on the next startup.");
				}
			}

			this.log.Debug("Finished migration service.");
		}
		catch (Exception e)
		{
			this.log.Error("An error occurred when running the migration service.", e);
		}
	}

	/// <summary>
	/// Removes log entries from the source without copying them to the target; they are selected
	/// with an empty id. On failure the logs flag stays false and the error is logged, not
	/// rethrown.
	/// </summary>
	private async Task MigrateLogs(Status.SystemMigrationStatus systemMigrationStatus)
	{
		LogsMigrationStatus logsStatus = systemMigrationStatus.LogsMigrationStatus;

		this.log.Info(m => m("Deleting logs..."));

		try
		{
			// The start date is saved only on the first attempt, so a retried run keeps the first
			// timestamp.
			if (!logsStatus.MigrationStartDate.HasValue)
			{
				logsStatus.MigrationStartDate = DateTime.UtcNow;
				await this.statusManager.Save(systemMigrationStatus).ConfigureAwait(false);
			}

			int deletedLogs = await this.DeleteHandlerInBatches(Guid.Empty, LogMessage.HandlerInfo).ConfigureAwait(false);

			// Marked complete only after the batch loop has removed every entry.
			logsStatus.IsComplete = true;
			await this.statusManager.Save(systemMigrationStatus).ConfigureAwait(false);
			
			this.log.Info(m => m("Deleted {0} logs.", deletedLogs));
		}
		catch (Exception e)
		{
			this.log.Error(m => m("Failed to delete logs."), e);
		}

		this.log.Info(m => m("Deleted logs."));
	}

	private async Task MigrateOutboundQueues(Status.SystemMigrationStatus systemMigrationStatus)
	{
		// Only endpoints not yet complete are processed; the filtered array holds the same status
		// instances, so flags set here land in the object that gets saved.
		Status.OutboundEndpointMigrationStatus[] pendingOutboundEndpointMigrations = systemMigrationStatus.OutboundEndpointMigrationStatuses.Where(m => !m.IsComplete).ToArray();
		int totalOutboundEndpoints = pendingOutboundEndpointMigrations.Length;
		
		this.log.Info(m => m("Migrating data for {0} outbound endpoints...", totalOutboundEndpoints));

		for (int i = 0; i < pendingOutboundEndpointMigrations.Length; i++)
		{
			// Each endpoint has its own try block, so one failure is logged and the loop moves on,
			// leaving that endpoint incomplete.
			try
			{
				this.log.Debug(m => m("Migrating data for outbound endpoint {0} of {1}...", i, totalOutboundEndpoints));

				Status.OutboundEndpointMigrationStatus outboundEndpointStatus = pendingOutboundEndpointMigrations[i];
				if (!outboundEndpointStatus.MigrationStartDate.HasValue)
				{
					outboundEndpointStatus.MigrationStartDate = DateTime.UtcNow;
					await this.statusManager.Save(systemMigrationStatus).ConfigureAwait(false);
				}

				await this.MigrateOutboundQueue(outboundEndpointStatus.OutboundEndpointId).ConfigureAwait(false);

				outboundEndpointStatus.IsComplete = true;
				await this.statusManager.Save(systemMigrationStatus).ConfigureAwait(false);

				this.log.Debug(m => m("Migrated data for outbound endpoint {0} of {1}.", i, totalOutboundEndpoints));
			}
			catch (Exception e)
			{
				this.log.Error(m => m("Failed to migrate data for outbound endpoint {0} of {1}.", i, totalOutboundEndpoints), e);
			}
		}

		this.log.Info(m => m("Migrated data for {0} outbound endpoints.", totalOutboundEndpoints));
	}

	/// <summary>
	/// Moves the three outbound queue handlers for one endpoint, passing the endpoint id where
	/// MigrateHandler takes a sensor id.
	/// </summary>
	private async Task MigrateOutboundQueue(Guid outboundEndpointId)
	{
		HandlerInfo[] handlers = [
			OutboundQueueHandlerInfo.GetHandlerInfo("OutboundQueue"),
			OutboundQueueHandlerInfo.GetHandlerInfo("OutboundQueue_Alarmed"),
			OutboundQueueHandlerInfo.GetHandlerInfo("OutboundQueue_Failed")
		];

		// Null when no active processor matches this endpoint, in which case signalling is
		// skipped.
		OutboundQueueProcessor? processor = this.outboundEndpointMonitor.ActiveProcessors.FirstOrDefault(m => m.OutboundEndpointId == outboundEndpointId);

		foreach (HandlerInfo handler in handlers)
		{
			int entitiesMigrated = await this.MigrateHandler(outboundEndpointId, handler).ConfigureAwait(false);
			if (entitiesMigrated > 0)
			{
				// A queue is signalled by handler name only when it received entities; for
				// example, 0 moved for the failed queue means no signal for it.
				processor?.Signal(handler.Name);
			}
		}
	}

	private async Task MigrateSensors(Status.SystemMigrationStatus systemMigrationStatus)
	{
		Status.SensorMigrationStatus[] pendingSensorMigrations = systemMigrationStatus.SensorMigrationStatuses.Where(m => !m.IsComplete).ToArray();
		int totalSensors = pendingSensorMigrations.Length;
		
		this.log.Info(m => m("Migrating data for {0} sensors...", totalSensors));

		for (int i = 0; i < pendingSensorMigrations.Length; i++)
		{
			try
			{
				this.log.Debug(m => m("Migrating data for sensor {0} of {1}...", i, totalSensors));

				Status.SensorMigrationStatus sensorStatus = pendingSensorMigrations[i];
				// Read before the start date is set: true means an earlier run began this sensor
				// and may already have moved its data, so recalculation must run even if nothing
				// moves now.
				bool startedEarlier = sensorStatus.MigrationStartDate.HasValue;
				if (!sensorStatus.MigrationStartDate.HasValue)
				{
					sensorStatus.MigrationStartDate = DateTime.UtcNow;
					await this.statusManager.Save(systemMigrationStatus).ConfigureAwait(false);
				}

				// Single throws unless exactly one sensor type has this id; the catch below then
				// leaves the sensor incomplete.
				SensorType sensorType = this.sensorTypeAccessor.SensorTypes.Single(m => m.ID == sensorStatus.SensorTypeId);

				int entitiesMigrated = await this.MigrateSensor(sensorType, sensorStatus.SensorId).ConfigureAwait(false);
				// Averages and state are rebuilt when data was moved or an earlier start began this
				// sensor, using the saved start date as the recalculation start.
				if (entitiesMigrated > 0 || startedEarlier)
				{
					using IServiceScope scope = this.serviceScopeFactory.CreateAuthScope(AuthContext.FullSystemAccess);
					foreach (IAverageHandler handler in scope.ServiceProvider.GetServices<IAverageHandler>())
					{
						// MigrationStartDate has a value here, since it was set above when
						// missing.
						await handler.RecalculateAverages(sensorType, sensorStatus.SensorId, sensorStatus.MigrationStartDate.Value).ConfigureAwait(false);
					}

					SensorStateHandler sensorStateHandler = scope.ServiceProvider.GetRequiredService<SensorStateHandler>();
					await sensorStateHandler.UpdateSensorStateToIdle(sensorType, sensorStatus.SensorId).ConfigureAwait(false);
				}

				// Completion is saved only after moving and recalculating succeed, so an exception
				// in either leaves the sensor pending with its start date kept.
				sensorStatus.IsComplete = true;
				await this.statusManager.Save(systemMigrationStatus).ConfigureAwait(false);

				this.log.Debug(m => m("Migrated data for sensor {0} of {1}.", i, totalSensors));
			}
			catch (Exception e)
			{
				this.log.Error(m => m("Failed to migrate data for sensor {0} of {1}.", i, totalSensors), e);
			}
		}

		this.log.Info(m => m("Migrated data for {0} sensors.", totalSensors));
	}

	/// <summary>
	/// Moves every handler stored for one sensor: the raw handler, its state handler and one
	/// average handler per AveragePeriod value, and returns the summed count. With three periods,
	/// for example, five handlers are moved.
	/// </summary>
	private async Task<int> MigrateSensor(SensorType sensorType, Guid sensorId)
	{
		int migratedEntities = 0;

		HandlerInfo rawHandler = sensorType.ToHandlerInfo();
		HandlerInfo sensorStateHandler = SensorStateHandler._GetHandlerInfo(rawHandler);

		HandlerInfo[] averageHandlers = Enum
			.GetValues<AveragePeriod>()
			.Select(period => AverageHandler.GetHandlerInfo(rawHandler, period.ToTimeSpan()))
			.ToArray();

		HandlerInfo[] handlers = [rawHandler, sensorStateHandler, .. averageHandlers];

		foreach (HandlerInfo handlerInfo in handlers)
		{
			migratedEntities += await this.MigrateHandler(sensorId, handlerInfo).ConfigureAwait(false);
		}

		return migratedEntities;
	}

	/// <summary>
	/// Repeatedly selects up to MIGRATION_BATCH_SIZE entities over the full time range from the
	/// source, inserts them into the target and deletes them from the source, until a select
	/// returns none. With 2500 entities the batches are 1000, 1000 and 500, then an empty select
	/// ends the loop and 2500 is returned.
	/// </summary>
	private async Task<int> MigrateHandler(Guid sensorId, HandlerInfo handlerInfo)
	{
		int entitiesMigrated = 0;

		IStorageEntity[] entities;
		do
		{
			var batch = await this.sourceTableStorage.Select(handlerInfo, sensorId, DateTimeOffset.MinValue.UtcDateTime, DateTimeOffset.MaxValue.UtcDateTime, true, true, MIGRATION_BATCH_SIZE).ConfigureAwait(false);
			entities = batch.ToArray();
			// The loop ends only on an empty select, so progress depends on Delete removing each
			// selected batch from the source.
			if (entities.Length > 0)
			{
				MeasurementPacket measurementPacket = new MeasurementPacket
				{
					SensorID = sensorId,
					HandlerInfo = handlerInfo,
					Measurements = entities
				};

				// Insert comes before Delete, so an interruption between them leaves the batch in
				// the source, where the next run selects it again.
				await this.targetTableStorage.Insert(measurementPacket).ConfigureAwait(false);
				await this.sourceTableStorage.Delete(measurementPacket).ConfigureAwait(false);

				entitiesMigrated += entities.Length;
			}
		} while (entities.Length > 0);

		return entitiesMigrated;
	}

	/// <summary>
	/// Same batched loop as MigrateHandler, but it only deletes from the source and writes nothing
	/// to the target.
	/// </summary>
	private async Task<int> DeleteHandlerInBatches(Guid sensorId, HandlerInfo handlerInfo)
	{
		int entitiesDeleted = 0;

		IStorageEntity[] entities;
		do
		{
			var batch = await this.sourceTableStorage.Select(handlerInfo, sensorId, DateTimeOffset.MinValue.UtcDateTime, DateTimeOffset.MaxValue.UtcDateTime, true, true, MIGRATION_BATCH_SIZE).ConfigureAwait(false);
			entities = batch.ToArray();
			if (entities.Length > 0)
			{
				MeasurementPacket measurementPacket = new MeasurementPacket
				{
					SensorID = sensorId,
					HandlerInfo = handlerInfo,
					Measurements = entities
				};

				await this.sourceTableStorage.Delete(measurementPacket).ConfigureAwait(false);

				entitiesDeleted += entities.Length;
			}
		} while (entities.Length > 0);

		return entitiesDeleted;
	}
}
