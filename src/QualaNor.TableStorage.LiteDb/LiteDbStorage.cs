/*
 * Stores measurement entities in LiteDB files, with one collection per handler and sensor, keyed
 * by each entity's timestamp. Each operation that touches data first resolves its collection
 * through GetTable. On first use GetTable opens the database file and caches the collection in a
 * process-wide dictionary shared by all instances, so later calls for the same handler and sensor
 * reuse the open file. Reads and writes run synchronously and return already-completed tasks. Any
 * failure is logged and rethrown as TableStorageException. Range operations convert their bounds
 * to UTC and compare them against the _id field, which holds the timestamp.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace QualaNor.TableStorage.LiteDb
{
    using Sylenix.CS.Universal.Concurrency;
    using global::LiteDB;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Implements the table-storage operations over local LiteDB files. The constructor registers
    /// the timestamp key and the date encodings on its mapper, and it rejects options that have no
    /// path.
    /// </summary>
    public class LiteDbStorage : TableStorageBase
    {
        /// <summary>
        /// Static and keyed only by GetTableKey, so instances whose options have different paths
        /// still share one collection per handler and sensor. Nothing in this class removes
        /// entries, so opened databases stay open.
        /// </summary>
        private static readonly ThreadSafeDictionary<string, LiteCollection<IStorageEntity>> tables = new ThreadSafeDictionary<string, LiteCollection<IStorageEntity>>();
        private readonly string fileStoragePath;
        private readonly IOptions<TableStorageOptions> optionsAccessor;
        private readonly BsonMapper mapper;
        /// <summary>
        /// Used only when the options give no connection string; GetTable appends it after the
        /// filename setting.
        /// </summary>
        private const string DEFAULT_CONNECTION_STRING = "journal=False; mode=Exclusive";
        /// <summary>
        /// This is LiteDB's document key field, and the mapper stores each entity's Timestamp in
        /// it, so range queries on it filter by time.
        /// </summary>
        private const string ID_FIELD_NAME = "_id";

        public LiteDbStorage(IOptions<TableStorageOptions> optionsAccessor)
        {
            this.optionsAccessor = optionsAccessor ?? throw new ArgumentNullException(nameof(optionsAccessor));
            this.mapper = new LiteDbMapper();
            // Timestamp is the document id and automatic ids are off, so a collection holds at
            // most one entity per timestamp, and Upsert with a repeated timestamp replaces the
            // earlier entity.
            this.mapper.Entity<IStorageEntity>()
                .Id(x => x.Timestamp, false);

            // DateTime values are stored as Int64 UTC ticks and read back with Kind Utc, so a
            // Local value comes back as the same instant expressed in UTC.
            this.mapper.RegisterType<DateTime>(
                (DateTime datetime) =>
                {
                    // An Unspecified value has no defined instant to convert, so it throws instead
                    // of being stored.
                    if (datetime.Kind == DateTimeKind.Unspecified)
                    {
                        throw new NotSupportedException("Date/time values cannot be stored in table storage when their kind is 'Unspecified'.");
                    }

                    return datetime.ToUniversalTime().Ticks;
                },
                (BsonValue bsonvalue) =>
                {
                    return new DateTime(bsonvalue.AsInt64, DateTimeKind.Utc);
                });

            // A DateTimeOffset keeps only its UTC ticks and reads back with a zero offset, so the
            // instant survives but the original offset does not.
            this.mapper.RegisterType<DateTimeOffset>(
                (dto) => dto.UtcTicks,
                (BsonValue bsonvalue) => new DateTimeOffset(bsonvalue.AsInt64, TimeSpan.Zero)
                );

            // Value itself may be null; both a null Value and a null Path are rejected here.
            var path = optionsAccessor.Value?.Path;
            if (path == null)
            {
                throw new ArgumentException("The table storage options path cannot be null.", nameof(optionsAccessor));
            }
            this.fileStoragePath = path;
        }

        /// <summary>
        /// Upserts each measurement of the packet into its handler-and-sensor collection. Null or
        /// empty Measurements does nothing and still returns a completed task.
        /// </summary>
        public override Task Insert(MeasurementPacket measurementPacket)
        {
            var logger = this.GetLogger(measurementPacket.HandlerInfo?.ProviderMeasurementType);
            try
            {
                if (measurementPacket?.Measurements?.Any() == true)
                {
                    var sw = Stopwatch.StartNew();
                    var table = GetTable(measurementPacket.HandlerInfo, measurementPacket.SensorID);

                    foreach (var measurement in measurementPacket.Measurements)
                    {
                        // Because the key is the timestamp, a measurement whose timestamp is
                        // already stored overwrites that entity instead of adding a second one.
                        table.Upsert(measurement.Timestamp, measurement);
                    }

                    var duration = sw.Elapsed;
                    logger.Trace(m => m("Insert took {0:0.00}ms. (handler: {1})", sw.Elapsed.TotalMilliseconds, measurementPacket.HandlerInfo));

                    // INSERT_WARNING_TIMEOUT comes from the base class; reaching it only adds a
                    // warning, and the insert still counts as done.
                    if (duration >= INSERT_WARNING_TIMEOUT)
                    {
                        logger.Warn(m => m("It took longer than expected to insert {0} measurement(s) into table storage. ({1:0.00}ms) (handler: {2})", measurementPacket.Measurements.Count(), duration.TotalMilliseconds, measurementPacket.HandlerInfo));
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(m => m("There was an error trying to insert a '{0}' measurement packet.", measurementPacket?.HandlerInfo), ex);
                // The original exception is logged and kept as the inner exception, so callers
                // only need to catch TableStorageException.
                throw new TableStorageException("There was an error trying to store the provider result.", ex);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Removes stored entities by the timestamps of the packet's measurements, one delete per
        /// timestamp; no other field of the measurements is compared.
        /// </summary>
        public override Task Delete(MeasurementPacket measurementPacket)
        {
            var logger = this.GetLogger(measurementPacket.HandlerInfo?.ProviderMeasurementType);
            try
            {
                if (measurementPacket?.Measurements?.Any() == true)
                {
                    var sw = Stopwatch.StartNew();
                    var table = GetTable(measurementPacket.HandlerInfo, measurementPacket.SensorID);

                    foreach (var measurement in measurementPacket.Measurements)
                    {
                        table.Delete(measurement.Timestamp);
                    }

                    var duration = sw.Elapsed;
                    logger.Trace(m => m("Delete took {0:0.00}ms. (handler: {1})", sw.Elapsed.TotalMilliseconds, measurementPacket.HandlerInfo));

                    // Deletes reuse the insert warning threshold.
                    if (duration >= INSERT_WARNING_TIMEOUT)
                    {
                        logger.Warn(m => m("It took longer than expected to delete {0} measurement(s) from table storage. ({1:0.00}ms) (handler: {2})", measurementPacket.Measurements.Count(), duration.TotalMilliseconds, measurementPacket.HandlerInfo));
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(m => m("There was an error trying to delete a '{0}' measurement packet.", measurementPacket?.HandlerInfo), ex);
                throw new TableStorageException("There was an error trying to delete the provider result.", ex);
            }

            return Task.CompletedTask;
        }

        public override Task<IEnumerable<IStorageEntity>> GetMostRecent(HandlerInfo handlerInfo, Guid sensorId, int take)
        {
            var logger = this.GetLogger(handlerInfo?.ProviderMeasurementType);
            try
            {
                var table = this.GetTable(handlerInfo, sensorId);
                // Ordering every document by _id descending puts the newest timestamps first, so
                // skipping none and taking take returns the take most recent entities.
                var result = table.Find(Query.All(Query.Descending), 0, take);
                return Task.FromResult(result);
            }
            catch (Exception ex)
            {
                logger.Error($"There was an error trying to read the most recent entity from file storage.", ex);
                throw new TableStorageException("There was an error trying to read the most recent entity from file storage.", ex);
            }
        }

        /// <summary>
        /// Returns entities whose timestamp lies between from and to, with each bound inclusive or
        /// exclusive according to its flag. A null to leaves the range open at the top, and a null
        /// take returns every match.
        /// </summary>
        public override Task<IEnumerable<IStorageEntity>> Select(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true, int? take = default)
        {
            var logger = this.GetLogger(handlerInfo?.ProviderMeasurementType);
            try
            {
                var table = this.GetTable(handlerInfo, sensorId);
                // Stored timestamps are UTC, so the bounds are converted first; ToUniversalTime
                // treats an Unspecified from as local time.
                var fromUtc = from.ToUniversalTime();
                var startExpr = includeStartKey ? new Func<string, BsonValue, BsonExpression>(Query.GTE) : Query.GT;
                // When to is null, this default is computed but never used, because the query
                // below then has no upper bound.
                var toUtc = to?.ToUniversalTime() ?? default(DateTime);
                var stopExpr = includeStopKey ? new Func<string, BsonValue, BsonExpression>(Query.LTE) : Query.LT;
                var takeInt = take ?? int.MaxValue;
                // Example: from 10:00, to 11:00, includeStartKey true and includeStopKey false
                // build _id >= 10:00 and _id < 11:00, so an entity at exactly 11:00 is left out.
                var result = to.HasValue
                    ? table.Find(Query.And(Query.And(startExpr(ID_FIELD_NAME, fromUtc), stopExpr(ID_FIELD_NAME, toUtc))), 0, takeInt)
                    : table.Find(Query.And(startExpr(ID_FIELD_NAME, fromUtc)), 0, takeInt);

                return Task.FromResult(result);
            }
            catch (Exception ex)
            {
                logger.Error($"There was an error trying to read entities from file storage.", ex);
                throw new TableStorageException($"There was an error trying to read entities from file storage.", ex);
            }
        }

        /// <summary>
        /// Deletes every entity that Select would match for the same range and flags, with no take
        /// limit. The number of deleted entities is not returned to the caller.
        /// </summary>
        public override Task DeleteRange(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true)
        {
            var logger = this.GetLogger(handlerInfo?.ProviderMeasurementType);
            try
            {
                var table = this.GetTable(handlerInfo, sensorId);
                var fromUtc = from.ToUniversalTime();
                var startExpr = includeStartKey ? new Func<string, BsonValue, BsonExpression>(Query.GTE) : Query.GT;
                var toUtc = to?.ToUniversalTime() ?? default(DateTime);
                var stopExpr = includeStopKey ? new Func<string, BsonValue, BsonExpression>(Query.LTE) : Query.LT;
                var result = to.HasValue
                    ? table.DeleteMany(Query.And(startExpr(ID_FIELD_NAME, fromUtc), stopExpr(ID_FIELD_NAME, toUtc)))
                    : table.DeleteMany(startExpr(ID_FIELD_NAME, fromUtc));

                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                logger.Error($"There was an error trying to delete entities from file storage.", ex);
                throw new TableStorageException($"There was an error trying to delete entities from file storage.", ex);
            }
        }

        /// <summary>
        /// Counts entities using the same range and bound rules as Select, with no take limit.
        /// </summary>
        public override Task<int> Count(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true)
        {
            var logger = this.GetLogger(handlerInfo?.ProviderMeasurementType);
            try
            {
                var table = this.GetTable(handlerInfo, sensorId);
                var fromUtc = from.ToUniversalTime();
                var startExpr = includeStartKey ? new Func<string, BsonValue, BsonExpression>(Query.GTE) : Query.GT;
                var toUtc = to?.ToUniversalTime() ?? default(DateTime);
                var stopExpr = includeStopKey ? new Func<string, BsonValue, BsonExpression>(Query.LTE) : Query.LT;
                var result = to.HasValue
                    ? table.Count(Query.And(startExpr(ID_FIELD_NAME, fromUtc), stopExpr(ID_FIELD_NAME, toUtc)))
                    : table.Count(startExpr(ID_FIELD_NAME, fromUtc));

                return Task.FromResult(result);
            }
            catch (Exception ex)
            {
                logger.Error($"There was an error trying to read entities from file storage.", ex);
                throw new TableStorageException($"There was an error trying to read entities from file storage.", ex);
            }
        }

        /// <summary>
        /// Returns the cached collection for this handler and sensor. GetOrAdd runs the factory
        /// below only when the key is missing, so the file is opened only the first time that key
        /// is seen.
        /// </summary>
        private LiteCollection<IStorageEntity> GetTable(HandlerInfo handler, Guid sensorId)
        {
            var tableKey = GetTableKey(handler, sensorId);
            var result
                = tables.GetOrAdd(tableKey,
                k =>
                {
                    string path = null;
                    // Without a sensor, the file sits directly in the storage path as
                    // '<handler>.db'. With a sensor, it goes into a per-handler subfolder and is
                    // named by the sensor id, as in '<path>/<handler>/<sensor id>.db'.
                    if (sensorId.Equals(Guid.Empty))
                    {
                        var dir = Path.Combine(this.fileStoragePath);
                        // CreateDirectory does nothing if the folder already exists.
                        Directory.CreateDirectory(dir);
                        path = Path.Combine(dir, $"{handler.Name}.db");
                    }
                    else
                    {
                        var dir = Path.Combine(this.fileStoragePath, handler.Name);
                        Directory.CreateDirectory(dir);
                        path = Path.Combine(dir, $"{sensorId.ToString()}.db");
                    }

                    // A configured connection string replaces the default entirely, so it must set
                    // its own mode and journal options.
                    var connection = optionsAccessor.Value.ConnectionString;
                    if (string.IsNullOrEmpty(connection))
                    {
                        // always open file in exclusive mode - opening in shared mode thinking we can share data is going to corrupt the data.
                        connection = DEFAULT_CONNECTION_STRING;
                    }
                    var retry = 0;
                    LiteDatabase db = null;
                    LiteCollection<IStorageEntity> coll = null;
                    // Allows at most ten attempts: retry is 1 on the first pass and 10 on the
                    // last, and after that the condition fails.
                    while (coll == null && retry++ < 10)
                    {
                        try
                        {
                            var collName = handler.Name;
                            var target = path;
                            // Every attempt after the first opens a numbered sibling file and
                            // leaves the earlier file untouched; for example, 'sensor.db' becomes
                            // 'sensor_2.db' on attempt 2 and 'sensor_10.db' on attempt 10.
                            if (retry > 1)
                            {
                                var parent = Path.GetDirectoryName(path);
                                var filename = Path.GetFileNameWithoutExtension(path);
                                target = Path.Combine(parent, $"{filename}_{retry}.db");
                            }
                            // On success this database is never disposed here; it stays open
                            // behind the cached collection.
                            db = new LiteDatabase($"filename={target}; {connection}", mapper);
                            // Inside each file, the collection is named after the handler.
                            coll = (LiteCollection<IStorageEntity>)db.GetCollection<IStorageEntity>(collName);
                            // try to read, to confirm we are really opening this file (wrong file may be opened if we have collision)
                            var entity = coll.Find(Query.All(Query.Descending), 0, int.MaxValue).FirstOrDefault();
                        }
                        catch (InvalidCastException ex)
                        {
                            // Only an InvalidCastException from the cast or the trial read leads
                            // to a retry, and the failed database is disposed before the next file
                            // is tried. Any other exception leaves the factory and reaches the
                            // calling method's catch block.
                            db?.Dispose();
                            coll = null;
                            var logger = this.GetLogger(handler.ProviderMeasurementType);
                            logger.Error($"Unable to create LiteDb storage table {path}, attempt {retry}", ex);
                            continue;
                        }
                    }
                    // If all ten attempts fail, coll is still null, and that null is what GetOrAdd
                    // receives.
                    return coll;
                });

            return result;
        }

        /// <summary>
        /// Joins the handler name and the sensor id's string form with no separator. This key alone
        /// decides which cached collection a call gets, across all instances.
        /// </summary>
        internal static string GetTableKey(HandlerInfo handler, Guid sensorId)
        {
            var tableKey = handler.Name + sensorId.ToString();
            return tableKey;
        }

    }
}
