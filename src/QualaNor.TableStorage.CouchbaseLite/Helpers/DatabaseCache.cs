/*
 * Keeps open Couchbase Lite databases in a process-wide in-memory cache keyed by database file
 * path. Each bucket's database is opened on first use and disposed when its cache entry expires.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using Sylenix.CS.Universal.Caching;
using Couchbase.Lite;

namespace QualaNor.TableStorage.CouchbaseLite.Helpers;

public class DatabaseCache
{
    private static readonly TimeSpan CACHE_EXPIRY = TimeSpan.FromMinutes(5);
    public static DatabaseCache Instance { get; private set; } = new DatabaseCache();

    private readonly InMemoryCacheClient<string, Database> _databases = new InMemoryCacheClient<string, Database>();

    /// <summary>
    /// Swaps in an empty cache, so later lookups open their databases again.
    /// </summary>
    public static void ResetInstance() => Instance = new DatabaseCache();

    public Database GetOrCreateDatabase(BucketInfo bucketInfo)
    {
        string directory = bucketInfo.GetBucketDirectory();
        // Cached by database file path, so each bucket reuses its own open database.
        return _databases.GetOrCreate(bucketInfo.GetDatabaseFilePath(), (entry) =>
        {
            // Configure and create database
            var config = new DatabaseConfiguration { Directory = directory };
            // The bucket directory is created first, because the database is opened inside it.
            Directory.CreateDirectory(config.Directory);

            var db = new Database(bucketInfo.Name, config);
            // Disposing on expiry closes the database once it leaves the cache, so a later lookup
            // opens it fresh.
            entry.RegisterExpiredCallback((sender, args) => { db.Dispose(); });
            return db;
        }, DateTime.UtcNow.Add(CACHE_EXPIRY))!;
    }

    public Database? GetDatabase(BucketInfo bucketInfo)
    {
        string filePath = bucketInfo.GetDatabaseFilePath();
        // The .cblite2 database is a folder, so its existence is tested with Directory.Exists. A
        // missing bucket returns null and nothing gets created on disk.
        if (!Directory.Exists(filePath))
            return null;

        return GetOrCreateDatabase(bucketInfo);
    }
}
