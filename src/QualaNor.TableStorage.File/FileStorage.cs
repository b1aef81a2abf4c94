/*
 * Routes table-storage calls for measurement data to one file-backed store per storage entity
 * type. Each public operation resolves that store from HandlerInfo.StorageType through
 * GetTypedStorage. GetTypedStorage caches a TypedFileStorage<T> per folder name in a static
 * dictionary. The operation then delegates the call, and any failure is logged and wrapped in
 * TableStorageException. The configured path sits in a static field that TypedFileStorage reads
 * once per entity type when it creates its engine, so a FileStorage must be constructed before the
 * first operation. Insert also checks timestamps before it delegates, because stored rows are
 * keyed by timestamp.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Serialization.Bson;
using DBreeze;
using DBreeze.Transactions;
using DBreeze.Utils;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using QualaNor.TableStorage.File.Internal;
using QualaNor.TableStorage;
using Sylenix.Logging;
using DBreeze.DataTypes;

namespace QualaNor.TableStorage.File
{
    /// <summary>
    /// Manages reading and writing entities to and from file storage.
    /// </summary>
    public class FileStorage : TableStorageBase
    {
        static FileStorage()
        {
            // DBreeze passes values it cannot serialize natively to these delegates, so entities
            // stored as table values are written and read as BSON. Setting them in the static
            // constructor makes them active before any typed store opens an engine.
            CustomSerializator.ByteArraySerializator = BsonNetSerializer.SerializeBsonNet;
            CustomSerializator.ByteArrayDeSerializator = BsonNetSerializer.DeserializeBsonNet;
        }

        #region private storage

        /// <summary>
        /// Shared by every FileStorage instance and keyed by GetFolderName's result. Two storage
        /// types that map to the same folder name share whichever instance was added first.
        /// </summary>
        private static ThreadSafeDictionary<string, ITableStorage> typedStorageDictionary = new ThreadSafeDictionary<string, ITableStorage>();
        /// <summary>
        /// Each constructor call overwrites this. A TypedFileStorage&lt;T&gt; reads it only in its
        /// static constructor, so a later change does not move the data of a type already in use.
        /// </summary>
        internal static string fileStoragePath;

        #endregion

        #region public constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FileStorage"/> class.
        /// </summary>
        public FileStorage(IOptions<TableStorageOptions> optionsAccessor)
            : base()
        {
            fileStoragePath = optionsAccessor.Value.Path;
        }

        #endregion

        #region ITableStorage members

        public override async Task Insert(MeasurementPacket measurementPacket)
        {
            // HandlerInfo is null-checked only for the logger. GetTypedStorage dereferences it, so
            // a null handler fails there and surfaces as TableStorageException.
            var log = GetLogger(measurementPacket.HandlerInfo?.ProviderMeasurementType);
            try
            {
                var stopWatch = Stopwatch.StartNew();
                log.Trace(m => m("Inserting measurement packet... (handler: {0})", measurementPacket.HandlerInfo));

                // A null or empty measurement list is not an error. It only logs a warning, skips
                // the typed store and still runs the timing check below.
                if (measurementPacket.Measurements == null || !measurementPacket.Measurements.Any())
                {
                    log.Warn(m => m("No measurement data. Nothing to do. (Handler - {0})", measurementPacket.HandlerInfo));
                }
                else
                {
                    // Timestamps become row keys in the typed store, so a default timestamp
                    // (DateTime.MinValue) is rejected before anything is written. The
                    // ArgumentException carries a NotSupportedException naming the sensor and
                    // handler, and the catch below wraps it again.
                    if (measurementPacket.Measurements.Any(m => m.Timestamp == default(DateTime)))
                    {
                        var notSupportedException = new NotSupportedException(string.Format("A measurement in the measurement packet for sensor ID '{0}' using the '{1}' handler does not have a timestamp.", measurementPacket.SensorID, measurementPacket.HandlerInfo));
                        throw new ArgumentException("The timestamp of a measurement is required.", nameof(IStorageEntity.Timestamp), notSupportedException);
                    }

                    // Only DateTimeKind.Utc passes; Local and Unspecified values are rejected, so
                    // every stored key is UTC. The message reports the first offending timestamp.
                    if (measurementPacket.Measurements.Any(m => m.Timestamp.Kind != DateTimeKind.Utc))
                    {
                        var notSupportedException = new NotSupportedException(string.Format("A measurement in the measurement packet for sensor ID '{0}' using the '{1}' handler has a non-UTC timestamp with a value of '{2}'.", measurementPacket.SensorID, measurementPacket.HandlerInfo, measurementPacket.Measurements.First(m => m.Timestamp.Kind != DateTimeKind.Utc).Timestamp));
                        throw new ArgumentException("The timestamp of a measurement must be in Coordinated Universal Time (UTC).", nameof(IStorageEntity.Timestamp), notSupportedException);
                    }

                    log.Trace(m => m("Getting typed storage."));

                    // On first use for a type, this creates the per-type engine inside the timed
                    // section.
                    var typeStorage = GetTypedStorage(measurementPacket.HandlerInfo);

                    log.Trace(m => m("Typed storage found."));

                    await typeStorage.Insert(measurementPacket).ConfigureAwait(false);
                }

                var duration = stopWatch.Elapsed;
                log.Trace(m => m("Finished inserting measurement packet. ({0:0.00}ms) (handler: {1})", duration.TotalMilliseconds, measurementPacket.HandlerInfo));

                // INSERT_WARNING_TIMEOUT comes from TableStorageBase. Exceeding it only logs a
                // warning, and the insert still counts as successful.
                if (duration >= INSERT_WARNING_TIMEOUT)
                {
                    log.Warn(m => m("It took longer than expected to insert {0} measurement(s) into table storage. ({1:0.00}ms) (handler: {2})", measurementPacket.Measurements.Count(), duration.TotalMilliseconds, measurementPacket.HandlerInfo));
                }

            }
            catch (Exception ex)
            {
                // Every exception, including the validation ArgumentExceptions above, is logged
                // and rethrown as TableStorageException with the original as inner exception.
                log.Error("There was an error trying to insert the measurement packet.", ex);
                throw new TableStorageException("There was an error trying to store the provider result.", ex);
            }
        }

        public override async Task Delete(MeasurementPacket measurementPacket)
        {
            var log = GetLogger(measurementPacket.HandlerInfo?.ProviderMeasurementType);

            try
            {
                // Delete, DeleteRange and Count follow the same pattern: resolve the typed store,
                // delegate, and wrap any failure.
                var typeStorage = GetTypedStorage(measurementPacket.HandlerInfo);
                await typeStorage.Delete(measurementPacket).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                log.Error("There was an error trying to read the most recent entity from file storage.", ex);
                throw new TableStorageException("There was an error trying to read the most recent entity from file storage.", ex);
            }
        }

        public override async Task DeleteRange(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true)
        {
            var log = GetLogger(handlerInfo?.ProviderMeasurementType);

            try
            {
                var typeStorage = GetTypedStorage(handlerInfo);
                await typeStorage.DeleteRange(handlerInfo, sensorId, from, to, includeStartKey, includeStopKey).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                log.Error("There was an error trying to read the most recent entity from file storage.", ex);
                throw new TableStorageException("There was an error trying to read the most recent entity from file storage.", ex);
            }
        }

        public override async Task<IEnumerable<IStorageEntity>> GetMostRecent(HandlerInfo handlerInfo, Guid sensorId, int take)
        {
            var log = GetLogger(handlerInfo?.ProviderMeasurementType);

            try
            {
                // The typed store returns a TableEnumerable whose query has not run when this
                // returns. Read failures during later enumeration are therefore not caught or
                // wrapped here; the same holds for Select.
                var typeStorage = GetTypedStorage(handlerInfo);
                var result = await typeStorage.GetMostRecent(handlerInfo, sensorId, take).ConfigureAwait(false);
                return result;
            }
            catch (Exception ex)
            {
                log.Error("There was an error trying to read the most recent entity from file storage.", ex);
                throw new TableStorageException("There was an error trying to read the most recent entity from file storage.", ex);
            }
        }

        public override async Task<IEnumerable<IStorageEntity>> Select(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true, int? take = null)
        {
            var log = GetLogger(handlerInfo?.ProviderMeasurementType);

            try
            {
                var typeStorage = GetTypedStorage(handlerInfo);
                var result = await typeStorage.Select(handlerInfo, sensorId, from, to, includeStartKey, includeStopKey, take).ConfigureAwait(false);
                return result;
            }
            catch (Exception ex)
            {
                log.Error("There was an error trying to read entities from file storage.", ex);
                throw new TableStorageException("There was an error trying to read entities from file storage.", ex);
            }
        }

        public override async Task<int> Count(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true)
        {
            var log = GetLogger(handlerInfo?.ProviderMeasurementType);

            try
            {
                var typeStorage = GetTypedStorage(handlerInfo);
                var result = await typeStorage.Count(handlerInfo, sensorId, from, to, includeStartKey, includeStopKey).ConfigureAwait(false);
                return result;
            }
            catch (Exception ex)
            {
                log.Error("There was an error trying to read the most recent entity from file storage.", ex);
                throw new TableStorageException("There was an error trying to read the most recent entity from file storage.", ex);
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Maps the handler's storage type to a cached TypedFileStorage&lt;T&gt; built by
        /// reflection, with T set to that type. Creating the instance runs that type's static
        /// constructor, which opens the DBreeze engine. Any failure there or in MakeGenericType is
        /// wrapped in InvalidOperationException naming the handler; one MakeGenericType failure
        /// case is a type that does not implement IStorageEntity.
        /// </summary>
        private ITableStorage GetTypedStorage(HandlerInfo handlerInfo)
        {
            var folder = GetFolderName(handlerInfo.StorageType);

            var dictionaryItem = typedStorageDictionary.GetOrAdd(folder, (string k) =>
            {
                try
                {
                    var storageType = typeof(TypedFileStorage<>).MakeGenericType(handlerInfo.StorageType);
                    var result = (ITableStorage)Activator.CreateInstance(storageType);
                    return result;
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException($"Unable to initiate file storage for {handlerInfo} data.", ex);
                }
            });

            return dictionaryItem;
        }

        /// <summary>
        /// Joins the type's direct generic arguments, then the type itself, with underscores and
        /// strips the "`1" arity marker. Example: a non-generic Reading gives "Reading";
        /// Wrapper&lt;Reading&gt; gives "Reading_Wrapper".
        /// </summary>
        internal static string GetFolderName(Type type)
        {
            var folderParts = type.GenericTypeArguments.Concat(new[] { type });
            var folderSuffix = string.Join("_", folderParts.Select(m => m.Name.Replace("`1", string.Empty)));
            return folderSuffix;
        }

        #endregion
    }
}
