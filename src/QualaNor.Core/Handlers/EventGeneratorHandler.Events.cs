using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.EventTriggers;
using QualaNor.Core.Notifications;
using QualaNor.TableStorage;

namespace QualaNor.Core.Handlers
{
    public partial class EventGeneratorHandler
    {
        /// <summary>
        /// Raises an event when a sensor's trigger is met and none of that trigger is open; with an
        /// auto-close timeout each alarming measurement moves the event's close deadline on. False
        /// when an open event of these sensors changed meanwhile, so the caller runs it again.
        /// </summary>
        private async Task<bool> TryProcessBatch(IReadOnlyList<MeasurementPacket> packets)
        {
            var sensorIds = packets.Select(m => m.SensorID).Distinct().ToArray();
            using CoreDbContext db = new(QualaNor.Core.Authentication.AuthContext.FullSystemAccess);
            // The SQLite gate is taken before the transaction and, by using order, released after
            // it; other providers get null.
            using var writer = await WaitForLocalSqliteWriter(db).ConfigureAwait(false);
            await using var transaction = await BeginSensorTransaction(db, sensorIds).ConfigureAwait(false);

            var openEvents = await db.Events.OfType<TelemetryEvent>()
                .Where(m => m.IsOpen && m.SensorId.HasValue && sensorIds.Contains(m.SensorId.Value))
                .ToListAsync().ConfigureAwait(false);
            // The state as read here is compared with the stored state just before saving.
            var snapshot = openEvents.Select(eventStateSnapshot).ToArray();

            foreach (var packet in packets.Where(m => m.Measurements?.Length > 0))
            {
                var sensor = await db.Sensors.FirstOrDefaultAsync(m => m.ID == packet.SensorID).ConfigureAwait(false);
                if (sensor == null)
                    continue;

                var triggers = db.EventTriggers.ForSensor(sensor).OfType<TelemetryEventTrigger>().ToArray();
                // Measurements run oldest first, so a new event takes the earliest alarming
                // timestamp and the auto-close fields take the latest.
                foreach (var trigger in triggers)
                    foreach (var measurement in packet.Measurements.OrderBy(m => m.Timestamp))
                    {
                        // An idle measurement is meant for the one idle trigger that timed out.
                        if (measurement is SensorIdle.SensorIdleMeasurement idle && idle.TriggerId != trigger.ID)
                            continue;
                        if (trigger.Evaluate(measurement) == true)
                            RaiseOrRefresh(db, openEvents, sensor, trigger, measurement);
                    }
            }

            // On a mismatch nothing is saved, and returning false makes the retry loop start over
            // with a fresh context.
            if (!await IsUnchanged(db, snapshot).ConfigureAwait(false))
            {
                await transaction.RollbackAsync().ConfigureAwait(false);
                return false;
            }

            // Only events created in this batch get notifications; refreshed deadlines on existing
            // events do not.
            await NotificationProducer.Instance.AddTelemetryNotifications(db, openEvents.Where(m => db.Entry(m).State == EntityState.Added).ToArray()).ConfigureAwait(false);
            await db.SaveChangesAsync().ConfigureAwait(false);
            await transaction.CommitAsync().ConfigureAwait(false);
            return true;
        }

