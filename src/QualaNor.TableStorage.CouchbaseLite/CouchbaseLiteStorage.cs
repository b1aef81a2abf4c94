/*
 * Persists measurement packets as Couchbase Lite documents on the local disk, with one database
 * for each handler and sensor pair. Each measurement becomes one document whose ID is its
 * Timestamp tick count, and unsupported property values are flattened to ticks or type-tagged JSON
 * on write and rebuilt by reflection on read. Opened databases sit in a static cache shared by all
 * instances. Insert opens or creates a database, while the read and delete paths first check that
 * its directory exists, so they never create an empty one. Each delete path purges documents and
 * then deletes the whole database once its default collection is empty.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Couchbase.Lite;
using Newtonsoft.Json;
using System.Diagnostics;
using Sylenix.CS.Universal.Extensions;
using Sylenix.CS.Universal.Caching;
using Couchbase.Lite.Query;
using Newtonsoft.Json.Linq;

namespace QualaNor.TableStorage.CouchbaseLite
{
    /// <summary>
    /// Stores measurement records in Couchbase Lite databases on the local file system, one database per handler and sensor.
    /// </summary>
    public class CouchbaseLiteStorage : TableStorageBase
    {
        /// <summary>
        /// Static, so every instance of this class shares the same open Database objects, keyed by
        /// the string from GetDatabaseKey.
        /// </summary>
        static InMemoryCacheClient<string, Database> databaseCache = new InMemoryCacheClient<string, Database>();

        static Type[] SUPPORTED_TYPES = 
        {
            typeof(DateTimeOffset),
            typeof(DictionaryObject),
            typeof(ArrayObject),
            typeof(JObject),
            typeof(JArray),
            typeof(JToken),
            typeof(IDictionary<string, object>),
            typeof(System.Collections.IList),
            typeof(byte),
            typeof(sbyte),
            typeof(ushort),
            typeof(short),
            typeof(uint),
            typeof(int),
            typeof(long),
            typeof(ulong),
            typeof(string),
            typeof(bool),
            typeof(float),
            typeof(double),
            typeof(MutableArrayObject),
            typeof(MutableDictionaryObject),
            typeof(Blob)
        };

        /// <summary>
        /// TypeNameHandling.Objects writes a $type field into the JSON, and FromResult reads with
        /// these same settings so the concrete type can be rebuilt.
        /// </summary>
        static readonly JsonSerializerSettings JSON_SERIALIZER_SETTINGS = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Objects };

        /// <summary>
        /// Root folder under which GetDatabaseFolder places every database directory.
        /// </summary>
        readonly string fileStoragePath;

        public CouchbaseLiteStorage(IOptions<TableStorageOptions> optionsAccessor)
        {
            if (optionsAccessor is null)
                throw new ArgumentNullException(nameof(optionsAccessor));

            // A null Value or a null Path both end in an ArgumentException, so the instance is
            // never built without a storage root.
            this.fileStoragePath = optionsAccessor.Value?.Path ?? throw new ArgumentException("The table storage options path cannot be null.", nameof(optionsAccessor));
        }

        /// <inheritdoc/>
        public override Task Insert(MeasurementPacket measurementPacket)
        {
            ILogger log = this.GetLogger(measurementPacket.HandlerInfo?.ProviderMeasurementType);
            try
            {
                // An empty or missing measurement list does nothing and opens no database.
                if (measurementPacket?.Measurements?.Any() ?? false)
                {
                    // The timing also covers opening or creating the database, not only the saves.
                    var stopwatch = Stopwatch.StartNew();
                    // Unlike the read paths, this creates the database on disk if it does not
                    // exist yet.
                    var database = this.GetOrCreateDatabase(measurementPacket.HandlerInfo, measurementPacket.SensorID);
                    var collection = database.GetDefaultCollection();
                    foreach (var measurement in measurementPacket.Measurements)
                    {
                        using(MutableDocument doc = this.ToDocument(measurement))
                        {
                            collection.Save(doc);
                        }
                    }
                    TimeSpan duration = stopwatch.Elapsed;
                    log.Trace(m => m("Insert took {0:0.00}ms. (handler: {1})", stopwatch.Elapsed.TotalMilliseconds, measurementPacket.HandlerInfo));
                    // The warning shares its threshold with the base class; a packet that takes
                    // exactly the timeout also warns because the check is >=.
                    if (duration >= TableStorageBase.INSERT_WARNING_TIMEOUT)
                    {
                        log.Warn(m => m("It took longer than expected to insert {0} measurement(s) into table storage. ({1:0.00}ms) (handler: {2})", measurementPacket.Measurements.Count(), duration.TotalMilliseconds, measurementPacket.HandlerInfo));
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(m => m("There was an error trying to insert a '{0}' measurement packet.", measurementPacket?.HandlerInfo), ex);
                throw new TableStorageException("There was an error trying to store the provider result.", ex);
            }

            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public override Task<IEnumerable<IStorageEntity>> GetMostRecent(HandlerInfo handlerInfo, Guid sensorId, int take)
        {
            ILogger log = this.GetLogger(handlerInfo?.ProviderMeasurementType);
            try
            {
                // Returns null when the database directory does not exist, which leads to an empty
                // result instead of a new database.
                Database database = this.GetDatabase(handlerInfo, sensorId);
                IEnumerable<IStorageEntity> entities;

                if (database != null)
                {
                    //we need to use a Query as it does not come with the concept of "most recent" i.e. FIFO
                    using (IQuery query = QueryBuilder.Select(SelectResult.All())
                        .From(DataSource.Collection(database.GetDefaultCollection()))
                        .OrderBy(Ordering.Property("Timestamp").Descending())
                        .Limit(Expression.Int(take)))
                    {
                        // The rows are materialized with ToArray before the query is disposed.
                        // Because the sort is descending, for take = 3 this returns the three
                        // documents with the largest Timestamp values, newest first.
                        entities = query.Execute()
                            .Select(m => this.FromResult(m, handlerInfo.StorageType))
                            .ToArray();
                    }
                }
                else
                {
                    // No database on disk means no stored measurements, so the result is empty
                    // rather than an error.
                    entities = Enumerable.Empty<IStorageEntity>();
                }

                return Task.FromResult(entities);
            }
            catch (Exception ex)
            {
                log.Error("There was an error trying to read the most recent entity from file storage.", ex);
                throw new TableStorageException("There was an error trying to read the most recent entity from file storage.", ex);
            }
        }

        static IExpression CreateSelectExpression(DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true)
        {
            // The bounds are compared against the stored Timestamp as a long tick count;
            // ToUniversalTime shifts a local or unspecified DateTime before its ticks are taken.
            var fromInExpression = Expression.Long(from.ToUniversalTime().Ticks);
            // A null upper bound becomes DateTime.MaxValue ticks, so the range has no upper limit.
            var toInExpression = Expression.Long((to == null ? DateTime.MaxValue : to.Value.ToUniversalTime()).Ticks);

            var expression = Expression.Property(nameof(IStorageEntity.Timestamp));

            // Each flag switches its bound between inclusive and exclusive. For example, with from
            // at tick 100, to at tick 200 and includeStopKey false, the filter is Timestamp >= 100
            // and Timestamp < 200.
            IExpression selectExpression =
                (includeStartKey ? expression.GreaterThanOrEqualTo(fromInExpression) : expression.GreaterThan(fromInExpression))
                    .And(includeStopKey ? expression.LessThanOrEqualTo(toInExpression) : expression.LessThan(toInExpression));
            return selectExpression;
        }

        /// <inheritdoc/>
        public override Task<IEnumerable<IStorageEntity>> Select(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true, int? take = null)
        {
            ILogger log = this.GetLogger(handlerInfo?.ProviderMeasurementType);
            try
            {
                Database database = this.GetDatabase(handlerInfo, sensorId);
                IEnumerable<IStorageEntity> entities;

                if (database != null)
                {
                    // The same filter is used by Count and DeleteRange, so all three agree on
                    // which documents fall inside a range.
                    var selectExpression = CreateSelectExpression(from, to, includeStartKey, includeStopKey);

                    IQuery query = QueryBuilder.Select(SelectResult.All())
                        .From(DataSource.Collection(database.GetDefaultCollection()))
                        .Where(selectExpression)
                        .OrderBy(Ordering.Property("Timestamp").Ascending());

                    if (take.HasValue)
                    {
                        // The OrderBy result is cast to ILimitRouter so that a limit is added only
                        // when take has a value; without take, every matching document is returned
                        // in ascending Timestamp order.
                        query = ((ILimitRouter)query).Limit(Expression.Int(take.Value));
                    }

                    using (query)
                    {
                        // Results are converted into handlerInfo.StorageType through FromResult
                        // and copied into an array while the query is still open.
                        entities = query.Execute()
                            .Select(m => this.FromResult(m, handlerInfo.StorageType))
                            .ToArray();
                    }
                }
                else
                {
                    entities = Enumerable.Empty<IStorageEntity>();
                }

                return Task.FromResult(entities);
            }
            catch (Exception ex)
            {
                log.Error("There was an error trying to read entities from file storage.", ex);
                throw new TableStorageException("There was an error trying to read entities from file storage.", ex);
            }
        }

        /// <inheritdoc/>
        public override Task DeleteRange(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true)
        {
            ILogger log = this.GetLogger(handlerInfo?.ProviderMeasurementType);
            try
            {
                Database database = this.GetDatabase(handlerInfo, sensorId);

                if (database != null)
                {
                    var selectExpression = CreateSelectExpression(from, to, includeStartKey, includeStopKey);
                    var collection = database.GetDefaultCollection();

                    // Only document IDs are selected, since Purge needs nothing else.
                    using (IWhere query = QueryBuilder.Select(SelectResult.Expression(Meta.ID))
                        .From(DataSource.Collection(collection))
                        .Where(selectExpression))
                    {
                        // The IDs are collected into an array first, so purging happens after the
                        // result set has been fully read.
                        string[] ids = query.Execute().Select(m => m.GetString(0)).ToArray();

                        foreach(string id in ids)
                        {
                            // Purge removes a document entirely rather than marking it as deleted.
                            try
                            {
                                collection.Purge(id.ToString());
                            }
                            catch (CouchbaseLiteException ex)
                            {
                                if (ex.Error != CouchbaseLiteError.NotFound) //already deleted so ignore
                                {
                                    throw;
                                }
                            }
                        }
                    }
                    
                    //compact database
                    log.Debug(m => m("Compacting Couchbase database"));
                    try
                    {
                        // Compaction reclaims the space left by the purged documents; a
                        // CouchbaseException here is only logged, so the delete still counts as
                        // successful.
                        database.PerformMaintenance(MaintenanceType.Compact);
                    }
                    catch(CouchbaseException ex)
                    {
                        log.Warn(m => m("Error whilst compacting Couchbase lite database"), ex);
                    }

                    // Once the collection is empty, the files and the cache entry are removed, and
                    // later reads see no database directory.
                    if (collection.Count == 0U)
                    {
                        log.Debug(m => m("No more documents in the database '{0}' after delete, so deleting the database to save space.", handlerInfo));

                        //if there are no documents left in database then delete the database
                        this.DeleteDatabase(handlerInfo, sensorId);
                    }
                }

                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                log.Error("There was an error trying to delete entities from file storage.", ex);
                throw new TableStorageException("There was an error trying to delete entities from file storage.", ex);
            }
        }

        /// <inheritdoc/>
        public override Task Delete(MeasurementPacket measurementPacket)
        {
            ILogger log = this.GetLogger(measurementPacket.HandlerInfo?.ProviderMeasurementType);
            try
            {
                if (measurementPacket?.Measurements?.Any() ?? false)
                {
                    var stopwatch = Stopwatch.StartNew();
                    var database = this.GetDatabase(measurementPacket.HandlerInfo, measurementPacket.SensorID);
                    
                    if (database != null)
                    {
                        var collection = database.GetDefaultCollection();

                        foreach (var measurement in measurementPacket.Measurements)
                        {
                            try
                            {
                                collection.Purge(measurement.Timestamp.Ticks.ToString());
                            }
                            catch (CouchbaseLiteException ex)
                            {
                                if (ex.Error != CouchbaseLiteError.NotFound) //already deleted so ignore
                                {
                                    throw;
                                }
                            }
                        }

                        // This mirrors DeleteRange: an emptied database is deleted from disk and
                        // from the cache.
                        if (collection.Count == 0U)
                        {
                            log.Debug(m => m("No more documents in the database '{0}' after delete, so deleting the database to save space.", measurementPacket.HandlerInfo));

                            //if there are no documents left in database then delete the database
                            this.DeleteDatabase(measurementPacket.HandlerInfo, measurementPacket.SensorID);
                        }
                    }
                    
                    TimeSpan duration = stopwatch.Elapsed;
                    log.Trace(m => m("Delete took {0:0.00}ms. (handler: {1})", stopwatch.Elapsed.TotalMilliseconds, measurementPacket.HandlerInfo));
                    // The insert threshold is reused for deletes.
                    if (duration >= TableStorageBase.INSERT_WARNING_TIMEOUT)
                    {
                        log.Warn(m => m("It took longer than expected to delete {0} measurement(s) from table storage. ({1:0.00}ms) (handler: {2})", measurementPacket.Measurements.Count(), duration.TotalMilliseconds, measurementPacket.HandlerInfo));
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(m => m("There was an error trying to delete a '{0}' measurement packet.", measurementPacket?.HandlerInfo), ex);
                throw new TableStorageException("There was an error trying to delete the provider result.", ex);
            }

            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public override Task<int> Count(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true)
        {
            ILogger log = this.GetLogger(handlerInfo?.ProviderMeasurementType);
            try
            {
                // Stays 0 when the database does not exist.
                int count = 0;
                Database database = this.GetDatabase(handlerInfo, sensorId);

                if (database != null)
                {
                    var selectExpression = CreateSelectExpression(from, to, includeStartKey, includeStopKey);

                    // COUNT(*) over the filtered rows produces exactly one result row, which is
                    // why First is safe here.
                    IExpression countExpression = Function.Count(Expression.All());

                    IQuery query = QueryBuilder.Select(SelectResult.Expression(countExpression))
                        .From(DataSource.Collection(database.GetDefaultCollection()))
                        .Where(selectExpression);

                    using (query)
                    {
                        var resultSet = query.Execute();
                        // GetInt(0) reads the single count column.
                        Result result = resultSet.First();
                        count = result.GetInt(0);
                    }
                }

                return Task.FromResult(count);
            }
            catch (Exception ex)
            {
                log.Error("There was an error trying to read entities from file storage.", ex);
                throw new TableStorageException("There was an error trying to read entities from file storage.", ex);
            }
        }

        public IEnumerable<FileInfo> GetFileInfo(HandlerInfo handlerInfo, Guid sensorId)
        {
            // An empty sequence is returned when the database directory does not exist.
            IEnumerable<FileInfo> fileInfo = Enumerable.Empty<FileInfo>();
            if (this.CheckDatabaseExists(handlerInfo, sensorId, out string path))
            {
                var di = new DirectoryInfo(path);
                // EnumerateFiles is lazy, so the files are listed only when the caller enumerates,
                // and subdirectories inside the .cblite2 directory are included.
                fileInfo = di.EnumerateFiles("*", SearchOption.AllDirectories);
            }
            return fileInfo;
        }

        /// <summary>
        /// Remove the cached databases. Useful for unit testing to only uncovered the ones used by individual tests rather 
        /// then all databases used by other tests. If there are other uses of CouchbaseList.Net then this will cause problems.
        /// </summary>
        public static void ResetDatabaseCache()
        {
            // Replaces the shared cache with a new empty one; later calls open new Database
            // objects, and the ones held by the previous cache are no longer reachable through
            // this class.
            CouchbaseLiteStorage.databaseCache = new InMemoryCacheClient<string, Database>();
        }

        private void DeleteDatabase(HandlerInfo handlerInfo, Guid sensorId)
        {
            ILogger log = this.GetLogger(handlerInfo?.ProviderMeasurementType);
            string key = CouchbaseLiteStorage.GetDatabaseKey(handlerInfo, sensorId);

            log.Debug(m => m("Removing database with key '{0}' from cache...", key));
            // The database is taken out of the cache before it is deleted, so a later
            // GetOrCreateDatabase opens a new one rather than returning the deleted instance.
            if (CouchbaseLiteStorage.databaseCache.TryRemove(key, out Database database, false))
            {
                log.Debug(m => m("Removed database with key '{0}' from cache.", key));
                log.Debug(m => m("Deleting database for handler '{0}'...", handlerInfo));
                // Removes the database files from disk.
                database.Delete();
                log.Debug(m => m("Deleted database for handler '{0}'.", handlerInfo));
            }
            else
            {
                // When the key is not in the cache, nothing is deleted and the files stay on disk.
                log.Warn(m => m("Unable to remove database with key '{0}' from cache. It may have already been removed.", key));
            }
        }

        /// <summary>
        /// Gets the database for the specified handler and sensor combination if its files exist on disk.
        /// </summary>
        /// <param name="handler">The handler to get the database for.</param>
        /// <param name="sensorId">The sensor to get the database for.</param>
        /// <returns>The database for the handler and sensor combination, or null if it does not exist.</returns>
        private Database GetDatabase(HandlerInfo handler, Guid sensorId)
        {
            Database database = null;
            // The check on the directory keeps read and delete paths from creating empty databases
            // as a side effect of opening them.
            if (this.CheckDatabaseExists(handler, sensorId))
            {
                database = this.GetOrCreateDatabase(handler, sensorId);
            }
            return database;
        }

        /// <summary>
        /// Checks if the database files exist.
        /// </summary>
        /// <param name="handler">The handler the database is for.</param>
        /// <param name="sensorId">The sensor the database is for.</param>
        /// <returns>True if the database files exist on disk, otherwise false.</returns>
        private bool CheckDatabaseExists(HandlerInfo handler, Guid sensorId)
        {
            string ignored;
            return this.CheckDatabaseExists(handler, sensorId, out ignored);
        }

        /// <summary>
        /// Checks if the database files exist.
        /// </summary>
        /// <param name="handler">The handler the database is for.</param>
        /// <param name="sensorId">The sensor the database is for.</param>
        /// <param name="databaseDirectoryPath">The path to the database files (.cblite2 suffix).</param>
        /// <returns>True if the database files exist on disk, otherwise false.</returns>
        private bool CheckDatabaseExists(HandlerInfo handler, Guid sensorId, out string databaseDirectoryPath)
        {
            string key = CouchbaseLiteStorage.GetDatabaseKey(handler, sensorId);
            string databaseFolderPath = this.GetDatabaseFolder(handler, sensorId);
            // For handler "Temp" and an empty sensor ID this is <root>/Temp.cblite2; for any other
            // sensor ID it is <root>/Temp/Temp_<guid>.cblite2.
            databaseDirectoryPath = Path.Combine(databaseFolderPath, $"{key}.cblite2");
            bool exists = Directory.Exists(databaseDirectoryPath);
            return exists;
        }

        /// <summary>
        /// Gets an existing table storage database context or creates one if it does not already exist.
        /// Database context are cached in memory for 1hr.
        /// </summary>
        /// <returns>The table storage database context.</returns>
        private Database GetOrCreateDatabase(HandlerInfo handler, Guid sensorId)
        {
            ILogger log = this.GetLogger(handler?.ProviderMeasurementType);
            string key = CouchbaseLiteStorage.GetDatabaseKey(handler, sensorId);
            // The factory runs only when the key is missing from the cache, and the entry is given
            // an expiry one hour from now. Opening the same key in the same folder reuses existing
            // files instead of creating new ones.
            Database database = CouchbaseLiteStorage.databaseCache.GetOrCreate(key, (entry) =>
            {
                log.Debug(m => m("Creating a table storage database context with key '{0}'...", key));

                //this only creates the database if it does not already exist
                DatabaseConfiguration databaseConfiguration = new DatabaseConfiguration
                {
                    Directory = this.GetDatabaseFolder(handler, sensorId)
                };
                // The database name is the cache key, which makes the directory name <key>.cblite2
                // that CheckDatabaseExists looks for.
                var database = new Database(key, databaseConfiguration);

                //database will be accessed by timestamp, so create an index at that key
                var valueIndex = IndexBuilder.ValueIndex(ValueIndexItem.Expression(Expression.Property(nameof(IStorageEntity.Timestamp))));
                // The value index on Timestamp serves the range filters and orderings used by the
                // query methods.
                database.GetDefaultCollection().CreateIndex("TimestampIndex", valueIndex);

                log.Debug(m => m("Created a table storage database context with key '{0}'.", key));
                return database;
            }, DateTime.UtcNow.AddHours(1));

            return database;
        }

        /// <summary>
        /// Gets the database key/name for the handler and sensor combination.
        /// </summary>
        /// <param name="handler">The handler to get the table name for.</param>
        /// <param name="sensorId">The sensor to get the table name for.</param>
        /// <returns>The database key/name for the handler and sensor combination.</returns>
        internal static string GetDatabaseKey(HandlerInfo handler, Guid sensorId)
        {
            // With Guid.Empty the handler name alone is the key, otherwise the sensor ID is
            // appended after an underscore, for example "Temp_" followed by the GUID.
            var key = sensorId.Equals(Guid.Empty) ? handler.Name : $"{handler.Name}_{sensorId.ToString()}";

            return key;
        }

        private string GetDatabaseFolder(HandlerInfo handler, Guid sensorId)
        {
            // Path.Combine with an empty string returns the root itself, so handler-only databases
            // sit directly in the root and per-sensor databases sit in a folder named after the
            // handler.
            var key = Path.Combine(this.fileStoragePath, sensorId.Equals(Guid.Empty) ? "" : $"{handler.Name}");

            return key;
        }

        /// <summary>
        /// Builds a <see cref="MutableDocument"/> from the specified measurement.
        /// </summary>
        /// <param name="source">The <see cref="IStorageEntity"/> source to turn into a <see cref="MutableDocument"/>.</param>
        /// <returns>The <see cref="MutableDocument"/>.</returns>
        private MutableDocument ToDocument(IStorageEntity source)
        {
            ILogger log = this.GetLogger(source.GetType());
            // Only properties with both a getter and a setter are stored, which is the same set
            // FromResult can assign back when reading.
            var properties = source
                .GetType()
                .GetRuntimeProperties()
                .Where(m => m.CanRead && m.CanWrite)
                .ToDictionary(m => m.Name, m =>
                {
                    object value = null;
                    object orig = m.GetValue(source, null);
                    // A null property value is kept as a null entry in the document.
                    if (orig != null)
                    {
                        try
                        {
                            Type sourceType = orig.GetType();
                            // The check uses the exact runtime type, so derived or concrete
                            // implementing types go to the JSON branch.
                            if (SUPPORTED_TYPES.Contains(sourceType))
                            {
                                value = orig;
                            }
                            else if (sourceType == typeof(DateTime))
                            {
                                // Only the tick count is stored, so the DateTimeKind is lost;
                                // FromResult rebuilds the value with Kind set to Utc.
                                value = ((DateTime)orig).Ticks;
                            }
                            else if (sourceType == typeof(DateTime?))
                            {
                                value = ((DateTime)orig).Ticks;
                            }
                            else
                            {
                                // Any other type is stored as a JSON string carrying its $type
                                // information.
                                value = JsonConvert.SerializeObject(orig, JSON_SERIALIZER_SETTINGS);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error($"Error converting IStorageEntity of type {source.GetType()} into a MutableDocument", ex);
                            throw;
                        }
                    }
                    return value;
                });
            // The Timestamp tick count is the document ID, which is what Delete uses later to
            // purge a measurement without running a query.
            var document = new MutableDocument(source.Timestamp.Ticks.ToString(), properties);
            return document;
        }

        /// <summary>
        /// Converts a query result into a <see cref="IStorageEntity"/>.
        /// </summary>
        /// <param name="queryResult">The <see cref="Result"/>.</param>
        /// <param name="targetType">The target type that the result is to be converted to.</param>
        /// <returns>The converted <see cref="IStorageEntity"/></returns>
        private IStorageEntity FromResult(Result queryResult, Type targetType)
        {
            IStorageEntity entity;
            // A null targetType throws ArgumentNullException before any logger is fetched.
            ILogger log = this.GetLogger(targetType ?? throw new ArgumentNullException(nameof(targetType)));

            try
            {
                // targetType needs a public parameterless constructor and must implement
                // IStorageEntity, otherwise this throws and is logged below.
                entity = (IStorageEntity)Activator.CreateInstance(targetType);

                // With SelectResult.All the first column holds the whole document as a dictionary.
                Dictionary<string, object> documentData = queryResult.GetDictionary(0).ToDictionary();
                foreach (var pair in documentData)
                {
                    object value = pair.Value;
                    // Keys without a matching settable property on targetType are skipped, and so
                    // are null values, which leave the property at its default.
                    PropertyInfo property = targetType.GetRuntimeProperty(pair.Key);
                    if (value != null)
                    {
                        if (property?.SetMethod != null)
                        {
                            object propertyValue = null;

                            Type propertyType = property.PropertyType;
                            Type nullableType = Nullable.GetUnderlyingType(propertyType);

                            try
                            {
                                // Couchbase returns whole numbers as Int64, so int and uint
                                // properties need explicit conversion; for example, a stored 42
                                // comes back as long 42 and becomes int 42.
                                if (propertyType == typeof(uint))
                                {
                                    //NOTE: Couchbase uses Int64 as its largest number type, same as ISON.NET.
                                    //This has no problem deserializing large numbers, such as the sensor ids which are Int32s.
                                    propertyValue = Convert.ToUInt32(value);
                                }
                                else if (propertyType == typeof(int))
                                {
                                    //NOTE: Couchbase uses Int64 as its largest number type, same as ISON.NET.
                                    //This has no problem deserializing large numbers, such as the sensor ids which are Int32s.
                                    propertyValue = Convert.ToInt32(value);
                                }
                                else if (SUPPORTED_TYPES.Contains(propertyType))
                                {
                                    // Types in the supported list were written as they are, so
                                    // they are assigned without conversion.
                                    propertyValue = value;
                                }
                                else if (nullableType != null && CouchbaseLiteStorage.SUPPORTED_TYPES.Contains(nullableType))
                                {
                                    // Nullable properties convert to their underlying type; for
                                    // example, a stored long 5 for a double? property becomes 5.0.
                                    propertyValue = Convert.ChangeType(value, nullableType);
                                }
                                else if (propertyType == typeof(DateTime))
                                {
                                    //load DateTime from ticks as UTC (should be UTC anyway)
                                    propertyValue = new DateTime((long)value, DateTimeKind.Utc);
                                }
                                else if (propertyType == typeof(DateTime?))
                                {
                                    //load DateTime from ticks as UTC (should be UTC anyway)
                                    propertyValue = new DateTime((long)value, DateTimeKind.Utc);
                                }
                                else
                                {
                                    //any other type was stored as JSON, so deserialize as JSON
                                    string strValue = value is string str ? str : value.ToString();
                                    propertyValue = JsonConvert.DeserializeObject(strValue, propertyType, CouchbaseLiteStorage.JSON_SERIALIZER_SETTINGS);
                                }

                                // Any conversion or assignment failure is logged with the
                                // property, the raw value and the converted value, and is then
                                // rethrown.
                                property.SetValue(entity, propertyValue, null);
                            }
                            catch (Exception ex)
                            {
                                log.Error(m => m("Unable to set {0} from value '{1}' of type {2} to type {3}. result has value {4} of type {5}", property.Name, value, value?.GetType()?.Name ?? "null", propertyType, propertyValue ?? "null", propertyValue?.GetType()?.Name ?? "null"), ex);
                                // Rethrowing aborts the whole conversion, so one bad property
                                // fails the read and the caller receives a TableStorageException.
                                throw;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(m => m("Unable to convert query result into IStorageEntity of type {0}.", targetType?.FullName), ex);
                throw;
            }

            return entity;
        }
    }
}
