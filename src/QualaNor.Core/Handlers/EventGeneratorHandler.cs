/*
 * Turns batches of measurement packets into event work, running each attempt inside the provider's
 * EF Core execution strategy and repeating it up to five times while the attempt reports that
 * event state changed underneath it. Writes are serialized per sensor in one of two ways. On SQL
 * Server, transaction-owned application locks are taken inside a read-committed transaction. On
 * SQLite, a process-wide semaphore keyed by connection string is used together with a serializable
 * transaction. Expired auto-close deadlines go through the same retry path.
 */
using System.Data;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.TableStorage;
using QualaNor.Observable;
using Sylenix.Logging;

namespace QualaNor.Core.Handlers
{
    /// <summary>
    /// Responsible for evaluating device measurements for triggered events.
    /// </summary>
    public partial class EventGeneratorHandler : IBatchedDeferredMeasurementHandler
    {
        private static ILogger log => LogHelper.GetLogger<EventGeneratorHandler>();
        private static readonly ActivitySource activitySource = new("QualaNor.EventGenerator");
        /// <summary>
        /// Shared by all handler instances and guarded by locking the dictionary itself; an entry
        /// exists only while its Users count is above zero.
        /// </summary>
        private static readonly Dictionary<string, WriterGate> sqliteWriters = [];
        /// <summary>
        /// Kept as an expression so GetEventStates can translate it into SQL, and compiled once
        /// into eventStateSnapshot so tracked entities give the same snapshot shape in memory.
        /// </summary>
        private static readonly Expression<Func<TelemetryEvent, EventState>> eventStateProjection =
            evt => new EventState(
                evt.ID,
                evt.DateModified,
                evt.AutoCloseToken,
                evt.AutoCloseDueUtc,
                evt.AutoCloseMeasurementTimestamp,
                evt.DateClosed);
        private static readonly Func<TelemetryEvent, EventState> eventStateSnapshot = eventStateProjection.Compile();

        private sealed record EventState(
            Guid Id,
            DateTimeOffset DateModified,
            Guid? AutoCloseToken,
            DateTimeOffset? AutoCloseDueUtc,
            DateTimeOffset? AutoCloseMeasurementTimestamp,
            DateTimeOffset? DateClosed);
        private sealed class WriterGate
        {
            /// <summary>
            /// Counts both waiters and holders: it is raised under the dictionary lock before
            /// waiting and lowered when a lease is disposed.
            /// </summary>
            public int Users;
            public readonly SemaphoreSlim Semaphore = new(1, 1);
        }
        private sealed class WriterLease(string key, WriterGate gate) : IDisposable
        {
            private readonly string key = key;
            private WriterGate? current = gate;
            public void Dispose()
            {
                // The exchange makes Dispose idempotent, so a second call sees null and never
                // releases the semaphore twice.
                WriterGate? gate = Interlocked.Exchange(ref current, null);
                if (gate is null)
                    return;

                lock (sqliteWriters)
                {
                    gate.Semaphore.Release();
                    // The last user removes the entry and disposes the semaphore; a later caller
                    // with the same key creates a fresh gate.
                    if (--gate.Users != 0)
                        return;

                    sqliteWriters.Remove(key);
                    gate.Semaphore.Dispose();
                }
            }
        }
        public Func<MeasurementPacket, Task> NextHandler { get; set; }
        public HandlerInfo GetHandlerInfo(HandlerInfo handlerInfo)
        {
            var defaultHandlerInfo = new HandlerInfo(handlerInfo);
            defaultHandlerInfo.Name = handlerInfo.Name;
            defaultHandlerInfo.StorageType = typeof(TelemetryEvent);
            return defaultHandlerInfo;
        }

        public Task<bool> Process(MeasurementPacket measurementPacket)
        {
            return ProcessBatch([measurementPacket]);
        }

        public async Task<bool> ProcessBatch(IReadOnlyList<MeasurementPacket> packets)
        {
            // A null Measurements array counts as empty because null > 0 is false; an empty packet
            // list also returns true here.
            if (!packets.Any(packet => packet.Measurements?.Length > 0))
                return true;

            Stopwatch timer = Stopwatch.StartNew();
            await ExecuteWithConcurrencyRetry(() => TryProcessBatch(packets)).ConfigureAwait(false);
            log.Trace(m => m("Event generator process finished ({0:0.00}ms).", timer.Elapsed.TotalMilliseconds));
            return true;
        }

        private static IQueryable<EventState> GetEventStates(IQueryable<TelemetryEvent> events) =>
            events.Select(eventStateProjection);

