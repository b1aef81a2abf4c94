/*
 * Tracks whether each enabled sensor is idle or active and publishes changes. For each packet in a
 * batch, the first measurement decides idleness, and the result is compared with the most recent
 * state in table storage. A change is written to table storage and the SensorStates database
 * table, then forwarded to NextHandler. An unchanged state is forwarded again once more than 30
 * seconds of measurement time have passed since the last send. At startup, idle-timeout cache
 * entries are scheduled per sensor. When an entry expires, a handler resolved from a new scope
 * records an idle state through the same save-and-send path.
 */
using Sylenix.Time;
using Sylenix.CS.Universal.Caching;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.CS.Universal.Logging;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Classes.CachePolicy;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Core.Handlers.RealTime;
using QualaNor.Core.Handlers.Telemetry;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Models;
using QualaNor.Providers;
using QualaNor.TableStorage;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace QualaNor.Core.Handlers.SensorState
{
	public class SensorStateHandler : IBatchedDeferredMeasurementHandler
	{
		private readonly CoreDbContext db;
		private readonly ITableStorage tableStorage;
		private readonly IServiceScopeFactory serviceScopeFactory;
		/// <summary>
		/// Static, so it is usable from the expiry callback; it fetches the logger on every access.
		/// </summary>
		private static ILogger log => Sylenix.Logging.LogHelper.GetLogger<SensorStateHandler>();
		private readonly InMemoryCacheClient<Guid> cacheHelper;

		public Func<MeasurementPacket, Task> NextHandler { get; set; }

		/// <summary>
		/// Per instance and never reset, so one handler retries startup at most three times in
		/// total.
		/// </summary>
		private int startupRetryCount = 0;
		private const int startupRetryDelay = 5000;
		private const int RESENDINTERVALSECONDS = 30;
		/// <summary>
		/// Static, so it is shared by the injected handler and by every handler resolved in expiry
		/// callbacks. It maps sensor id to the measurement timestamp of the last forwarded state.
		/// </summary>
		private static readonly ThreadSafeDictionary<Guid, DateTime> resendTimers = new ThreadSafeDictionary<Guid, DateTime>();

		public SensorStateHandler(
			ITableStorage tableStorage,
			SensorStateCacheHelper sensorStateCacheHelper,
			RealTimeHandler realTimeHandler,
			CoreDbContext dbContext,
			IServiceScopeFactory serviceScopeFactory) : base()
		{
			this.serviceScopeFactory = serviceScopeFactory;
			db = dbContext;
			this.tableStorage = tableStorage;
			cacheHelper = sensorStateCacheHelper;
			// Forwarding defaults to the real-time handler; setting NextHandler to null stops
			// forwarding but not saving.
			NextHandler = realTimeHandler.Process;
		}

		public Task<bool> Process(MeasurementPacket packet)
		{
			return ProcessBatch(new[] { packet });
		}

		// Used for sensors to report their idle status, and build the idle activity
		public async Task<bool> ProcessBatch(IReadOnlyList<MeasurementPacket> packets)
		{
#pragma warning disable CA1508 // Avoid dead conditional code
			// Null or empty input returns false; any other batch returns true, even if every
			// packet was skipped or failed.
			if (packets == null || packets.Count == 0) return false;
#pragma warning restore CA1508 // Avoid dead conditional code

			Guid[] ids = packets.Select(p => p.SensorID).ToArray();
			// Both queries run once per batch rather than per packet; disabled or unknown sensors
			// are missing from the dictionary and are skipped below.
			var sensorsDict = await db.Sensors.Where(m => m.IsEnabled)
				.Where(m => ids.Contains(m.ID))
				.ToDictionaryAsync(sensor => sensor.ID)
				.ConfigureAwait(continueOnCapturedContext: false);
			// Only issue records not yet returned are loaded; a lookup for a sensor without one
			// yields an empty sequence, so issueRecord becomes null.
			var issueLookup = (await db.IssueReturnRecords
				.Where(m => m.DateReturned == null && (m.AssetId.HasValue && ids.Contains(m.AssetId.Value)))
				.ToArrayAsync()
				.ConfigureAwait(continueOnCapturedContext: false))
				.ToLookup(issue => issue.AssetId);
			
			foreach (var packet in packets)
			{

				var sensor = sensorsDict.GetValueOrDefault(packet.SensorID);
				if (sensor == null) continue;
				var issueRecord = issueLookup[packet.SensorID].FirstOrDefault();

				// Packets are awaited one after another, so the same sensor's states are compared
				// and saved in batch order.
				await ProcessPacket(packet, sensor, issueRecord).ConfigureAwait(continueOnCapturedContext: false);
			}

			return true;
		}

		private async Task<bool> ProcessPacket(MeasurementPacket packet, Sensor sensor, IssueReturnRecord issueRecord)
		{
			var stopwatch = Stopwatch.StartNew();
			try
			{
				var handlerInfo = _GetHandlerInfo(sensor.SensorType.ToHandlerInfo());

				var sensorId = packet.SensorID;

				// With no stored state, the baseline is idle with a null location. A first active
				// packet therefore counts as a change, but a first idle packet with no location
				// equals the baseline: it is neither saved nor sent, because resendTimers has no
				// entry yet.
				var currentState = (await tableStorage.GetMostRecent(handlerInfo, sensorId, 1).ConfigureAwait(continueOnCapturedContext: false)).FirstOrDefault() as SensorState ?? new SensorState() { Timestamp = new DateTime(1, 1, 1), IsIdle = true };

				var newState = new SensorState();
				// An empty Measurements array throws here; the exception is caught below and the
				// packet yields false.
				newState.IsIdle = packet.Measurements[0] is SensorIdle.SensorIdleMeasurement;
				newState.Timestamp = packet.Measurements.Last().Timestamp;
				// Location comes from the last measurement and is null when that measurement is
				// not a Providers.Measurement.
				newState.Location = (packet.Measurements.Last() as QualaNor.Providers.Measurement)?.Location;

				log.Trace(m => m("Sensor state process finished ({0:0.00}ms).", stopwatch.Elapsed.TotalMilliseconds));
				await SaveAndSendStatus(sensorId, handlerInfo, currentState, newState).ConfigureAwait(continueOnCapturedContext: false);
				return true;
			}
			catch (Exception ex)
			{
				// Errors are logged and swallowed per packet so the rest of the batch still runs.
				log.Error(m => m("There was an error processing the packet (SensorID: {0}).", packet.SensorID), ex);
				return false;
			}
		}

		// used to save and publish the current sensor status
		private async Task SaveAndSendStatus(Guid sensorId, HandlerInfo handlerInfo, SensorState oldState, SensorState newState)
		{
			// The packet is built before the change check because an unchanged state may still be
			// resent below.
			var result = handlerInfo.CreatePacket(sensorId, newState);

			if (!newState.Equals(oldState))
			{
				await tableStorage.Insert(result).ConfigureAwait(continueOnCapturedContext: false);

				// Upserts the single database row for the sensor, keeping only IsIdle; the
				// location and timestamp live in table storage.
				var dbEntity = db.SensorStates.SingleOrDefault(m => m.SensorId == sensorId);
				if (dbEntity == null)
				{
					dbEntity = new SensorStateDbEntity() { SensorId = sensorId, IsIdle = newState.IsIdle, };
					db.SensorStates.Add(dbEntity);
				}
				else
				{
					dbEntity.IsIdle = newState.IsIdle;
				}

				db.SaveChanges();
			}

			// A resend needs an earlier send for this sensor and a strict gap over 30 seconds in
			// measurement time. Example: last send at 12:00:00, unchanged packet at 12:00:31 gives
			// 31 s, so it is sent and the timer moves; a packet at 12:00:30 is not sent.
			if (!newState.Equals(oldState) || (resendTimers.ContainsKey(sensorId) && newState.Timestamp - resendTimers[sensorId] > TimeSpan.FromSeconds(RESENDINTERVALSECONDS)))
			{
				resendTimers.AddOrUpdate(sensorId, newState.Timestamp, (guid, dateTime) => newState.Timestamp);
				if (NextHandler != null)
				{
					await NextHandler.Invoke(result).ConfigureAwait(continueOnCapturedContext: false);
				}
			}
		}

		/// <summary>
		/// async void, so callers cannot await it; every exception is caught inside.
		/// </summary>
		public async void OnStartup()
		{
			try
			{
				log.Debug("Starting the sensor idle policies for all sensors which are not idle.");

				// This local context only lists sensors; UpdateSensorStateToIdle reads idle
				// timeouts through the injected context.
				using var db = new CoreDbContext(AuthContext.FullSystemAccess);
				// AsEnumerable loads every sensor and applies the telemetry filter in memory.
				foreach (var sensor in db.Sensors.Include(m => m.AssetType).AsEnumerable().Where(m => m.SensorType.IsTelemetrySupported))
				{
					await UpdateSensorStateToIdle(sensor.SensorType, sensor.ID).ConfigureAwait(continueOnCapturedContext: false);
				}
			}
			catch (TableStorageException ex) when (startupRetryCount < 3)
			{
				log.Debug(m => m("A table storage exception occurred when starting up the sensor state handler. Retrying in {0} seconds", TimeSpan.FromMilliseconds(startupRetryDelay).TotalSeconds), ex);
				await Task.Delay(startupRetryDelay).ConfigureAwait(continueOnCapturedContext: false);
				startupRetryCount++;
				// The retry is not awaited and restarts the loop from the first sensor, after a
				// 5-second delay, for up to three retries.
				OnStartup();
			}
			catch (TableStorageException ex)
			{
				log.Error(m => m("A table storage exception occurred when starting up the sensor state handler."), ex);
			}
			catch (Exception ex)
			{
				log.Error(m => m("An exception occurred when starting up the sensor state handler."), ex);
			}
		}

		/// <summary>
		/// Writes no state itself; it only schedules the idle check, and only for sensors that
		/// already have a stored state. A missing sensor yields a zero timeout and is skipped.
		/// </summary>
		public async Task UpdateSensorStateToIdle(SensorType sensorType, Guid sensorId)
		{
			HandlerInfo handlerInfo = _GetHandlerInfo(sensorType.ToHandlerInfo());

			var latestIdleStateEntry = (await tableStorage.GetMostRecent(handlerInfo, sensorId, 1).ConfigureAwait(continueOnCapturedContext: false)).FirstOrDefault() as SensorState;
			if (latestIdleStateEntry == null) return;

			var idleTimeout = db.Sensors.Where(m => m.ID == sensorId).Select(m => m.IdleTimeout).FirstOrDefault();
			if (idleTimeout > TimeSpan.Zero)
				StartSensorIdlePolicy(sensorId, idleTimeout, latestIdleStateEntry.Timestamp);
		}

		private void StartSensorIdlePolicy(Guid sensorId, TimeSpan idleTimeout, DateTime measurementTimestamp)
		{
			// One key per sensor id, shared by every handler instance that uses this cache client.
			var cacheKey = $"SensorStateHandler {sensorId}";
			if (idleTimeout != TimeSpan.FromSeconds(0))
			{
				TimeSpan elapsed = DateTime.UtcNow - measurementTimestamp;
				// If the timeout has already passed, no entry is created and no idle state is
				// recorded. Example: with a 10-minute timeout and a last state 4 minutes old, the
				// entry expires in 6 minutes.
				if (elapsed < idleTimeout)
				{
					var absoluteExpirationDate = DateTime.UtcNow.Add(idleTimeout - elapsed);
					cacheHelper.GetOrCreate(cacheKey, (InMemoryCacheEntry<Guid> entry) =>
					{
						entry.RegisterExpiredCallback(new EventHandler(async (sender, args) =>
						{
							try
							{
								//This is called on a new thread, we need a scope and all of it
								using var scope = serviceScopeFactory.CreateAuthScope(AuthContext.FullSystemAccess);
								// A fresh handler is resolved so it uses its own database context
								// rather than this instance's.
								var sensorStateHandler = scope.ServiceProvider.GetRequiredService<SensorStateHandler>();
								await sensorStateHandler.OnCacheItemExpired(sensorId).ConfigureAwait(continueOnCapturedContext: false);
							}
							catch (Exception ex)
							{
								log.Error(m => m("There was an error handling the cache item expired event."), ex);
							}
						}));
						return sensorId;
					}, absoluteExpirationDate);
				}
			}
		}

		/// <summary>
		/// Throws if the sensor row is gone or no stored state exists; StartSensorIdlePolicy's
		/// callback logs either failure.
		/// </summary>
		private async Task OnCacheItemExpired(Guid sensorId)
		{
			var sensor = db.Sensors.First(m => m.ID == sensorId);
			HandlerInfo handlerInfo = _GetHandlerInfo(sensor.SensorType.ToHandlerInfo());

			var currentState = (await tableStorage.GetMostRecent(handlerInfo, sensorId, 1).ConfigureAwait(continueOnCapturedContext: false)).FirstOrDefault() as SensorState;

			var newState = new SensorState();
			newState.IsIdle = true;
			newState.Timestamp = DateTime.UtcNow;
			newState.Location = currentState.Location;

			// Because of this guard, a sensor already idle at the same location produces neither a
			// save nor a timed resend.
			if (!newState.Equals(currentState))
			{
				// only save new state if it has changed
				await SaveAndSendStatus(sensorId, handlerInfo, currentState, newState).ConfigureAwait(continueOnCapturedContext: false);
			}
		}

		/// <summary>
		/// Copies the given HandlerInfo and overrides Name and StorageType, so table storage reads
		/// and writes SensorState records. It returns the same result as the static
		/// _GetHandlerInfo, which this class calls internally.
		/// </summary>
		public HandlerInfo GetHandlerInfo(HandlerInfo handlerInfo)
		{
			var newHandlerInfo = new HandlerInfo(handlerInfo);
			newHandlerInfo.Name = "SensorState";
			newHandlerInfo.StorageType = typeof(Handlers.SensorState.SensorState);
			return newHandlerInfo;
		}

		public static HandlerInfo _GetHandlerInfo(HandlerInfo handlerInfo)
		{
			var newHandlerInfo = new HandlerInfo(handlerInfo);
			newHandlerInfo.Name = "SensorState";
			newHandlerInfo.StorageType = typeof(SensorState);
			return newHandlerInfo;
		}
	}
}
