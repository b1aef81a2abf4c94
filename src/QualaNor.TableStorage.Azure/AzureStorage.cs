/*
 * Routes measurement reads, counts, inserts and deletes to a per-storage-type handler built by
 * reflection, and converts timestamps into reverse-ordered partition and row keys. Each public
 * operation resolves a TypedAzureStorage<T> from the handler info's StorageType and delegates to
 * it. Every instance that uses the same connection string or name shares one HttpClient. Reads,
 * counts and inserts log the call and wrap any failure in TableStorageException, while deletes
 * pass straight through without logging or wrapping. Insert checks that every timestamp is set and
 * UTC before anything is delegated.
 */
namespace QualaNor.TableStorage.Azure
{
    using global::Sylenix.CS.Universal.Concurrency;
    using global::System.Diagnostics;
    using global::System.Net.Http;
    using Microsoft.Extensions.Logging;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public class AzureStorage : TableStorageBase
    {
        private const int MAX_PARTITION_KEY = 99999999;
        /// <summary>
        /// Keyed by ConnectionStringOrName, so AzureStorage instances for the same account reuse
        /// one HttpClient and its default headers; nothing in this class removes or disposes a
        /// cached client.
        /// </summary>
        private static readonly ThreadSafeDictionary<string, HttpClient> httpClientCache = new ThreadSafeDictionary<string, HttpClient>();

        private readonly HttpClient httpClient;
        private readonly TableStorageConnectionString connectionString;

        public AzureStorage() : this(new TableStorageConnectionString("StorageConnectionString"))
        {
        }

        public AzureStorage(TableStorageConnectionString tableStorageConnectionString) : base()
        {
            this.connectionString = tableStorageConnectionString;
            // The default headers are set only when a client is created for this key; an instance
            // that finds an existing client reuses it as it is.
            this.httpClient = httpClientCache.GetOrAdd(this.connectionString.ConnectionStringOrName, key =>
            {
                var client = new HttpClient();

                client.DefaultRequestHeaders.Add("Accept-Charset", "UTF-8");
                client.DefaultRequestHeaders.Add("MaxDataServiceVersion", "3.0;NetFx");
                client.DefaultRequestHeaders.Add("Accept", "application/json; odata=nometadata");
                client.DefaultRequestHeaders.Add("x-ms-version", "2016-05-31");

                return client;
            });
        }



        public override async Task<IEnumerable<IStorageEntity>> GetMostRecent(HandlerInfo handlerInfo, Guid sensorId, int take)
        {
            // The empty default is overwritten on success and the catch always throws, so callers
            // receive either the delegate's result or a TableStorageException.
            IEnumerable<IStorageEntity> returnVal = await Task.FromResult(Enumerable.Empty<IStorageEntity>());
            var log = GetLogger(handlerInfo?.ProviderMeasurementType); try
            {
                log.Trace(m => m("Getting {0} most recent {1} measurement(s) for sensor with ID {2}...", take, handlerInfo, sensorId));
                var stopwatch = Stopwatch.StartNew();

                // A null handlerInfo fails here because StorageType is dereferenced, and it
                // surfaces as TableStorageException even though the logger call above tolerates
                // null.
                var tableStorage = this.GetTableStorageContext(handlerInfo);
                var result = await tableStorage.GetMostRecent(handlerInfo, sensorId, take);
                returnVal = result;

                log.Trace(m => m("Finished getting {0} most recent {1} measurement(s) for sensor with ID {2}. ({3:0.00}ms)", take, handlerInfo, sensorId, stopwatch.Elapsed.TotalMilliseconds));
            }
            catch (Exception ex)
            {
                log.Error("There was an error trying to read the most recent entity from file storage.", ex);
                throw new TableStorageException("There was an error trying to read the most recent entity from file storage.", ex);
            }
            return returnVal;
        }

        public override async Task Insert(MeasurementPacket measurementPacket)
        {
            var log = GetLogger(measurementPacket.HandlerInfo?.ProviderMeasurementType);
            try
            {
                var stopwatch = Stopwatch.StartNew();

                log.Trace(m => m("Inserting measurement packet... (handler: {0})", measurementPacket.HandlerInfo));

                // A null or empty packet is not an error: it only logs a warning, then falls
                // through to the timing log below.
                if (measurementPacket.Measurements == null || !measurementPacket.Measurements.Any())
                {
                    log.Warn(m => m("No measurement data. Nothing to do. (Handler - {0})", measurementPacket.HandlerInfo));
                }
                else
                {
                    // Both timestamp checks throw inside the try, so the caller gets a
                    // TableStorageException whose inner ArgumentException in turn holds a
                    // NotSupportedException naming the sensor and handler.
                    if (measurementPacket.Measurements.Any(m => m.Timestamp == default))
                    {
                        var ex = new NotSupportedException($"A measurement in the measurement packet for sensor ID '{measurementPacket.SensorID}' using the '{measurementPacket.HandlerInfo}' handler does not have a timestamp.");
                        throw new ArgumentException("The timestamp of a measurement is required.", nameof(IStorageEntity.Timestamp), ex);
                    }

                    // Local and Unspecified kinds are both rejected, so only values created as UTC
                    // pass; the message reports the first offending timestamp.
                    if (measurementPacket.Measurements.Any(m => m.Timestamp.Kind != DateTimeKind.Utc))
                    {
                        var ex = new NotSupportedException($"A measurement in the measurement packet for sensor ID '{measurementPacket.SensorID}' using the '{measurementPacket.HandlerInfo}' handler has a non-UTC timestamp with a value of '{measurementPacket.Measurements.First(m => m.Timestamp.Kind != DateTimeKind.Utc).Timestamp}'.");
                        throw new ArgumentException($"The timestamp of a measurement must be in Coordinated Universal Time (UTC).", nameof(IStorageEntity.Timestamp), ex);
                    }

                    log.Trace(m => m("Getting typed storage."));
                    var tableStorage = GetTableStorageContext(measurementPacket.HandlerInfo);
                    log.Trace(m => m("Typed storage found."));

                    await tableStorage.Insert(measurementPacket);
                }

                var duration = stopwatch.Elapsed;
                log.Trace(m => m("Finished inserting measurement packet. ({0:0.00}ms) (handler: {1})", duration.TotalMilliseconds, measurementPacket.HandlerInfo));

                // Reaching INSERT_WARNING_TIMEOUT only logs a warning; the insert still counts as
                // successful.
                if (duration >= INSERT_WARNING_TIMEOUT)
                {
                    log.Warn(m => m("It took longer than expected to insert {0} measurement(s) into table storage. ({1:0.00}ms) (handler: {2})", measurementPacket.Measurements.Count(), duration.TotalMilliseconds, measurementPacket.HandlerInfo));
                }

            }
            catch (Exception ex)
            {
                log.Error("There was an error trying to insert the measurement packet.", ex);
                throw new TableStorageException("There was an error trying to store the provider result.", ex);
            }
        }

        public override async Task<IEnumerable<IStorageEntity>> Select(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true, int? take = null)
        {
            IEnumerable<IStorageEntity> returnVal = await Task.FromResult(Enumerable.Empty<IStorageEntity>());
            var log = GetLogger(handlerInfo?.ProviderMeasurementType); try
            {
                var tableStorage = GetTableStorageContext(handlerInfo);
                var result = await tableStorage.Select(handlerInfo, sensorId, from, to, includeStartKey, includeStopKey, take);
                returnVal = result;
            }
            catch (Exception ex)
            {
                log.Error("There was an error trying to read entities from file storage.", ex);
                throw new TableStorageException("There was an error trying to read entities from file storage.", ex);
            }
            return returnVal;
        }

        public override async Task<int> Count(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true)
        {
            int returnVal = await Task.FromResult(0);
            var log = GetLogger(handlerInfo?.ProviderMeasurementType);
            try
            {
                var tableStorage = GetTableStorageContext(handlerInfo);
                var result = await tableStorage.Count(handlerInfo, sensorId, from, to, includeStartKey, includeStopKey);
                returnVal = result;
            }
            catch (Exception ex)
            {
                log.Error("There was an error trying to count entities from file storage.", ex);
                throw new TableStorageException("There was an error trying to count entities from file storage.", ex);
            }
            return returnVal;
        }

        /// <summary>
        /// Unlike the operations above, the deletes neither log nor wrap: exceptions from resolving
        /// the handler or from the delete reach the caller as thrown, and a null HandlerInfo raises
        /// NullReferenceException.
        /// </summary>
        public override Task Delete(MeasurementPacket measurementPacket)
        {
            return GetTableStorageContext(measurementPacket.HandlerInfo).Delete(measurementPacket);
        }

        public override Task DeleteRange(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true)
        {
            return GetTableStorageContext(handlerInfo).DeleteRange(handlerInfo, sensorId, from, to, includeStartKey, includeStopKey);
        }

        /// <summary>
        /// A new handler is created on every call, and only the HttpClient and connection string
        /// are shared. The closed type needs a constructor taking (HttpClient,
        /// TableStorageConnectionString), otherwise Activator.CreateInstance throws, and it must
        /// implement ITableStorage or the cast fails.
        /// </summary>
        private ITableStorage GetTableStorageContext(HandlerInfo handlerInfo)
        {
            var tableStorageType = typeof(TypedAzureStorage<>).MakeGenericType(handlerInfo.StorageType);
            var tableStorageparameterTypes = new object[] { this.httpClient, this.connectionString };
            var tableStorage = (ITableStorage)Activator.CreateInstance(tableStorageType, tableStorageparameterTypes);

            return tableStorage;
        }

        /// <summary>
        /// Subtracts the ticks from DateTime.MaxValue so later times give smaller numbers; Kind is
        /// ignored and the result is not zero-padded. For DateTime.MaxValue the key is "0".
        /// </summary>
        internal static string DateTimeToRowKey(DateTime datetime)
        {
            var maxDate = DateTime.MaxValue;
            return (maxDate.Ticks - datetime.Ticks).ToString();
        }

        /// <summary>
        /// Inverse of DateTimeToRowKey: "0" gives back DateTime.MaxValue's ticks, always tagged
        /// Utc. A non-numeric key throws FormatException, and a key larger than MaxValue's ticks
        /// yields negative ticks and ArgumentOutOfRangeException.
        /// </summary>
        internal static DateTime RowKeyToDateTime(string rowKey)
        {
            var maxDate = DateTime.MaxValue;
            var datetime = new DateTime(maxDate.Ticks - long.Parse(rowKey), DateTimeKind.Utc);
            return datetime;
        }

        internal static string DateTimeToPartitionKey(DateTime datetime)
        {
            // Reads the date as an eight-digit yyyyMMdd number N and returns 99999999 − N, so
            // later days give smaller keys and the time of day is dropped. D8 keeps leading zeros,
            // so a difference of 9999 becomes "00009999".
            return (MAX_PARTITION_KEY - int.Parse(datetime.ToString("yyyyMMdd"))).ToString("D8");
        }
    }
}