        private static async Task ExecuteWithConcurrencyRetry(Func<Task<bool>> operation)
        {
            using CoreDbContext strategyContext = new(QualaNor.Core.Authentication.AuthContext.FullSystemAccess);
            var strategy = strategyContext.Database.CreateExecutionStrategy();
            await strategy.ExecuteAsync(async () =>
            {
                const int maximumAttempts = 5;
                // A false result means the attempt saw conflicting state and is rerun; an
                // exception leaves the loop and goes to the strategy instead.
                for (int attempt = 0; attempt < maximumAttempts; attempt++)
                {
                    if (await operation().ConfigureAwait(false))
                        return;
                }
                throw new DbUpdateConcurrencyException("Sensor event state kept changing while preparing the event batch.");
            }).ConfigureAwait(false);
        }

        private static async Task<IDbContextTransaction> BeginSensorTransaction(CoreDbContext dbContext, params Guid[] sensorIds)
        {
            bool sqlServer = dbContext.Database.IsSqlServer();
            // SQL Server gets its serialization from the application locks below, so ReadCommitted
            // is enough; other providers rely on Serializable.
            var isolation = sqlServer ? IsolationLevel.ReadCommitted : IsolationLevel.Serializable;
            IDbContextTransaction transaction;
            using (activitySource.StartActivity("AcquireTransaction"))
            {
                transaction = await dbContext.Database.BeginTransactionAsync(isolation).ConfigureAwait(false);
            }
            try
            {
                if (sqlServer && sensorIds.Length != 0)
                {
                    FormattableString lockCommand = CreateSensorLockCommand(sensorIds);
                    await dbContext.Database.ExecuteSqlInterpolatedAsync(lockCommand).ConfigureAwait(false);
                }
                return transaction;
            }
            catch
            {
                // Disposing an uncommitted transaction rolls it back, so a failed lock does not
                // leave an open transaction.
                await transaction.DisposeAsync().ConfigureAwait(false);
                throw;
            }
        }

        internal static FormattableString CreateSensorLockCommand(Guid[] sensorIds)
        {
            // Deduplicating and sorting makes every caller request locks in the same order, which
            // avoids deadlocks between overlapping batches. For ids {b, a, b} this yields two
            // resources, a then b, bound to placeholders {0} and {1}.
            object[] resources = sensorIds.Distinct()
                .OrderBy(id => id)
                .Select(id => (object)$"QualaNor.EventGenerator/{id:N}")
                .ToArray();
            StringBuilder template = new("DECLARE @result int;\n");
            for (int resource = 0; resource < resources.Length; resource++)
                template.Append("EXEC @result = sys.sp_getapplock @Resource = {").Append(resource).Append("}, ")
                    .Append("@LockMode = 'Exclusive', @LockOwner = 'Transaction', @LockTimeout = 30000;\n")
                    .Append("IF @result < 0 THROW 51000, 'Unable to acquire the sensor event lock.', 1;\n");
            // The resource names stay separate format arguments, so ExecuteSqlInterpolatedAsync
            // sends them as SQL parameters rather than text.
            return FormattableStringFactory.Create(template.ToString(), resources);
        }

        private static async Task<IDisposable?> WaitForLocalSqliteWriter(CoreDbContext dbContext)
        {
            if (!dbContext.Database.IsSqlite())
                return null;

            // Contexts using the same connection string share one gate, so only one local writer
            // runs at a time per database.
            string key = dbContext.Database.GetDbConnection().ConnectionString;
            WriterGate gate;
            lock (sqliteWriters)
            {
                if (!sqliteWriters.TryGetValue(key, out gate!))
                    sqliteWriters.Add(key, gate = new());
                // The count is raised before waiting so a concurrent lease disposal cannot remove
                // and dispose this gate while it is awaited.
                gate.Users++;
            }

            using (activitySource.StartActivity("LocalWriterWait"))
                await gate.Semaphore.WaitAsync().ConfigureAwait(false);
            // The caller must dispose the lease to let the next writer in; non-SQLite callers get
            // null, which a using statement accepts.
            return new WriterLease(key, gate);
        }

        internal Task CloseExpiredEvent(AutoCloseObject autoCloseObject) =>
            CloseExpiredEvents([autoCloseObject]);

        /// <summary>
        /// The whole deadline list is retried as one unit.
        /// </summary>
        internal Task CloseExpiredEvents(IReadOnlyList<AutoCloseObject> deadlines) =>
            ExecuteWithConcurrencyRetry(() => TryCloseExpiredEvents(deadlines));
    }
}
