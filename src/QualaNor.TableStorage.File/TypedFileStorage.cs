/*
 * Stores entities of one type T in a DBreeze database in its own folder, with one table per
 * handler and sensor and rows keyed by measurement timestamp. The static constructor creates the
 * engine once per closed type. Every instance and table of that type shares it until the static
 * Dispose is called. Insert, Delete, DeleteRange and Count each open a transaction on one table
 * and finish within the call. Select and GetMostRecent hand their query to a TableEnumerable
 * instead of running it before they return.
 */
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Sylenix.Serialization.Bson;
using DBreeze;
using DBreeze.Transactions;
using DBreeze.Utils;
using Microsoft.Extensions.Logging;
using QualaNor.TableStorage.File.Internal;
using QualaNor.TableStorage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace QualaNor.TableStorage.File
{
    /// <summary>
    /// Manages reading and writing entities to and from file storage.
    /// </summary>
    internal class TypedFileStorage<T>
        : TableStorageBase
        where T : IStorageEntity
    {
        #region private storage

        private static readonly DBreezeEngine dBreezeEngine;
        private static ILogger log
        {
            get
            {
                // Evaluated on every access. Storage for LogMessage gets a DummyLogger, so storing
                // log messages produces no logging from this class.
                return typeof(T) == typeof(LogMessage) ? new DummyLogger() : LogHelper.GetLogger<TypedFileStorage<T>>();
            }
        }

        #endregion

        #region static constructor

        static TypedFileStorage()
        {
            try
            {
                // Uses the same GetFolderName result that FileStorage uses as its cache key, under
                // the path from the most recently constructed FileStorage. If the path is still
                // null, Path.Combine throws and the failure is rethrown as TableStorageException,
                // which leaves the type unusable for the rest of the process.
                var folder = Path.Combine(FileStorage.fileStoragePath, FileStorage.GetFolderName(typeof(T)));

                log.Debug(m => m("Creating an instance of DBreezeEngine for the folder '{0}'.", folder));
                dBreezeEngine = new DBreezeEngine(folder);
            }
            catch (Exception ex)
            {
                var message = $"An error occurred when trying to create a new {nameof(DBreezeEngine)} for {typeof(T).Name} typed file storage.";
                throw new TableStorageException(message, ex);
            }
        }

        #endregion

        #region public static methods

        /// <summary>
        /// Static, so it closes the one engine shared by every instance and table of this T.
        /// </summary>
        public static void Dispose()
        {
            dBreezeEngine?.Dispose();
        }

        #endregion

        #region ITableStorage members

        public override async Task Insert(MeasurementPacket measurementPacket)
        {
            log.Trace(m => m("Inserting measurement packet."));
            log.Trace(m => m("Getting table name for handler {0} and sensor {1}.", measurementPacket.HandlerInfo.Name, measurementPacket.SensorID));
            var tableName = GetTableName(measurementPacket.HandlerInfo.Name, measurementPacket.SensorID);

            log.Trace(m => m("Found table name '{0}'.", tableName));

            using (var transaction = dBreezeEngine.GetTransaction(eTransactionTablesLockTypes.SHARED, tableName))
            {
                log.Trace(m => m("Inserting measurements."));

                // Write measurements in measurement packet to storage
                foreach (var tsm in measurementPacket.Measurements)
                {
                    // A measurement that is not a T throws InvalidCastException before Commit, so
                    // none of the packet's rows are committed.
                    var etsm = (T)tsm;
                    // Keyed by timestamp, so a later measurement with the same timestamp replaces
                    // the row for that key.
                    transaction.Insert(tableName, etsm.Timestamp, etsm);
                }
                
                log.Trace(m => m("Committing measurement inserts."));
                transaction.Commit();
            }

            log.Trace(m => m("Returning successful from insert operation."));
        }

        public override async Task Delete(MeasurementPacket measurementPacket)
        {
            log.Trace(m => m("Deleting measurement packet."));
            log.Trace(m => m("Getting table name for handler {0} and sensor {1}.", measurementPacket.HandlerInfo.Name, measurementPacket.SensorID));
            var tableName = GetTableName(measurementPacket.HandlerInfo.Name, measurementPacket.SensorID);

            log.Trace(m => m("Found table name '{0}'.", tableName));

            using (var transaction = dBreezeEngine.GetTransaction(eTransactionTablesLockTypes.SHARED, tableName))
            {
                log.Trace(m => m("Deleting measurements."));

                foreach (var tsm in measurementPacket.Measurements)
                {
                    var etsm = (T)tsm;
                    // Only each measurement's timestamp is used to find its row; the other values
                    // are not compared.
                    transaction.RemoveKey(tableName, etsm.Timestamp);
                }

                log.Trace(m => m("Committing measurement deletes."));
                transaction.Commit();
            }

            log.Trace(m => m("Returning successful from delete operation."));
        }

        public override async Task DeleteRange(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true)
        {
            log.Trace(m => m("Deleting measurement packet."));
            log.Trace(m => m("Getting table name for handler {0} and sensor {1}.", handlerInfo.Name, sensorId));
            var tableName = GetTableName(handlerInfo.Name, sensorId);

            log.Trace(m => m("Found table name '{0}'.", tableName));

            // ToUniversalTime leaves Utc values unchanged and treats Unspecified as local time. A
            // null to means no upper bound.
            var fromDateTime = from.ToUniversalTime();
            var toDateTime = (to ?? DateTime.MaxValue).ToUniversalTime();

            using (var transaction = dBreezeEngine.GetTransaction(eTransactionTablesLockTypes.SHARED, tableName))
            {
                log.Trace(m => m("Deleting measurements."));

                // Walks keys from the upper bound down to the lower one, and the include flags
                // decide whether rows at the boundary timestamps are removed. All removals commit
                // together.
                var typedStorageQuery = transaction.SelectBackwardFromTo<DateTime, T>(tableName, toDateTime, includeStopKey, fromDateTime, includeStartKey, false);

                foreach (var row in typedStorageQuery)
                {
                    transaction.RemoveKey(tableName, row.Key);
                }

                log.Trace(m => m("Committing measurement deletes."));
                transaction.Commit();
            }

            log.Trace(m => m("Returning successful from delete operation."));
        }

        public override Task<IEnumerable<IStorageEntity>> Select(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true, int? take = null)
        {
            var tableName = GetTableName(handlerInfo.Name, sensorId);
            // Only the table name is computed now. The range conversion and the query run inside
            // this lambda, against the transaction the enumerator supplies.
            var tableEnumerable = new TableEnumerable(dBreezeEngine, tableName, (transaction) =>
            {
                var fromDateTime = from.ToUniversalTime();
                var toDateTime = (to ?? DateTime.MaxValue).ToUniversalTime();
                var typedStorageQuery = transaction.SelectForwardFromTo<DateTime, T>(tableName, fromDateTime, includeStartKey, toDateTime, includeStopKey, false);

                // Results come oldest first. With take set, only the first take rows are kept, so
                // 10:00 to 11:00 with take 2 yields that hour's two earliest rows. A null take
                // returns the whole range.
                var storageEntities = (take.HasValue ? typedStorageQuery.Take(take.Value) : typedStorageQuery).Select(m => m.Value).Cast<IStorageEntity>();

                return storageEntities;
            });

            var task = Task.FromResult<IEnumerable<IStorageEntity>>(tableEnumerable);
            return task;
        }

        public override Task<int> Count(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true)
        {
            int retVal;
            var tableName = GetTableName(handlerInfo.Name, sensorId);
            var fromDateTime = from.ToUniversalTime();
            var toDateTime = (to ?? DateTime.MaxValue).ToUniversalTime();

            using (var transaction = dBreezeEngine.GetTransaction(eTransactionTablesLockTypes.EXCLUSIVE, tableName))
            {
                log.Trace(m => m("Deleting measurements."));

                // The count enumerates every key in the range, so its cost grows with the row
                // count. It runs synchronously and comes back as a completed task.
                var typedStorageQuery = transaction.SelectBackwardFromTo<DateTime, T>(tableName, toDateTime, includeStopKey, fromDateTime, includeStartKey, false);

                retVal = typedStorageQuery.Count();
            }

            return Task.FromResult(retVal);
        }

        public override Task<IEnumerable<IStorageEntity>> GetMostRecent(HandlerInfo handlerInfo, Guid sensorId, int take)
        {
            var tableName = GetTableName(handlerInfo.Name, sensorId);
            var tableEnumerable = new TableEnumerable(dBreezeEngine, tableName, (transaction) =>
            {
                // Reading backward gives newest first, so take 3 returns the three latest rows in
                // descending timestamp order.
                var typedStorageQuery = transaction.SelectBackward<DateTime, T>(tableName, false);

                var storageEntities = typedStorageQuery.Take(take).Select(m => m.Value).Cast<IStorageEntity>();

                return storageEntities;
            });

            var task = Task.FromResult<IEnumerable<IStorageEntity>>(tableEnumerable);
            return task;
        }

        private static string GetTableName(string handler, Guid sensorID)
        {
            // An empty sensor ID gives a table named after the handler alone. Otherwise the name
            // is "SensorData_", the handler, an underscore and the GUID in hyphenated form, e.g.
            // SensorData_Temp_ plus 36 characters.
            var tableName = sensorID == Guid.Empty
                ? handler
                : $"{"SensorData"}_{handler}_{sensorID}";

            return tableName;
        }

        #endregion
    }
}
