/*
 * Stores timestamped sensor measurements in Couchbase Lite, with one database for each time
 * bucket. Writes split a packet into bucket groups, get or create the bucket's database and the
 * sensor's collection through the shared DatabaseCache, and save each entity as a document. Each
 * document ID joins the sensor id and the zero-padded UTC ticks. Range reads walk forward one
 * bucket at a time from the start to the end time, query each database that exists with a key
 * expression, and join the results in order, while GetMostRecent walks backwards from now.
 * Documents are built through cached compiled property getters and read back by reflection:
 * DateTime becomes ticks, and types not in the direct list become JSON carrying type names.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Reflection;
using Couchbase.Lite;
using Couchbase.Lite.Query;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QualaNor.TableStorage.CouchbaseLite.Extensions;
using QualaNor.TableStorage.CouchbaseLite.Helpers;
using LinqExpression = System.Linq.Expressions.Expression;

namespace QualaNor.TableStorage.CouchbaseLite
{

    /// <summary>
    /// A storage provider backed by Couchbase Lite with automatic time-based database rolling.
    /// Each database instance corresponds to one time bucket.
    /// </summary>
    public class RollingCouchbaseLiteStorage : TableStorageBase
    {
        /// <summary>
        /// Built from the storage root path, this turns a timestamp plus handler into the
        /// BucketInfo that keys DatabaseCache lookups and steps to the neighbouring buckets.
        /// </summary>
        private readonly BucketInfoFactory bucketInfoFactory;

        /// <summary>
        /// Initializes a new instance with the specified options.
        /// </summary>
        public RollingCouchbaseLiteStorage(IOptions<TableStorageOptions> optionsAccessor)
        {
            // The null-conditional check rejects both a null accessor and an accessor whose Value
            // is null.
            if (optionsAccessor?.Value is null)
                throw new ArgumentNullException(nameof(optionsAccessor));

            string path = optionsAccessor.Value.Path;

            if (string.IsNullOrEmpty(path))
                throw new ArgumentException("Path cannot be null");

            // Creating the root up front means bucket databases can later be opened under it; an
            // existing directory is left as it is.
            Directory.CreateDirectory(path);
            bucketInfoFactory = new BucketInfoFactory(path);
        }

        /// <inheritdoc/>
        public override Task<int> Count(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true)
        {
            string id = sensorId.ToString();
            int count = 0;
            // With no end time, the bucket walk stops at the current UTC time.
            foreach (Database database in GetAllDatabases(handlerInfo, from, to ?? DateTime.UtcNow))
            {
                // A bucket may have no collection for this sensor, and such buckets add nothing to
                // the total.
                var collection = database.GetCollection(handlerInfo, sensorId);
                if (collection == null)
                    continue;

                // The collection is disposed once its bucket has been counted, before the next
                // bucket is opened.
                using (collection)
                {
                    var keyExpression = Expressions.KeyExpression.BuildQuery(id, from, to, includeStartKey, includeStopKey);
                    using (var query =
                        QueryBuilder
                            .Select(SelectResult.Expression(Function.Count(Expression.All())))
                            .From(DataSource.Collection(collection))
                            .Where(keyExpression))
                    {
                        var queryResult = query.Execute();

                        // The COUNT query gives one row, and an empty result falls back to 0, so
                        // missing data never throws here.
                        var dbCount = queryResult.FirstOrDefault()?.GetInt(0) ?? 0;

                        count += dbCount;
                    }
                }
            }

            return Task.FromResult(count);
        }

        /// <inheritdoc/>
        public override Task Delete(MeasurementPacket measurementPacket)
        {
            // A null packet, null measurements or an empty measurement list all return without
            // touching any database.
            if (measurementPacket?.Measurements?.Any() != true)
                return Task.CompletedTask;


            string id = measurementPacket.SensorID.ToString();

            // Measurements are grouped by bucket so that each database is opened once per group,
            // not once per measurement.
            var groups = measurementPacket.SplitIntoBuckets();

            foreach (var group in groups)
            {
                var bucketInfo = bucketInfoFactory.CreateBucketInfo(group.Key, measurementPacket.HandlerInfo);

                // GetDatabase, not GetOrCreateDatabase, is used so that deleting from a bucket
                // that was never written creates no database.
                var database = DatabaseCache.Instance.GetDatabase(bucketInfo);

                if (database == null)
                    continue;

                var collection = database.GetCollection(measurementPacket.HandlerInfo, measurementPacket.SensorID);
                if (collection == null)
                    continue;

                using (collection)
                {
                    foreach (IStorageEntity storageEntity in group)
                    {
                        // remap Timestamp into DocumentKey
                        var rowKey = GetRowKey(storageEntity, id);

                        // The key is rebuilt from the timestamp exactly as Insert built it, so
                        // only a document whose UTC ticks match exactly is targeted.
                        collection.TryPurge(rowKey);
                    }
                }
            }

            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public override Task DeleteRange(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true)
        {
            string id = sensorId.ToString();

            // A null end time is passed through, and GetAllDatabases then walks up to the current
            // UTC time.
            foreach (Database database in GetAllDatabases(handlerInfo, from, to))
            {
                var collection = database.GetCollection(handlerInfo, sensorId);
                if (collection == null)
                    continue;

                using (collection)
                {
                    var keyExpression = Expressions.KeyExpression.BuildQuery(id, from, to, includeStartKey, includeStopKey);

                    // Only document IDs are selected, because the ID is the row key that purging
                    // needs.
                    using (var query =
                        QueryBuilder
                            .Select(SelectResult.Expression(Meta.ID))
                            .From(DataSource.Collection(collection))
                            .Where(keyExpression))
                    {
                        var queryResults = query.Execute();

                        // Each matched document is purged one by one by its ID.
                        foreach (string rowKey in queryResults.Select(r => r.GetString(0)!))
                        {
                            collection.TryPurge(rowKey);
                        }
                    }
                }
            }

            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public override Task<IEnumerable<IStorageEntity>> GetMostRecent(HandlerInfo handlerInfo, Guid sensorId, int take)
        {
            var id = sensorId.ToString();

            // These bounds limit the ID range to this sensor's prefix. For sensor "abc" they give
            // "abc_-9223372036854775808" and "abc_9223372036854775807"; '-' sorts before every
            // digit, so every real key for "abc" lies between them.
            var minKey = GetRowKey(long.MinValue, id);
            var maxKey = GetRowKey(long.MaxValue, id);

            var results = new List<IStorageEntity>();

            // The walk starts at the current moment, and CreateBucketInfo maps it to the bucket
            // that holds it.
            var currentBucketStart = DateTime.UtcNow;
            // The look-back covers the whole previous day: it ends at the start of the bucket that
            // holds this time yesterday, so a call just after a bucket boundary still reads it.
            var retentionLimit = currentBucketStart.AddDays(-1).ToBucketTimestamp(handlerInfo);

            // Buckets are visited newest first until enough rows are found. Once the walk passes
            // the look-back limit it stops, so fewer than take rows can be returned.
            while (results.Count < take && currentBucketStart >= retentionLimit)
            {
                var bucket = bucketInfoFactory.CreateBucketInfo(currentBucketStart, handlerInfo);
                var database = DatabaseCache.Instance.GetDatabase(bucket);

                if (database != null)
                {
                    var collection = database.GetCollection(handlerInfo, sensorId);
                    if (collection != null)
                    {
                        using (collection)
                        {
                            // Each bucket is asked only for the rows still missing. With take 10
                            // and 7 rows already found, the next bucket is limited to 3.
                            int remaining = take - results.Count;

                            var query = QueryBuilder
                                .Select(SelectResult.All())
                                .From(DataSource.Collection(collection))
                                .Where(
                                    Meta.ID.GreaterThanOrEqualTo(Expression.String(minKey))
                                        .And(Meta.ID.LessThanOrEqualTo(Expression.String(maxKey)))
                                )
                                .OrderBy(ROWKEY_DESCENDING)
                                .Limit(Expression.Int(remaining));

                            var entities = query.Execute()
                                .Select(r => FromResult(r, handlerInfo.StorageType))
                                .ToList();

                            results.AddRange(entities);
                        }
                    }
                }

                // The walk steps back to the bucket before the one just read.
                currentBucketStart = bucket.GetPreviousBucketTimestamp();
            }

            // Rows are sorted again by entity Timestamp across buckets and trimmed to take.
            return Task.FromResult<IEnumerable<IStorageEntity>>(
                results.OrderByDescending(x => x.Timestamp).Take(take).ToArray()
            );
        }

        /// <inheritdoc/>
        public override Task Insert(MeasurementPacket measurementPacket)
        {
            // Nothing is written for a null or empty packet.
            if (measurementPacket?.Measurements?.Any() != true)
                return Task.CompletedTask;


            string sensorId = measurementPacket.SensorID.ToString();

            var groups = measurementPacket.SplitIntoBuckets();

            foreach (var group in groups)
            {
                BucketInfo bucketInfo = bucketInfoFactory.CreateBucketInfo(group.Key, measurementPacket.HandlerInfo);

                // The first write into a time bucket creates its database.
                var database = DatabaseCache.Instance.GetOrCreateDatabase(bucketInfo);

                var collection = database.GetOrCreateCollection(measurementPacket.HandlerInfo, measurementPacket.SensorID);

                // All saves for one bucket group run inside a single batch on that bucket's
                // database.
                database.InBatch(() =>
                {
                    foreach (IStorageEntity storageEntity in group)
                    {
                        // The document is disposed right after it is saved.
                        using var doc = ToDocument(storageEntity, sensorId);
                        collection.Save(doc);
                    }
                });
            }

            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public override Task<IEnumerable<IStorageEntity>> Select(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true, int? take = null)
        {
            var id = sensorId.ToString();
            var result = new List<IStorageEntity>();

            foreach (Database database in GetAllDatabases(handlerInfo, from, to))
            {
                // The row budget is worked out again before each bucket. With take 5 and 5 rows
                // already collected, remaining is 0 and the walk stops; take 0 returns an empty
                // result at once.
                var remaining = take is null ? (int?)null : take.Value - result.Count;
                if (remaining is 0)
                    break;

                var collection = database.GetCollection(handlerInfo, sensorId);

                if (collection == null)
                    continue;

                using (collection)
                {
                    var keyExpression = Expressions.KeyExpression.BuildQuery(id, from, to, includeStartKey, includeStopKey);

                    // Rows inside a bucket come in ascending key order, and buckets are visited
                    // oldest first, so the joined list runs in ascending time order.
                    var orderedQuery = QueryBuilder
                        .Select(SelectResult.All())
                        .From(DataSource.Collection(collection))
                        .Where(keyExpression)
                        .OrderBy(ROWKEY_ASCENDING);

                    IQuery query = orderedQuery;

                    // A limit is applied only when a take was given; otherwise each bucket returns
                    // every matching row.
                    if (remaining is not null)
                        query = orderedQuery.Limit(Expression.Int(remaining!.Value));

                    var dbItems = query.Execute()
                        .Select(queryResult => FromResult(queryResult, handlerInfo.StorageType)).ToArray();

                    result.AddRange(dbItems);
                }
            }

            return Task.FromResult<IEnumerable<IStorageEntity>>(result);
        }

        ////////////////
        /// Internals
        ////////////////

        /// <summary>
        /// Converts a database <see cref="Result" /> into an <see cref="IStorageEntity" />
        /// </summary>
        /// <param name="queryResult">The result of a database query</param>
        /// <param name="targetType">The target type to create and map the result into</param>
        /// <returns>An <see cref="IStorageEntity" /> created from the passed in result row</returns>
        private IStorageEntity FromResult(Result queryResult, Type targetType)
        {
            IStorageEntity entity;

            // A null target type throws before the try block, so that case is not logged.
            var logger = GetLogger(targetType ?? throw new ArgumentNullException(nameof(targetType)));

            try
            {
                // The target type needs a parameterless constructor that Activator can call.
                entity = (IStorageEntity)Activator.CreateInstance(targetType)!;
                // SelectResult.All() places the whole document as a dictionary in column 0.
                var dict = queryResult.GetDictionary(0).ToDictionary();

                foreach (var entry in dict)
                {
                    var value = entry.Value;
                    // Document keys with no matching settable property, and null values, are
                    // skipped, so those properties keep the values the constructor gave them.
                    var property = targetType.GetRuntimeProperty(entry.Key);

                    if (value != null && property?.SetMethod != null)
                    {
                        object? propertyValue = null;

                        var propertyType = property.PropertyType;
                        var nullableType = Nullable.GetUnderlyingType(propertyType);

                        try
                        {
                            // Both JSON.Net and Newtonsoft return an int or and uint when value < int.MaxValue,
                            // then returns a long, which is bigger than the largest integer and needs
                            // to be handled specifically
                            if (propertyType == typeof(uint))
                            {
                                propertyValue = Convert.ToUInt32(value);
                            }
                            else if (propertyType == typeof(int))
                            {
                                propertyValue = Convert.ToInt32(value);
                            }
                            else if (SUPPORTED_TYPES.Contains(propertyType))
                            {
                                propertyValue = value;
                            }
                            else if (nullableType != null && SUPPORTED_TYPES.Contains(nullableType))
                            {
                                // Nullable forms of the directly stored types are converted to
                                // their underlying type. A stored long 5 read into an int?
                                // property becomes 5.
                                propertyValue = Convert.ChangeType(value, nullableType);
                            }
                            else if (propertyType == typeof(DateTime))
                            {
                                propertyValue = new DateTime((long)value, DateTimeKind.Utc);
                            }
                            else if (propertyType == typeof(DateTime?))
                            {
                                // DateTime? arrives here, not in the nullable branch above,
                                // because DateTime is not in SUPPORTED_TYPES.
                                propertyValue = new DateTime((long)value, DateTimeKind.Utc);
                            }
                            else
                            {
                                // Every other type was written as a JSON string, and it is read
                                // back with the same serializer settings.
                                var json = value as string ?? value.ToString();
                                propertyValue = JsonConvert.DeserializeObject(json!, propertyType, JSON_SERIALIZER_SETTINGS);
                            }

                            property.SetValue(entity, propertyValue); // can throw on primitive mismatch without converter
                        }
                        catch (Exception ex)
                        {
                            // The error is logged with the property and value types, then thrown
                            // again, so the outer handler logs it a second time.
                            logger.Error(m => m("Unable to set {0} from value '{1}' of type {2} to type {3}. result has value {4} of type {5}", property.Name, value, value?.GetType()?.Name ?? "null", propertyType, propertyValue ?? "null", propertyValue?.GetType()?.Name ?? "null"), ex);

                            throw;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(m => m("Unable to convert query result into IStorageEntity of type {0}.", targetType?.FullName), ex);
                throw;
            }

            return entity;
        }

        /// <summary>
        /// Gets all existing databases between the start/end timestamps.
        /// </summary>
        private IEnumerable<Database> GetAllDatabases(HandlerInfo handler, DateTime from, DateTime? to = null)
        {
            // Both bounds are turned into UTC so that inputs in local time choose the same buckets
            // as UTC inputs.
            var startUtc = from.ToUniversalTime();
            DateTime endUtc = (to ?? DateTime.UtcNow).ToUniversalTime();

            // A reversed range yields no databases.
            if (startUtc > endUtc)
                yield break;

            // The first step is at from itself, which may fall in the middle of a bucket, and
            // later steps fall on bucket starts. The end is inclusive, so the bucket holding
            // endUtc is visited too.
            for (var timestamp = startUtc; timestamp <= endUtc;)
            {
                var bucket = bucketInfoFactory.CreateBucketInfo(timestamp, handler);

                // Because this is an iterator, each database is looked up only when the caller
                // reaches it, and buckets with no database are skipped.
                var one = DatabaseCache.Instance.GetDatabase(bucket);

                if (one != null)
                    yield return one;

                // Move to next bucket start
                timestamp = bucket.GetNextBucketTimestamp();
            }
        }

        private sealed class PropertyBinding
        {
            public PropertyBinding(string name, Func<object, object?> getter, ConverterKind kind)
            {
                Name = name;
                Getter = getter;
                Kind = kind;
            }

            public string Name { get; }

            public Func<object, object?> Getter { get; }

            public ConverterKind Kind { get; }
        }

        /// <summary>
        /// Direct stores the value as it is, DateTimeTicks stores DateTime.Ticks, and Json stores a
        /// serialized string.
        /// </summary>
        private enum ConverterKind { Direct, DateTimeTicks, Json }

        /// <summary>
        /// Bindings are built once for each entity type and then served from the cache. Only
        /// properties that can be read and written and are not indexers are kept.
        /// </summary>
        private static PropertyBinding[] GetBindings(Type t)
            => _bindingCache.GetOrAdd(t, static type =>
            {
                var props = type.GetRuntimeProperties()
                                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0);
                var list = new List<PropertyBinding>();

                foreach (var p in props)
                {
                    var getter = BuildGetter(p);
                    // Nullable types are unwrapped first, so int? is stored directly and DateTime?
                    // as ticks.
                    var nt = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    var kind = SUPPORTED_TYPES.Contains(nt) ? ConverterKind.Direct
                            : nt == typeof(DateTime) ? ConverterKind.DateTimeTicks
                            : ConverterKind.Json;

                    list.Add(new PropertyBinding(p.Name, getter, kind));
                }

                return list.ToArray();
            });

        /// <summary>
        /// Compiles the expression src =&gt; (object)((DeclaringType)src).Property, which boxes
        /// value types. Through the binding cache this happens once for each property.
        /// </summary>
        private static Func<object, object?> BuildGetter(PropertyInfo p)
        {
            var obj = LinqExpression.Parameter(typeof(object), "src");
            var typed = LinqExpression.Convert(obj, p.DeclaringType!);
            var prop = LinqExpression.Property(typed, p);
            var box = LinqExpression.Convert(prop, typeof(object));
            var lambda = LinqExpression.Lambda<Func<object, object?>>(box, obj);
            return lambda.Compile();
        }

        /// <summary>
        /// Converts the storage entity into a Lite Core MutableDocument.
        /// </summary>
        private MutableDocument ToDocument(IStorageEntity source, string sensorId)
        {
            // The document ID is the row key, so entities from the same sensor with equal UTC
            // ticks map to the same document ID.
            var rowKey = GetRowKey(source, sensorId);

            var bindings = GetBindings(source.GetType());
            var dict = new Dictionary<string, object?>(bindings.Length);

            foreach (var b in bindings)
            {
                var val = b.Getter(source);
                // Null properties are left out of the document, and FromResult then leaves them at
                // their defaults.
                if (val is null) continue;

                switch (b.Kind)
                {
                    case ConverterKind.Direct:
                        dict[b.Name] = val;
                        break;
                    case ConverterKind.DateTimeTicks:
                        // Only Ticks is stored, not Kind, so on reading the value comes back
                        // marked UTC with the same tick count.
                        dict[b.Name] = (val is DateTime dt ? dt : ((DateTime?)val)!.Value).Ticks;
                        break;
                    default:
                        dict[b.Name] = JsonConvert.SerializeObject(val, JSON_SERIALIZER_SETTINGS);
                        break;
                }
            }

            return new MutableDocument(rowKey, dict);
        }

        #region Row Key utilities

        /// <summary>
        /// Ticks are zero-padded to 19 digits, so within one sensor ordering by ID is the same as
        /// ordering by time: ticks 5 give "…0005", which sorts before ticks 10, "…0010".
        /// </summary>
        private static readonly IOrdering ROWKEY_ASCENDING = Ordering.Expression(Meta.ID).Ascending();
        private static readonly IOrdering ROWKEY_DESCENDING = Ordering.Expression(Meta.ID).Descending();

        private static string GetRowKey(IStorageEntity storageEntity, string sensorId)
        {
            DateTime utc = storageEntity.Timestamp.ToUniversalTime();
            var rowKey = GetRowKey(utc.Ticks, sensorId);
            return rowKey;
        }

        /// <summary>
        /// long.MaxValue has 19 digits, so D19 pads every non-negative tick value to the same width
        /// after the sensor id and underscore.
        /// </summary>
        private static string GetRowKey(long utcTicks, string sensorId) =>
            string.Format("{0}_{1:D19}", sensorId, utcTicks);

        #endregion

        /// <summary>
        /// Values of these types are stored in documents and read back as they are; int and uint
        /// are converted in FromResult before this list is checked.
        /// </summary>
        private static Type[] SUPPORTED_TYPES =
        [
            typeof(DateTimeOffset),
            typeof(DictionaryObject),
            typeof(ArrayObject),
            typeof(JObject),
            typeof(JArray),
            typeof(JToken),
            typeof(IDictionary<string, object>),
            typeof(IList),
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
        ];

        private static readonly JsonSerializerSettings JSON_SERIALIZER_SETTINGS = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Objects
        };

        /// <summary>
        /// Keyed by entity type. Under concurrent first use GetOrAdd may build bindings more than
        /// once, but only one array is stored.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, PropertyBinding[]>
            _bindingCache = new ConcurrentDictionary<Type, PropertyBinding[]>();
    }
}
