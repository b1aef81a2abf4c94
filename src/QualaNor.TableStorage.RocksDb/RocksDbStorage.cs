/*
 * Stores timestamped measurement entities in three RocksDB databases (telemetry, logs and
 * averages) kept under one base path and opened lazily as process-wide shared instances. Inserted
 * entries are keyed by a UTF-8 string made of a handler-and-sensor prefix, the sensor GUID and
 * zero-padded ticks, so byte order within a series equals time order. Reads, counts and range
 * deletes therefore become bounded forward or backward scans over one series. Writes and point
 * deletes go through a WriteBatch, while queries return lazy iterators that read only as the
 * caller enumerates. Retention purges flush the database, give a timestamp cutoff to the attached
 * compaction filter and run a full compaction, taking the cutoff from a day limit or from the
 * sizes and time ranges of the live SST files.
 */
using System.IO.Abstractions;
using System.Text;

using Sylenix.CS.Universal.Classes;
using Sylenix.Logging;

using MessagePack;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

using Newtonsoft.Json;

using QualaNor.TableStorage.Extensions;
using QualaNor.TableStorage.Retention;
using QualaNor.TableStorage.RocksDb.Serialization;

using RocksDbSharp;

namespace QualaNor.TableStorage.RocksDb;

using RocksDb = RocksDbSharp.RocksDb;

/// <summary>
/// Several instances can exist, but they all share the static database handles below, so the paths
/// of whichever instance opens a category first stay in use until CloseDatabase.
/// </summary>
public class RocksDbStorage : TableStorageBase, IPurgableTableStorage
{
    private readonly string basePath;
    /// <summary>
    /// Each category gets its own subfolder under basePath (Telemetry, Logs, Averages), and each
    /// subfolder is a separate RocksDB directory.
    /// </summary>
    private readonly string telemetryStoragePath;
    private readonly string logStoragePath;
    private readonly string averageStoragePath;
    /// <summary>
    /// There is one lock per category, static like the handles it guards, so opening and closing a
    /// category is serialised across every instance.
    /// </summary>
    private static readonly object databaseLock = new object();
    private static readonly object logDatabaseLock = new object();
    private static readonly object averageDatabaseLock = new object();
    /// <summary>
    /// Each is null until its category is first used and null again after CloseDatabase; the next
    /// access then reopens it.
    /// </summary>
    private static RocksDbSharedInstance? sharedDataInstance;
    private static RocksDbSharedInstance? sharedLogInstance;
    private static RocksDbSharedInstance? sharedAverageInstance;
    /// <summary>
    /// These are per-category retention settings from the options; a null value makes the purge for
    /// that category return without doing anything.
    /// </summary>
    private readonly RetentionOptions? telemetryRetention;
    private readonly RetentionOptions? logRetention;
    private readonly RetentionOptions? averageRetention;
    /// <summary>
    /// Values are written and read back through this serializer, with the handler's storage type as
    /// the target type.
    /// </summary>
    private readonly IStorageSerializer serializer;
    private readonly IFileSystem fileSystem;

    /// <summary>
    /// Initializes a new instance of the <see cref="RocksDbStorage"/> class.
    /// </summary>
    /// <param name="optionsAccessor">An <see cref="IOptions{TableStorageOptions}"/> instance.</param>
    /// <param name="fileSystem">Optional filesystem abstraction.</param>
    /// <param name="serializer">Optional serializer (defaults to <see cref="MessagePackStorageSerializer"/>).</param>
    public RocksDbStorage(IOptions<TableStorageOptions> optionsAccessor, IFileSystem? fileSystem = null, IStorageSerializer? serializer = null)
    {
        if (optionsAccessor is null)
        {
            throw new ArgumentNullException(nameof(optionsAccessor));
        }

        // A null options value or a null Path both end in ArgumentException here, before any
        // subfolder path is combined.
        basePath = optionsAccessor.Value?.Path ?? throw new ArgumentException("The table storage options path cannot be null.", nameof(optionsAccessor));
        telemetryStoragePath = Path.Combine(basePath, "Telemetry");
        logStoragePath = Path.Combine(basePath, "Logs");
        averageStoragePath = Path.Combine(basePath, "Averages");
        telemetryRetention = optionsAccessor.Value.TelemetryRetention;
        logRetention = optionsAccessor.Value.LogRetention;
        averageRetention = optionsAccessor.Value.AverageRetention;
        // The default file system is used by the size-based purge for disk capacity and directory
        // size; values default to MessagePack serialization.
        this.fileSystem = fileSystem ?? new FileSystem();
        this.serializer = serializer ?? new MessagePackStorageSerializer();
    }

    public override async Task Insert(MeasurementPacket measurementPacket)
    {
        ILogger logger = GetLogger(measurementPacket.HandlerInfo?.ProviderMeasurementType);

        try
        {
            // A null or empty Measurements list writes nothing and never opens the database.
            if (measurementPacket?.Measurements?.Any() == true)
            {
                System.Diagnostics.Stopwatch stopwatch = System.Diagnostics.Stopwatch.StartNew();
                // The database is chosen by handler category, and the first use of a category
                // opens it.
                RocksDb db = GetOrCreateDatabase(measurementPacket.HandlerInfo!);

                // Use handlerName_sensorId as prefix
                string collectionPrefix = $"{measurementPacket.HandlerInfo!.Name}_{measurementPacket.SensorID}";
                Type storageType = measurementPacket.HandlerInfo!.StorageType;

                using WriteBatch batch = new WriteBatch();

                // Each measurement becomes one Put. Two measurements with the same timestamp ticks
                // map to the same key, so the later one in the list replaces the earlier.
                foreach (IStorageEntity? measurement in measurementPacket.Measurements)
                {
                    byte[] keyBytes = CreateKey(collectionPrefix, measurementPacket.SensorID, measurement.Timestamp.Ticks);
                    byte[] bytes = serializer.Serialize(measurement, storageType);

                    batch.Put(keyBytes, bytes);
                }

                // The whole packet is applied in one atomic batch write, so either all of its
                // measurements are stored or the write fails as a unit.
                db.Write(batch);

                var duration = stopwatch.Elapsed;

                logger.Trace(m => m("Insert took {0:0.00}ms. (handler: {1})", stopwatch.Elapsed.TotalMilliseconds, measurementPacket.HandlerInfo));

                // An insert at or above the base class's warning threshold also logs a warning
                // with the measurement count.
                if (duration >= INSERT_WARNING_TIMEOUT)
                {
                    logger.Warn(m => m("It took longer than expected to insert {0} measurement(s) into table storage. ({1:0.00}ms) (handler: {2})", measurementPacket.Measurements.Count(), duration.TotalMilliseconds, measurementPacket.HandlerInfo));
                }
            }

            // Everything above runs synchronously; this await completes at once.
            await Task.CompletedTask;
        }
        catch (Exception ex)
        {
            logger.Error(m => m("There was an error trying to insert a '{0}' measurement packet.", measurementPacket?.HandlerInfo), ex);
            // Any failure, serialization included, is logged and rethrown wrapped in
            // TableStorageException.
            throw new TableStorageException("There was an error trying to store the provider result.", ex);
        }
    }