        private static void RaiseOrRefresh(CoreDbContext db, List<TelemetryEvent> openEvents, Sensor sensor, TelemetryEventTrigger trigger, IStorageEntity measurement)
        {
            // The timestamp is taken as UTC whatever its Kind; SpecifyKind keeps the clock value,
            // so 12:00 local becomes 12:00 UTC.
            var timestamp = new DateTimeOffset(DateTime.SpecifyKind(measurement.Timestamp, DateTimeKind.Utc));
            // New events are added to openEvents as well, so later alarming measurements in the
            // batch refresh that event instead of raising a second one.
            var evt = openEvents.FirstOrDefault(m => m.SensorId == sensor.ID && m.TriggerId == trigger.ID);
            if (evt == null)
            {
                evt = new TelemetryEvent
                {
                    Timestamp = timestamp,
                    Priority = trigger.Priority,
                    Name = $"{trigger.GetDisplayName()} - {sensor.SerialNo}",
                    Description = trigger.WriteEventDescription(measurement),
                    EventStatus = EventStatus.Active,
                    IsOpen = true,
                    IsBlocking = trigger.Priority != QualaNor.Core.Classes.Enums.EventPriority.Low,
                    Location = sensor.IsStatic ? sensor.StaticLocation : (measurement as QualaNor.Providers.Measurement)?.Location,
                    SensorId = sensor.ID,
                    TriggerId = trigger.ID,
                    DomainId = sensor.DomainId,
                    CustomerId = sensor.CustomerId,
                    FacilityId = sensor.FacilityId
                };
                db.Add(evt);
                openEvents.Add(evt);
            }

            if (trigger.AutoCloseTimeout is { } timeout && timeout > TimeSpan.Zero)
            {
                // A new token invalidates any deadline the auto-close scan has already read, so
                // that scan leaves this event open.
                evt.AutoCloseToken = Guid.NewGuid();
                evt.AutoCloseMeasurementTimestamp = timestamp;
                // The deadline counts from processing time, not from the measurement: a 10-minute
                // timeout handled at 12:00 is due at 12:10, even for an 11:55 reading.
                evt.AutoCloseDueUtc = DateTimeOffset.UtcNow + timeout;
            }
        }

        /// <summary>
        /// Closes the due events whose deadline has not moved on since it was read (same token).
        /// </summary>
        private async Task<bool> TryCloseExpiredEvents(IReadOnlyList<AutoCloseObject> deadlines)
        {
            var sensorIds = deadlines.Select(m => m.SensorId).Distinct().ToArray();
            var eventIds = deadlines.Select(m => m.EventId).ToArray();
            using CoreDbContext db = new(QualaNor.Core.Authentication.AuthContext.FullSystemAccess);
            using var writer = await WaitForLocalSqliteWriter(db).ConfigureAwait(false);
            await using var transaction = await BeginSensorTransaction(db, sensorIds).ConfigureAwait(false);

            var events = await db.Events.OfType<TelemetryEvent>()
                .Where(m => eventIds.Contains(m.ID))
                .ToListAsync().ConfigureAwait(false);
            var snapshot = events.Select(eventStateSnapshot).ToArray();

            foreach (var evt in events)
            {
                var deadline = deadlines.First(m => m.EventId == evt.ID);
                // Events that were closed, or refreshed with a new token, since the scan are left
                // untouched.
                if (!evt.IsOpen || evt.AutoCloseToken != deadline.Token)
                    continue;

                evt.IsOpen = false;
                // The recorded close time is the deadline even when the scan runs later; the
                // current time is used only when there is no deadline.
                evt.DateClosed = evt.AutoCloseDueUtc ?? DateTimeOffset.UtcNow;
                evt.AutoCloseToken = null;
                evt.AutoCloseDueUtc = null;
            }

            if (!await IsUnchanged(db, snapshot).ConfigureAwait(false))
            {
                await transaction.RollbackAsync().ConfigureAwait(false);
                return false;
            }

            await NotificationProducer.Instance.AddTelemetryNotifications(db, events.Where(m => db.Entry(m).Property(e => e.IsOpen).IsModified).ToArray()).ConfigureAwait(false);
            await db.SaveChangesAsync().ConfigureAwait(false);
            await transaction.CommitAsync().ConfigureAwait(false);
            return true;
        }

        /// <summary>
        /// True when the stored state of the read events still matches what was read.
        /// </summary>
        private static async Task<bool> IsUnchanged(CoreDbContext db, IReadOnlyCollection<EventState> snapshot)
        {
            var ids = snapshot.Select(m => m.Id).ToArray();
            var stored = await GetEventStates(db.Events.OfType<TelemetryEvent>().Where(m => ids.Contains(m.ID)))
                .ToArrayAsync().ConfigureAwait(false);
            // Record equality compares every projected field. A deleted event shortens the stored
            // list and fails the check, while an empty snapshot passes.
            return stored.Length == snapshot.Count && stored.All(snapshot.Contains);
        }
    }
}