    public override Task<IEnumerable<IStorageEntity>> GetMostRecent(HandlerInfo handlerInfo, Guid sensorId, int take)
    {
        ILogger logger = GetLogger(handlerInfo?.ProviderMeasurementType);

        try
        {
            // The returned sequence is lazy: the iterator is created and read only when the caller
            // enumerates. Errors while reading therefore surface at enumeration, not in this catch
            // block.
            RocksDb? db = GetOrCreateDatabase(handlerInfo);

            if (db is null)
            {
                return Task.FromResult(Enumerable.Empty<IStorageEntity>());
            }

            // The prefix is built exactly as Insert builds it, handler name then sensor ID, and
            // any difference would make the scan find nothing.
            Type storageType = handlerInfo.StorageType;
            string collectionPrefix = $"{handlerInfo.Name}_{sensorId}";

            // Use streaming iterator with early termination
            return Task.FromResult(GetMostRecentIterator(db, storageType, collectionPrefix, sensorId, take));
        }
        catch (Exception ex)
        {
            logger.Error("There was an error trying to read the most recent entity from RocksDB storage.", ex);
            throw new TableStorageException("There was an error trying to read the most recent entity from RocksDB storage.", ex);
        }
    }

    public override Task<IEnumerable<IStorageEntity>> Select(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true, int? take = null)
    {
        ILogger logger = GetLogger(handlerInfo?.ProviderMeasurementType);

        try
        {
            RocksDb? db = GetOrCreateDatabase(handlerInfo);

            if (db is null)
            {
                return Task.FromResult(Enumerable.Empty<IStorageEntity>());
            }

            Type storageType = handlerInfo.StorageType;
            string collectionPrefix = $"{handlerInfo.Name}_{sensorId}";

            // Both bounds are converted to UTC before their ticks are taken. A missing 'to'
            // becomes DateTime.MaxValue, whose ticks (3155378975999999999) are not below any
            // stored timestamp.
            DateTime fromCorrectedDateTime = from.ToUniversalTime();
            DateTime toCorrectedDateTime = to.HasValue ? to.Value.ToUniversalTime() : DateTime.MaxValue;
            long fromTicks = fromCorrectedDateTime.Ticks;
            long toTicks = toCorrectedDateTime.Ticks;

            // Use streaming iterator with early termination
            return Task.FromResult(SelectIterator(db, storageType, collectionPrefix, sensorId, fromTicks, toTicks, includeStartKey, includeStopKey, take));
        }
        catch (Exception ex)
        {
            logger.Error("There was an error trying to read entities from RocksDB storage.", ex);
            throw new TableStorageException("There was an error trying to read entities from RocksDB storage.", ex);
        }
    }

    public override Task DeleteRange(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true)
    {
        ILogger logger = GetLogger(handlerInfo?.ProviderMeasurementType);

        try
        {
            RocksDb? db = GetOrCreateDatabase(handlerInfo);

            if (db is not null)
            {
                // Use handlerName_sensorId as prefix
                string collectionPrefix = $"{handlerInfo.Name}_{sensorId}";

                // Optimize: Use prefix scan with early termination instead of loading all keys
                byte[] collectionPrefixBytes = Encoding.UTF8.GetBytes(collectionPrefix + ":");

                // This uses the same UTC conversion and open end as Select, so both methods scan
                // identical ranges.
                DateTime fromCorrectedDateTime = from.ToUniversalTime();
                DateTime toCorrectedDateTime = to.HasValue ? to.Value.ToUniversalTime() : DateTime.MaxValue;
                long fromTicks = fromCorrectedDateTime.Ticks;
                long toTicks = toCorrectedDateTime.Ticks;

                // Collect keys to delete
                List<byte[]> keysToDelete = new List<byte[]>();

                // Optimize: Start seek from the 'from' timestamp instead of scanning everything
                byte[] startKey = CreateKey(collectionPrefix, sensorId, fromTicks);

                // Optimize: Use iterator bounds to stop at the prefix boundary
                RocksDbSharp.ReadOptions readOptions = new RocksDbSharp.ReadOptions();
                // The lower bound starts at the 'from' key. The upper bound is the prefix with its
                // trailing ':' bumped to ';', so the iterator never leaves this series.
                readOptions.SetIterateLowerBound(startKey);
                readOptions.SetIterateUpperBound(CreateUpperBound(collectionPrefix));
                readOptions.SetPrefixSameAsStart(true);

                using (Iterator iterator = db.NewIterator(readOptions: readOptions))
                {
                    // Seek to the start key (which is >= from timestamp for this sensor)
                    iterator.Seek(startKey);

                    // Ticks are fixed-width, so the loop can stop at the first key past 'to'. A
                    // key equal to an excluded bound is skipped rather than ending the scan.
                    while (iterator.Valid())
                    {
                        byte[] keyBytes = iterator.Key();

                        // Stop if we've moved past our collection prefix (shouldn't happen with bounds, but safety check)
                        if (!StartsWith(keyBytes, collectionPrefixBytes))
                        {
                            break;
                        }

                        // Parse to check if this is for our sensor and within timestamp range
                        (Guid keySensorId, long keyTimestamp) = ParseKey(keyBytes);

                        // Early termination: stop if this key is after our 'to' timestamp
                        if (keyTimestamp > toTicks)
                        {
                            break;
                        }

                        // Check if it matches our range criteria
                        bool isInRange = (includeStartKey ? keyTimestamp >= fromTicks : keyTimestamp > fromTicks) &&
                                        (includeStopKey ? keyTimestamp <= toTicks : keyTimestamp < toTicks);

                        if (isInRange)
                        {
                            keysToDelete.Add(keyBytes);
                        }

                        iterator.Next();
                    }
                }

                // Delete in batch
                using (WriteBatch batch = new WriteBatch())
                {
                    // Keys are deleted in one batch only after the iterator has been disposed; an
                    // empty list still writes an empty batch.
                    foreach (byte[] key in keysToDelete)
                    {
                        batch.Delete(key);
                    }
                    db.Write(batch);
                }

                logger.Debug(m => m("Deleted {0} items from RocksDB database", keysToDelete.Count));
            }

            return Task.CompletedTask;
        }
        catch (Exception ex)
        {
            logger.Error("There was an error trying to delete entities from RocksDB storage.", ex);
            throw new TableStorageException("There was an error trying to delete entities from RocksDB storage.", ex);
        }
    }

    public override Task Delete(MeasurementPacket measurementPacket)
    {
        ILogger logger = GetLogger(measurementPacket.HandlerInfo?.ProviderMeasurementType);

        try
        {
            if (measurementPacket?.Measurements?.Any() == true)
            {
                System.Diagnostics.Stopwatch stopwatch = System.Diagnostics.Stopwatch.StartNew();
                // Keys are rebuilt exactly as Insert built them, so only entries whose handler,
                // sensor and timestamp ticks match are removed. Deleting a key that is not stored
                // is not an error in RocksDB.
                RocksDb? db = GetOrCreateDatabase(measurementPacket.HandlerInfo);

                if (db is not null)
                {
                    // Use handlerName_sensorId as prefix
                    string collectionPrefix = $"{measurementPacket.HandlerInfo.Name}_{measurementPacket.SensorID}";

                    using WriteBatch batch = new WriteBatch();

                    foreach (IStorageEntity? measurement in measurementPacket.Measurements)
                    {
                        byte[] keyBytes = CreateKey(collectionPrefix, measurementPacket.SensorID, measurement.Timestamp.Ticks);
                        batch.Delete(keyBytes);
                    }

                    db.Write(batch);
                }

                var duration = stopwatch.Elapsed;

                logger.Trace(m => m("Delete took {0:0.00}ms. (handler: {1})", stopwatch.Elapsed.TotalMilliseconds, measurementPacket.HandlerInfo));

                // Deletes share the insert warning threshold.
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

    public override Task<int> Count(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true)
    {
        ILogger logger = GetLogger(handlerInfo?.ProviderMeasurementType);

        try
        {
            // The count is computed synchronously despite the Task result. It walks every key in
            // the range, so its cost grows with the number of entries, and without a database it
            // stays 0.
            int count = 0;
            RocksDb? db = GetOrCreateDatabase(handlerInfo);

            if (db is not null)
            {
                // Use handlerName_sensorId as prefix
                string collectionPrefix = $"{handlerInfo.Name}_{sensorId}";

                // Optimize: Use prefix scan with early termination instead of loading all keys
                byte[] collectionPrefixBytes = Encoding.UTF8.GetBytes(collectionPrefix + ":");

                DateTime fromCorrectedDateTime = from.ToUniversalTime();
                DateTime toCorrectedDateTime = to.HasValue ? to.Value.ToUniversalTime() : DateTime.MaxValue;
                long fromTicks = fromCorrectedDateTime.Ticks;
                long toTicks = toCorrectedDateTime.Ticks;

                // Count by iterating the range so memtable entries and overwrites are reflected exactly
                count = CountByIteration(db, collectionPrefix, collectionPrefixBytes, sensorId, fromTicks, toTicks, includeStartKey, includeStopKey);
            }

            return Task.FromResult(count);
        }
        catch (Exception ex)
        {
            logger.Error("There was an error trying to count entities in RocksDB storage.", ex);
            throw new TableStorageException("There was an error trying to count entities in RocksDB storage.", ex);
        }
    }

    /// <summary>
    /// Removes all log entries beyond the configured retention policy using compaction filter.
    /// Also triggers RocksDB compaction to permanently reclaim disk space.
    /// </summary>
    public void PurgeLogs()
    {
        PurgeViaCompactionFilter(DatabaseCategory.Log);
    }

    /// <summary>
    /// Removes all data entries beyond the configured retention policy using compaction filter.
    /// Also triggers RocksDB compaction to permanently reclaim disk space.
    /// </summary>
    public void PurgeData()
    {
        PurgeViaCompactionFilter(DatabaseCategory.Telemetry);
    }

    /// <summary>
    /// Removes all average entries beyond the configured retention policy using compaction filter.
    /// Also triggers RocksDB compaction to permanently reclaim disk space.
    /// </summary>
    public void PurgeAverages()
    {
        PurgeViaCompactionFilter(DatabaseCategory.Average);
    }

    public long GetDatabaseSizeBytes(DatabaseCategory category)
    {
        // Unknown categories fall through to the telemetry database, as in the purge.
        RocksDbSharedInstance instance = category switch
        {
            DatabaseCategory.Log => GetOrCreateLogInstance(),
            DatabaseCategory.Average => GetOrCreateAverageInstance(),
            _ => GetOrCreateDataInstance()
        };

        string storagePath = category switch
        {
            DatabaseCategory.Log => logStoragePath,
            DatabaseCategory.Average => averageStoragePath,
            _ => telemetryStoragePath
        };

        RocksDb db = instance.Database;

        // Waiting for the flush moves memtable writes into SST files, so recent data shows up both
        // in the live-data estimate and in the file list.
        db.Flush(new FlushOptions().SetWaitForFlush(true));

        long liveSize = GetLiveDataSizeBytes(db, storagePath);
        long fileMetadataSize = 0;
        List<LiveFileMetadata> liveFiles = db.GetLiveFilesMetadata();

        if (liveFiles is not null)
        {
            foreach (LiveFileMetadata file in liveFiles)
            {
                fileMetadataSize += (long)file.FileMetadata.FileSize;
            }
        }

        // This returns the larger of the two estimates; for example, a live-data estimate of 80 MB
        // against 120 MB of SST files reports 120 MB.
        return Math.Max(liveSize, fileMetadataSize);
    }

    /// <summary>
    /// Closes the shared RocksDB database connection.
    /// This should be called by the application if it needs to perform operations
    /// that require exclusive access to the database files (e.g., deletion).
    /// </summary>
    public static void CloseDatabase()
    {
        // Each category is closed under its own lock. The next GetOrCreate call for a category
        // opens it again, using the calling instance's path.
        lock (databaseLock)
        {
            sharedDataInstance?.Dispose();
            sharedDataInstance = null;
        }

        lock (logDatabaseLock)
        {
            sharedLogInstance?.Dispose();
            sharedLogInstance = null;
        }

        lock (averageDatabaseLock)
        {
            sharedAverageInstance?.Dispose();
            sharedAverageInstance = null;
        }
    }

    #region Helpers

    private IEnumerable<IStorageEntity> GetMostRecentIterator(RocksDb db, Type storageType, string collectionPrefix, Guid sensorId, int take)
    {
        byte[] collectionPrefixBytes = Encoding.UTF8.GetBytes(collectionPrefix + ":");
        int yielded = 0;

        // Iterate in reverse order from the end key (which is the largest possible timestamp for this sensor) to find the most recent entries first
        // Optimize: Seek directly to the sensor's timestamp range by constructing the target key
        byte[] endKey = CreateKey(collectionPrefix, sensorId, long.MaxValue);

        ReadOptions readOptions = new ReadOptions();
        // The bounds cover exactly the keys that start with the prefix plus ':'. The lower bound
        // is that prefix string itself, which sorts before every such key.
        readOptions.SetIterateLowerBound(collectionPrefixBytes);
        readOptions.SetIterateUpperBound(CreateUpperBound(collectionPrefix));
        readOptions.SetPrefixSameAsStart(true);

        using Iterator iterator = db.NewIterator(readOptions: readOptions);

        // SeekForPrev lands on the last key at or before endKey. endKey carries long.MaxValue
        // ticks, padded as 09223372036854775807, which no stored tick value in this series
        // exceeds, so this is the newest entry.
        iterator.SeekForPrev(endKey);

        // The loop walks backwards, newest first, and a take of 0 or less yields nothing. Values
        // that do not deserialize to IStorageEntity are skipped and do not count toward take.
        while (iterator.Valid() && yielded < take)
        {
            byte[] keyBytes = iterator.Key();

            // Stop if we've moved past our collection prefix
            if (!StartsWith(keyBytes, collectionPrefixBytes))
            {
                yield break;
            }

            byte[] valueBytes = iterator.Value();
            IStorageEntity? entity = serializer.Deserialize(valueBytes, storageType) as IStorageEntity;

            if (entity is not null)
            {
                yielded++;
                yield return entity;
            }

            iterator.Prev();
        }
    }

    private IEnumerable<IStorageEntity> SelectIterator(RocksDb db, Type storageType, string collectionPrefix, Guid sensorId, long fromTicks, long toTicks, bool includeStartKey, bool includeStopKey, int? take)
    {
        byte[] collectionPrefixBytes = Encoding.UTF8.GetBytes(collectionPrefix + ":");
        int yielded = 0;

        // Use iterator bounds to optimize seeking to the relevant timestamp range
        // This prevents the iterator from scanning the entire key space
        byte[] startKey = CreateKey(collectionPrefix, sensorId, fromTicks);
        byte[] endKey = CreateKey(collectionPrefix, sensorId, toTicks);

        // Use iterator bounds to limit the scan to only this collection and sensor
        // Note: Upper bound is exclusive; the actual filtering for exact endKey match happens in the loop
        ReadOptions readOptions = new ReadOptions();
        // Because the lower bound is the 'from' key, keys older than 'from' in this series are
        // never visited.
        readOptions.SetIterateLowerBound(startKey);
        readOptions.SetIterateUpperBound(CreateUpperBound(collectionPrefix));
        readOptions.SetPrefixSameAsStart(true);

        using Iterator iterator = db.NewIterator(readOptions: readOptions);

        // Seek to the start position
        iterator.Seek(startKey);

        // There are two paths. With both ends inclusive, raw key bytes are compared with endKey,
        // which works because ticks are zero-padded to 20 digits. Otherwise ticks are parsed and
        // tested against each end. Example: from 100, to 200, start exclusive: the key at 100 is
        // skipped, 101 to 200 are returned, and the first key past 200 ends the scan.
        while (iterator.Valid())
        {
            byte[] keyBytes = iterator.Key();

            // Stop if we've moved past our collection prefix (shouldn't happen with bounds, but safety check)
            if (!StartsWith(keyBytes, collectionPrefixBytes))
            {
                yield break;
            }

            // With inclusive bounds, we can use keyBytes comparison
            // which is more efficient than parsing strings
            if (includeStartKey && includeStopKey)
            {
                // Early termination: if key is beyond our endKey, we're done (avoid unnecessary parsing)
                if (CompareKeys(keyBytes, endKey) > 0)
                {
                    yield break;
                }

                byte[] valueBytes = iterator.Value();
                IStorageEntity? entity = serializer.Deserialize(valueBytes, storageType) as IStorageEntity;

                if (entity is not null)
                {
                    yielded++;
                    yield return entity;

                    // take counts only yielded entities, and a null take means no limit. Because
                    // the check follows the yield, a take of 0 or less still returns one entity.
                    if (take.HasValue && yielded >= take.Value)
                    {
                        yield break;
                    }
                }
            }
            else
            {
                // For non-inclusive bounds, we need to check timestamp
                // Parse timestamp from key bytes (format: collectionPrefix:sensorId:timestampTicks)
                // Extract timestamp from the end of the key string
                long keyTimestamp = ExtractTimestampFromKey(keyBytes);

                // Early termination: if this key is after our 'to', we're done
                if (keyTimestamp > toTicks)
                {
                    yield break;
                }

                // Check if timestamp is in range
                bool isInRange = (includeStartKey ? keyTimestamp >= fromTicks : keyTimestamp > fromTicks) &&
                                (includeStopKey ? keyTimestamp <= toTicks : keyTimestamp < toTicks);

                if (isInRange)
                {
                    byte[] valueBytes = iterator.Value();
                    IStorageEntity? entity = serializer.Deserialize(valueBytes, storageType) as IStorageEntity;

                    if (entity is not null)
                    {
                        yielded++;
                        yield return entity;

                        if (take.HasValue && yielded >= take.Value)
                        {
                            yield break;
                        }
                    }
                }
            }

            iterator.Next();
        }
    }

    private RocksDb? GetOrCreateDatabase(HandlerInfo? handlerInfo)
    {
        // Log handlers are checked first, then average handlers. Anything else, including a null
        // handler, goes to telemetry.
        if (handlerInfo?.IsLogMessage() == true)
        {
            return GetOrCreateLogInstance().Database;
        }

        if (handlerInfo?.IsAverageHandler() == true)
        {
            return GetOrCreateAverageInstance().Database;
        }

        return GetOrCreateDataInstance().Database;
    }

    private RocksDbSharedInstance GetOrCreateDataInstance()
    {
        // This is double-checked locking. The unlocked read returns an already open instance
        // cheaply, and the ??= under the lock makes threads racing on first use open the directory
        // only once.
        if (sharedDataInstance is not null)
        {
            return sharedDataInstance;
        }

        lock (databaseLock)
        {
            sharedDataInstance ??= CreateDatabase(telemetryStoragePath);

            return sharedDataInstance;
        }
    }

    private RocksDbSharedInstance GetOrCreateLogInstance()
    {
        // This follows the same pattern as the telemetry instance, guarded by its own lock.
        if (sharedLogInstance is not null)
        {
            return sharedLogInstance;
        }

        lock (logDatabaseLock)
        {
            sharedLogInstance ??= CreateDatabase(logStoragePath);

            return sharedLogInstance;
        }
    }

    private RocksDbSharedInstance GetOrCreateAverageInstance()
    {
        // This follows the same pattern as the telemetry instance, guarded by its own lock.
        if (sharedAverageInstance is not null)
        {
            return sharedAverageInstance;
        }

        lock (averageDatabaseLock)
        {
            sharedAverageInstance ??= CreateDatabase(averageStoragePath);

            return sharedAverageInstance;
        }
    }

    private RocksDbSharedInstance CreateDatabase(string storagePath)
    {
        // The directory is created, including any missing parents, before RocksDB opens it.
        Directory.CreateDirectory(storagePath);

        // The Bloom filter uses 10 bits per key as a full filter so lookups can skip blocks.
        // Blocks are 16 KiB, and index and filter blocks are kept in the block cache.
        BlockBasedTableOptions tableOptions = new BlockBasedTableOptions()
            .SetFilterPolicy(BloomFilterPolicy.Create(10, false))
            .SetBlockSize(16384)
            .SetCacheIndexAndFilterBlocks(true);

        // Each database gets one compaction filter. It is kept in the shared instance next to the
        // handle so the purge can change its cutoff later.
        SizeLimitCompactionFilter compactionFilter = new SizeLimitCompactionFilter();

        // Settings: a 64 MiB (67108864-byte) write buffer per memtable, Snappy compression, up to
        // 1000 open files, memory-mapped reads but not memory-mapped writes.
        DbOptions options = new DbOptions()
            .SetCreateIfMissing(true)
            .SetCompression(Compression.Snappy)
            .SetWriteBufferSize(67108864)
            .SetMaxOpenFiles(1000)
            .SetMaxBackgroundCompactions(4)
            .SetMaxBackgroundFlushes(2)
            .SetAllowMmapReads(true)
            .SetAllowMmapWrites(false)
            .SetCompactionFilter(compactionFilter.Handle)
            .SetBlockBasedTableFactory(tableOptions);

        RocksDb db = RocksDb.Open(options, storagePath);
        return new RocksDbSharedInstance(db, compactionFilter);
    }

    private void PurgeViaCompactionFilter(DatabaseCategory category)
    {
        ILogger logger = LogHelper.GetLogger(GetType());

        try
        {
            RetentionOptions? retention;
            RocksDbSharedInstance instance;
            string storagePath;

            // Unknown categories take the telemetry branch, matching GetDatabaseSizeBytes.
            switch (category)
            {
                case DatabaseCategory.Log:
                    instance = GetOrCreateLogInstance();
                    retention = logRetention;
                    storagePath = logStoragePath;
                    break;
                case DatabaseCategory.Average:
                    instance = GetOrCreateAverageInstance();
                    retention = averageRetention;
                    storagePath = averageStoragePath;
                    break;
                default:
                    instance = GetOrCreateDataInstance();
                    retention = telemetryRetention;
                    storagePath = telemetryStoragePath;
                    break;
            }

            RocksDb db = instance.Database;
            SizeLimitCompactionFilter compactionFilter = instance.CompactionFilter;

            // Without retention settings there is no purge, and a missing handle or filter also
            // ends it quietly.
            if (db is null || compactionFilter is null || retention is null)
            {
                return;
            }

            if (retention.DaysLimit.HasValue)
            {
                // A day limit of zero or less is ignored. Otherwise, for example, DaysLimit 30
                // gives a cutoff of the current UTC time minus 30 days, expressed in ticks.
                if (retention.DaysLimit.Value > 0)
                {
                    logger.Debug(m => m("Starting time-based purge for {0} storage. (daysLimit: {1})", category, retention.DaysLimit));
                    DateTime cutoffDateTime = DateTime.UtcNow.AddDays(-retention.DaysLimit.Value);
                    compactionFilter.SetCutoffTimestamp(cutoffDateTime.Ticks);

                    // Flushing first moves memtable entries into SST files. The full-range
                    // CompactRange then rewrites those files and passes their entries through the
                    // filter.
                    db.Flush(new FlushOptions().SetWaitForFlush(true));
                    db.CompactRange((byte[])null, null);

                    logger.Info(m => m("Completed time-based purge for {0} storage. (daysLimit: {1})", category, retention.DaysLimit));
                }
            }

            // The size limit is resolved against the disk's total capacity at the storage path.
            // The high watermark derived from it is the threshold the live data is compared with.
            if (!string.IsNullOrWhiteSpace(retention.SizeLimit))
            {
                long totalDiskCapacityBytes = fileSystem.GetTotalDiskCapacityBytes(storagePath);
                RetentionPolicy policy = new RetentionPolicy(retention);
                long sizeLimitBytes = policy.ResolveByteLimit(totalDiskCapacityBytes);

                long maxSizeBytes = policy.ComputeHighWatermarkBytes(sizeLimitBytes);

                // Directory size and live-data size here feed only the log messages;
                // UpdateCutoffIfNeeded reads the live size again after the flush.
                long directorySize = fileSystem.CalculateDirectorySize(storagePath);
                long liveDataSize = GetLiveDataSizeBytes(db, storagePath);

                // A watermark of zero or less is treated as an invalid limit and is only warned
                // about.
                if (maxSizeBytes > 0)
                {
                    logger.Debug(m => m("Starting size-based purge for {0} storage. Max size: {1}. Directory size: {2}. Live data size: {3}. (sizeLimit: {4}, totalDiskCapacity: {5})", category, maxSizeBytes.ToFriendlyString(), directorySize.ToFriendlyString(), liveDataSize.ToFriendlyString(), retention.SizeLimit, totalDiskCapacityBytes.ToFriendlyString()));

                    db.Flush(new FlushOptions().SetWaitForFlush(true));

                    // Update cutoff if needed - the compaction filter will check timestamps AND sizes
                    bool updatedCutoff = UpdateCutoffIfNeeded(compactionFilter, db, storagePath, maxSizeBytes);

                    // A compaction runs only when a new cutoff was set; otherwise the data is left
                    // as it is.
                    if (updatedCutoff)
                    {
                        db.CompactRange((byte[])null, null); // Single compaction handles both strategies
                        logger.Info(m => m("Completed size-based purge for {0} storage. Max size: {1}. Directory size: {2}. Live data size: {3}. (sizeLimit: {4}, totalDiskCapacity: {5})", category, maxSizeBytes.ToFriendlyString(), directorySize.ToFriendlyString(), liveDataSize.ToFriendlyString(), retention.SizeLimit, totalDiskCapacityBytes.ToFriendlyString()));
                    }
                    else
                    {
                        logger.Info(m => m("Completed size-based purge for {0} storage. No change to current limits required. Max size: {1}. Directory size: {2}. Live data size: {3}. (sizeLimit: {4}, totalDiskCapacity: {5})", category, maxSizeBytes.ToFriendlyString(), directorySize.ToFriendlyString(), liveDataSize.ToFriendlyString(), retention.SizeLimit, totalDiskCapacityBytes.ToFriendlyString()));
                    }
                }
                else
                {
                    logger.Warn(m => m("Invalid size limit '{0}' for {1} storage. Size-based purge will be skipped.", retention.SizeLimit, category));
                }
            }
            else
            {
                logger.Debug(m => m("No size limit configured for {0} storage. Size-based purge will be skipped.", category));
            }
        }
        catch (Exception ex)
        {
            logger.Error("There was an error trying to purge RocksDB storage.", ex);
            throw new TableStorageException("There was an error trying to purge RocksDB storage.", ex);
        }
    }

    private static long GetLiveDataSizeBytes(RocksDb db, string storagePath)
    {
        // This reads RocksDB's estimate-live-data-size property; a null or non-numeric value
        // yields 0.
        string sizeString = db.GetProperty("rocksdb.estimate-live-data-size");

        if (long.TryParse(sizeString, out long estimatedSize))
        {
            return estimatedSize;
        }

        return 0;
    }

    /// <summary>
    /// Converts a LiveFile key object to byte array. Handles both string and byte[] types.
    /// </summary>
    private static byte[]? ToKeyBytes(object key)
    {
        if (key is null)
        {
            return null;
        }

        if (key is byte[] bytes)
        {
            return bytes;
        }

        if (key is string str)
        {
            return Encoding.UTF8.GetBytes(str);
        }

        // Fallback: convert to string representation
        return Encoding.UTF8.GetBytes(key.ToString()!);
    }

    #region Key Marshalling

    private static byte[] CreateKey(string collectionPrefix, Guid sensorId, long timestampTicks)
    {
        // Key format: collectionPrefix:sensorId:timestampTicks
        // Collection prefix already contains the collection name, so we use it consistently
        string keyString = $"{collectionPrefix}:{sensorId:N}:{timestampTicks:D20}";

        // Example: prefix 'Temp_X', sensor GUID in 'N' format (32 hex digits, no hyphens), ticks
        // 42 gives 'Temp_X:<32 hex>:00000000000000000042'. The 20-digit padding makes byte order
        // match numeric order, which the range scans and CompareKeys rely on.
        return Encoding.UTF8.GetBytes(keyString);
    }

    private static byte[] CreateUpperBound(string collectionPrefix)
    {
        string boundString = collectionPrefix + ":";
        byte[] bytes = Encoding.UTF8.GetBytes(boundString);
        byte[] upperBound = new byte[bytes.Length];
        Array.Copy(bytes, upperBound, bytes.Length);
        // The trailing ':' (0x3A) becomes ';' (0x3B), so 'Temp_X:' turns into 'Temp_X;'. That is
        // the smallest key after every key starting with 'Temp_X:', which makes it an exclusive
        // bound for the whole series.
        upperBound[upperBound.Length - 1]++;
        return upperBound;
    }

    private static (Guid sensorId, long timestampTicks) ParseKey(byte[] keyBytes)
    {
        string keyString = Encoding.UTF8.GetString(keyBytes);
        // parts[1] is taken as the GUID and parts[2] as the ticks, so this expects a prefix with
        // no ':'. Fewer than three parts gives (Guid.Empty, 0), and malformed pieces throw from
        // Guid.Parse or long.Parse.
        string[] parts = keyString.Split(':');

        if (parts.Length >= 3)
        {
            Guid sensorId = Guid.Parse(parts[1]);
            long timestampTicks = long.Parse(parts[2]);
            return (sensorId, timestampTicks);
        }

        return (Guid.Empty, 0);
    }

    /// <summary>
    /// Extracts the timestamp from the end of a key byte array. Returns 0 if no timestamp can be parsed.
    /// </summary>
    private static long ExtractTimestampFromKey(byte[] keyBytes)
    {
        string keyString = Encoding.UTF8.GetString(keyBytes);

        // Key format is: {collectionPrefix}:{sensorId}:{timestampTicks} where sensorId is a GUID.
        // The timestamp should be at the end after the last colon.
        int lastColonIndex = keyString.LastIndexOf(':');

        // This needs a ':' with at least one character after it. For example,
        // '...:00000000000000000042' gives 42, while a missing colon, a trailing colon or
        // non-numeric text gives 0.
        if (lastColonIndex >= 0 && lastColonIndex < keyString.Length - 1)
        {
            string timestampString = keyString.Substring(lastColonIndex + 1);

            if (long.TryParse(timestampString, out long timestamp))
            {
                return timestamp;
            }
        }

        return 0;
    }

    private static bool StartsWith(byte[] bytes, byte[] prefix)
    {
        // A key shorter than the prefix cannot start with it; otherwise the bytes are compared one
        // by one from the start.
        if (bytes.Length < prefix.Length)
        {
            return false;
        }

        for (int i = 0; i < prefix.Length; i++)
        {
            if (bytes[i] != prefix[i])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Updates the cutoff timestamp based on the highest watermark size limit to access entries that should be purged.
    /// </summary>
    private static bool UpdateCutoffIfNeeded(SizeLimitCompactionFilter filter, RocksDb db, string storagePath, long maxSizeBytes)
    {
        var logger = LogHelper.GetLogger(typeof(RocksDbStorage));
        long currentSize = GetLiveDataSizeBytes(db, storagePath);
        // At or under the watermark nothing changes and no compaction is asked for.
        if (currentSize <= maxSizeBytes)
        {
            return false;
        }
        // Use LiveFilesMetadata for per-file stats
        List<LiveFileMetadata> liveFiles = db.GetLiveFilesMetadata();
        // Without file metadata there is nothing to base a cutoff on.
        if (liveFiles is null || liveFiles.Count == 0)
        {
            return false;
        }
        var fileRanges = new List<(long minTicks, long maxTicks, long fileSize, string fileName)>();
        foreach (var file in liveFiles)
        {
            // Convert object to byte[] - handle both string and byte[] cases
            byte[] smallestKeyBytes = ToKeyBytes(file.FileDataMetadata.SmallestKeyInFile);
            byte[] largestKeyBytes = ToKeyBytes(file.FileDataMetadata.LargestKeyInFile);

            // Files whose smallest or largest key is missing or empty are left out, so their size
            // never counts toward the removal.
            if (smallestKeyBytes is null || smallestKeyBytes.Length == 0 ||
                largestKeyBytes is null || largestKeyBytes.Length == 0)
            {
                continue;
            }
            // The endpoint ticks are ordered with Min and Max, then widened across every series
            // inside the file's key span.
            long smallestTicks = ExtractTimestampFromKey(smallestKeyBytes);
            long largestTicks = ExtractTimestampFromKey(largestKeyBytes);
            (long minTicks, long maxTicks) = GetTimestampRange(db, smallestKeyBytes, largestKeyBytes, Math.Min(smallestTicks, largestTicks), Math.Max(smallestTicks, largestTicks));
            fileRanges.Add((minTicks, maxTicks, (long)file.FileMetadata.FileSize, file.FileMetadata.FileName));
        }
        // Files whose data ends first are counted first, so the cutoff (the end of the last
        // counted file) is the earliest that takes the counted files out whole.
        fileRanges.Sort((a, b) => a.maxTicks.CompareTo(b.maxTicks));
        // Worked example: live data 10 GB and watermark 7 GB, so 3 GB must go. Files sorted by end
        // time: A 2 GB ending t1, B 2 GB ending t2, C 4 GB ending t3. A is counted (2 GB, cutoff
        // t1), then B (4 GB, cutoff t2), and the loop limit stops before C.
        long sizeToRemove = currentSize - maxSizeBytes;
        long removedSize = 0;
        long newCutoff = 0;
        // The file that ends last is never counted. With a single file the loop does not run,
        // which leaves that case to the proportional cutoff below.
        int loopCount = fileRanges.Count > 1 ? fileRanges.Count - 1 : 0;
        for (int i = 0; i < loopCount; i++)
        {
            // The check runs before each addition, so the counted total can overshoot the excess
            // by up to one file.
            if (removedSize >= sizeToRemove)
            {
                break;
            }

            var candidate = fileRanges[i];

            logger.Debug(m => m("Targeting SST file \'{6}\' (#{0}): range {1}-{2} ({3:yyyy-MM-dd HH:mm:ss}Z - {4:yyyy-MM-dd HH:mm:ss}Z), size {5}", i, candidate.minTicks, candidate.maxTicks, new DateTime(candidate.minTicks, DateTimeKind.Utc).ToString("yyyy-MM-dd HH:mm:ss"), new DateTime(candidate.maxTicks, DateTimeKind.Utc).ToString("yyyy-MM-dd HH:mm:ss"), candidate.fileSize.ToFriendlyString(), candidate.fileName));
            removedSize += candidate.fileSize;
            newCutoff = candidate.maxTicks;
        }

        logger.Debug(m => m("Size-based purge summary: targeting removal of {0} bytes (required: {1}, current size: {2}, cutoff ticks: {3}, approx date: {4})", removedSize.ToFriendlyString(), sizeToRemove.ToFriendlyString(), currentSize.ToFriendlyString(), newCutoff, newCutoff > 0 ? new DateTime(newCutoff, DateTimeKind.Utc).ToString("yyyy-MM-dd HH:mm:ss UTC") : "not set"));

        // If we didn't find any files to remove but we're over the limit,
        // it means a single large SST file is causing the issue. Move the cutoff
        // into its range so that only the newest share fitting the limit is kept
        // (at least 1% of its range is removed)
        if (newCutoff <= 0 && fileRanges.Count == 1 && currentSize > maxSizeBytes)
        {
            var largeFile = fileRanges[0];
            if (largeFile.maxTicks > largeFile.minTicks)
            {
                double neededFactor = Math.Min((double)maxSizeBytes / currentSize, 1.0 - 0.01);
                long fileRange = largeFile.maxTicks - largeFile.minTicks;
                newCutoff = largeFile.maxTicks - (long)(fileRange * neededFactor);
            }
        }

        if (newCutoff > 0)
        {
            logger.Info(m => m("Applying size-based purge: setting cutoff to {0} ticks (~{1:yyyy-MM-dd HH:mm:ss} UTC), targeting {2} bytes removal", newCutoff, new DateTime(newCutoff, DateTimeKind.Utc), removedSize.ToFriendlyString()));
            // The filter receives one tick past the chosen end, and true tells the caller to run
            // the compaction.
            filter.SetCutoffTimestamp(newCutoff + 1);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Widens a file's time range to the first and last timestamp of every series (collection
    /// prefix and sensor) between its smallest and largest key. Keys sort by series before time, so
    /// with several series in a file its smallest and largest keys hold timestamps of different
    /// sensors, not its oldest and newest.
    /// </summary>
    private static (long minTicks, long maxTicks) GetTimestampRange(RocksDb db, byte[] smallestKey, byte[] largestKey, long minTicks, long maxTicks)
    {
        using Iterator iterator = db.NewIterator();
        // This iterator reads the whole database, not just this file, so keys from other files or
        // the memtable that fall inside the span also widen the range.
        iterator.Seek(smallestKey);
        while (iterator.Valid() && CompareKeys(iterator.Key(), largestKey) <= 0)
        {
            byte[] key = iterator.Key();
            // The series' keys all start with the key up to its last ':'; that ':' turned into ';'
            // sorts after all of them.
            byte[] seriesEnd = key[..(Array.LastIndexOf(key, (byte)':') + 1)];
            // Example: key 'A_x:abc:00000000000000000005' gives seriesEnd 'A_x:abc;', which sorts
            // after every key of that series.
            seriesEnd[^1]++;
            // The first key reached in each series is its oldest within the span.
            minTicks = Math.Min(minTicks, ExtractTimestampFromKey(key));
            // SeekForPrev lands on the last key of the series, or on the last key at or before
            // largestKey when the file ends inside the series, giving that series' newest tick in
            // the span.
            iterator.SeekForPrev(CompareKeys(seriesEnd, largestKey) < 0 ? seriesEnd : largestKey);
            maxTicks = Math.Max(maxTicks, ExtractTimestampFromKey(iterator.Key()));
            // Seeking to the series end jumps to the first key of the next series; the loop ends
            // once a key passes largestKey.
            iterator.Seek(seriesEnd);
        }

        return (minTicks, maxTicks);
    }

    private static int CountWithMetadata(RocksDb db, string collectionPrefix, byte[] collectionPrefixBytes, Guid sensorId, long fromTicks, long toTicks, bool includeStartKey, bool includeStopKey)
    {
        // Calculate effective range for counting
        long effectiveFromTicks = includeStartKey ? fromTicks : fromTicks + 1;
        // Exclusive ends are turned into inclusive ticks. For example, from = to = 100 with the
        // start excluded gives 101 > 100 and a count of 0.
        long effectiveToTicks = includeStopKey ? toTicks : toTicks - 1;

        // If range is invalid, return 0
        if (effectiveFromTicks > effectiveToTicks)
        {
            return 0;
        }

        byte[] rangeStartKey = CreateKey(collectionPrefix, sensorId, effectiveFromTicks);
        byte[] rangeEndKey = CreateKey(collectionPrefix, sensorId, effectiveToTicks);

        // Get metadata using native file metadata API
        List<LiveFileMetadata> liveFiles = db.GetLiveFilesMetadata();

        // If metadata is not available, fall back to iteration
        if (liveFiles is null || liveFiles.Count == 0)
        {
            // When there is no file metadata, keys are counted by walking them instead.
            return CountByIteration(db, collectionPrefix, collectionPrefixBytes, sensorId, fromTicks, toTicks, includeStartKey, includeStopKey);
        }

        int count = 0;
        bool allKeysCounted = false;

        // Track which key ranges we've counted via SST metadata
        var countedRanges = new List<(long minTicks, long maxTicks)>();

        // Calculate counts using file metadata
        foreach (RocksDbSharp.LiveFileMetadata file in liveFiles)
        {
            FileDataMetadata metadata = file.FileDataMetadata;

            if (metadata is null)
            {
                continue; // No metadata available
            }

            byte[] smallestKeyBytes = ToKeyBytes(metadata.SmallestKeyInFile);
            byte[] largestKeyBytes = ToKeyBytes(metadata.LargestKeyInFile);

            if (smallestKeyBytes is null || smallestKeyBytes.Length == 0 ||
            largestKeyBytes is null || largestKeyBytes.Length == 0)
            {
                continue; // Can't use keys for range checking
            }

            byte[] largestKeyBytesForOverlap = largestKeyBytes;

            // Files whose key span lies wholly outside the requested key range are ignored.
            if (CompareKeys(largestKeyBytesForOverlap, rangeStartKey) < 0 ||
            CompareKeys(smallestKeyBytes, rangeEndKey) > 0)
            {
                continue;
            }
            bool smallestInPrefix = StartsWith(smallestKeyBytes, collectionPrefixBytes);
            bool largestInPrefix = StartsWith(largestKeyBytes, collectionPrefixBytes);
            // A file whose span reaches outside this series can hold other keys, so its entries
            // cannot be counted from metadata. The flag sends the uncovered ticks to iteration.
            if (!smallestInPrefix || !largestInPrefix)
            {
                allKeysCounted = true;
                continue;
            }
            bool fileFullyContainedInRange = CompareKeys(smallestKeyBytes, rangeStartKey) >= 0 &&
            CompareKeys(largestKeyBytes, rangeEndKey) <= 0;
            if (fileFullyContainedInRange)
            {
                // A file fully inside the range adds its entries minus its deletions from
                // metadata, and its tick span is recorded as already counted.
                long fileLiveCount = (long)(metadata.NumEntriesInFile - metadata.NumDeletionsInFile);
                if (fileLiveCount > 0)
                {
                    count += (int)fileLiveCount;
                }
                long smallestTimestamp = ExtractTimestampFromKey(smallestKeyBytes);
                long largestTimestamp = ExtractTimestampFromKey(largestKeyBytes);
                countedRanges.Add((smallestTimestamp, largestTimestamp));
            }
            else
            {
                allKeysCounted = true;
            }
        }
        // When some files could not be counted, ticks outside the counted spans are iterated.
        // Example: range 0 to 100 with one counted span 40 to 60 iterates 0 to 39, adds the file's
        // count, then iterates 61 to 100. Without the flag, the metadata count stands.
        if (allKeysCounted)
        {
            if (countedRanges.Count == 0)
            {
                count = CountByIteration(db, collectionPrefix, collectionPrefixBytes, sensorId, fromTicks, toTicks, includeStartKey, includeStopKey);
            }
            else
            {
                // Sort the counted ranges and find gaps
                countedRanges.Sort((a, b) => a.minTicks.CompareTo(b.minTicks));
                long currentStart = fromTicks;
                bool firstBoundaryInclusive = includeStartKey;
                foreach ((long minTicks, long maxTicks) in countedRanges)
                {
                    // Count gap before this SST file's range
                    if (currentStart < minTicks)
                    {
                        long gapEnd = minTicks - 1;
                        if (gapEnd >= (firstBoundaryInclusive ? currentStart : currentStart + 1))
                        {
                            count += CountByIteration(db, collectionPrefix, collectionPrefixBytes, sensorId, currentStart, gapEnd, firstBoundaryInclusive, true);
                        }
                    }

                    // Move past this SST file's range
                    currentStart = maxTicks + 1;
                    // After the first span, every gap starts one tick past a counted span and
                    // includes its own start.
                    firstBoundaryInclusive = true;
                }

                // Count gap after last SST file if needed
                if (currentStart <= toTicks)
                {
                    count += CountByIteration(db, collectionPrefix, collectionPrefixBytes, sensorId, currentStart, toTicks, firstBoundaryInclusive, includeStopKey);
                }
            }
        }
        else if (countedRanges.Count == 0)
        {
            // No SST files were used, count entire range by iteration
            count = CountByIteration(db, collectionPrefix, collectionPrefixBytes, sensorId, fromTicks, toTicks, includeStartKey, includeStopKey);
        }

        return count;
    }

    private static int CountByIteration(RocksDb db, string collectionPrefix, byte[] collectionPrefixBytes, Guid sensorId, long fromTicks, long toTicks, bool includeStartKey, bool includeStopKey)
    {
        int count = 0;
        byte[] startKey = CreateKey(collectionPrefix, sensorId, fromTicks);
        byte[] endKey = CreateKey(collectionPrefix, sensorId, toTicks);

        ReadOptions readOptions = new ReadOptions();
        readOptions.SetIterateLowerBound(startKey);
        readOptions.SetIterateUpperBound(CreateUpperBound(collectionPrefix));
        readOptions.SetPrefixSameAsStart(true);

        using Iterator iterator = db.NewIterator(readOptions: readOptions);
        iterator.Seek(startKey);

        // These are the same two paths as SelectIterator: byte comparison with endKey when both
        // ends are inclusive, parsed ticks otherwise. Keys are counted without reading or
        // deserializing their values.
        if (includeStartKey && includeStopKey)
        {
            // Fast path: use key comparison with endKey
            while (iterator.Valid())
            {
                byte[] keyBytes = iterator.Key();
                if (!StartsWith(keyBytes, collectionPrefixBytes))
                {
                    break;
                }
                if (CompareKeys(keyBytes, endKey) > 0)
                {
                    break;
                }
                count++;
                iterator.Next();
            }
        }
        else
        {
            // Non-inclusive bounds: check timestamp using ExtractTimestampFromKey
            while (iterator.Valid())
            {
                byte[] keyBytes = iterator.Key();
                if (!StartsWith(keyBytes, collectionPrefixBytes))
                {
                    break;
                }

                long keyTimestamp = ExtractTimestampFromKey(keyBytes);
                if (keyTimestamp > toTicks)
                {
                    break;
                }

                bool isInRange = (includeStartKey ? keyTimestamp >= fromTicks : keyTimestamp > fromTicks) &&
                                (includeStopKey ? keyTimestamp <= toTicks : keyTimestamp < toTicks);
                if (isInRange)
                {
                    count++;
                }
                iterator.Next();
            }
        }

        return count;
    }

    private static int CompareKeys(byte[] key1, byte[] key2)
    {
        // Bytes become ints before subtraction, so they compare unsigned (0 to 255), the bytewise
        // order RocksDB uses by default. When one key is a prefix of the other, the shorter key
        // sorts first.
        int minLength = Math.Min(key1.Length, key2.Length);
        for (int i = 0; i < minLength; i++)
        {
            if (key1[i] != key2[i])
            {
                return key1[i] - key2[i];
            }
        }
        return key1.Length - key2.Length;
    }

    #endregion Key Marshalling

    #endregion Helpers
}
