/*
 * Exercises the table storage back ends and their helpers. The file store round-trips log messages
 * and refuses non-UTC times, and both serializers restore stored types but refuse foreign type
 * names. The retention service deletes old day folders, long messages are split into bounded
 * parts, and the RocksDB store purges by size. Each test works under a fresh temporary folder. The
 * last test logs through the logger provider, whose writes reach storage later, so it polls.
 */
using Backend.Tests.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using QualaNor.TableStorage;
using QualaNor.TableStorage.CouchbaseLite.Retention;
using QualaNor.TableStorage.File;
using QualaNor.TableStorage.Logging;
using QualaNor.TableStorage.Retention;
using QualaNor.TableStorage.RocksDb;
using QualaNor.TableStorage.RocksDb.Serialization;
using Sylenix.Serialization.Bson;
using System.IO.Abstractions;
using Xunit;
using Options = Microsoft.Extensions.Options.Options;

namespace Backend.Tests.Storage;

public class TableStorageTests
{
    private static ITableStorage CreateFileStorage()
    {
        // A new GUID folder per call keeps every test's files apart.
        var path = Path.Combine(Path.GetTempPath(), "storage-tests", Guid.NewGuid().ToString("N"));
        // The path goes through an in-memory configuration section and is bound to the options
        // type, so the options come from configuration binding rather than being set directly.
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string> { ["TableStorageOptions:Path"] = path })
            .Build();
        var options = configuration.GetSection(nameof(TableStorageOptions)).Get<TableStorageOptions>();
        return new FileStorage(Options.Create(options));
    }

    [Fact]
    public async Task File_storage_writes_a_log_message_and_reads_it_back()
    {
        ITableStorage storage = CreateFileStorage();
        // The 250 ms part of the timestamp checks that stored times keep millisecond precision,
        // since they are compared exactly at the end.
        var message = new LogMessage(LogLevel.Warning, "Tests", 7, "disk nearly full", null)
        {
            Timestamp = new DateTime(2024, 5, 1, 10, 30, 0, 250, DateTimeKind.Utc)
        };

        await storage.Insert(LogMessage.HandlerInfo.CreatePacket(Guid.Empty, message));
        // A window of one second on each side of the entry's time must find just this entry.
        var logs = await storage.GetLogs(message.Timestamp.AddSeconds(-1), message.Timestamp.AddSeconds(1));

        var stored = Assert.Single(logs);
        Assert.Equal("disk nearly full", stored.Message);
        Assert.Equal(LogLevel.Warning, stored.LogLevel);
        Assert.Equal(message.Timestamp, stored.Timestamp);
    }

    [Fact]
    public async Task File_storage_refuses_a_timestamp_that_is_not_utc()
    {
        ITableStorage storage = CreateFileStorage();
        // DateTime.Now has Kind Local, which the insert must reject.
        var message = new LogMessage { Timestamp = DateTime.Now, Message = "local time" };

        await Assert.ThrowsAsync<TableStorageException>(() => storage.Insert(LogMessage.HandlerInfo.CreatePacket(Guid.Empty, message)));
    }

    [Fact]
    public void Newtonsoft_storage_serializer_reads_stored_types_and_refuses_other_type_names()
    {
        var serializer = new NewtonsoftJsonStorageSerializer();
        var message = new LogMessage(LogLevel.Error, "Tests", 3, "read failed", new InvalidOperationException("broken"));

        var stored = (LogMessage)serializer.Deserialize(serializer.Serialize(message, typeof(LogMessage)), typeof(LogMessage));
        // The exception comes back as a map of its attributes, with its message under the Message
        // key.
        Assert.Equal("broken", stored.Exception.Attributes["Message"]);

        // A JSON body naming a type that isn't a stored type; the serializer must refuse it rather
        // than create it.
        var other = System.Text.Encoding.UTF8.GetBytes("{\"$type\":\"System.Text.StringBuilder, System.Private.CoreLib\"}");
        Assert.Throws<JsonSerializationException>(() => serializer.Deserialize(other, typeof(object)));
    }

    [Fact]
    public void Bson_serializer_reads_stored_types_and_refuses_other_type_names()
    {
        var message = new LogMessage(LogLevel.Error, "Tests", 3, "read failed", new InvalidOperationException("broken"));

        var stored = message.SerializeBsonNet().DeserializeBsonNet<LogMessage>();
        Assert.Equal("broken", stored.Exception.Attributes["Message"]);

        var other = new System.Text.StringBuilder().SerializeBsonNet();
        Assert.Throws<JsonSerializationException>(() => other.DeserializeBsonNet<object>());
    }

    [Fact]
    public void Log_retention_deletes_buckets_older_than_the_days_limit_while_under_the_size_limit()
    {
        var path = Path.Combine(Path.GetTempPath(), "storage-tests", Guid.NewGuid().ToString("N"));
        // The first log directory under the storage path holds the day buckets, laid out as year,
        // month and day folders.
        var logPath = LogRetentionService.GetLogDirectoryPaths(path)[0];
        // Yesterday's bucket is within the 30-day limit, while January 2020 is far past it.
        var recent = DateTime.UtcNow.AddDays(-1);
        foreach (var bucket in new[] { Path.Combine(logPath, "2020", "01", "05"), Path.Combine(logPath, recent.ToString("yyyy"), recent.ToString("MM"), recent.ToString("dd")) })
        {
            Directory.CreateDirectory(bucket);
            File.WriteAllText(Path.Combine(bucket, "data"), "log");
        }
        // At 10Gb the size limit is far above the two tiny files, so only the age rule can delete
        // anything.
        var options = new TableStorageOptions { Path = path, LogRetention = new RetentionOptions { DaysLimit = 30, SizeLimit = "10Gb" } };

        new LogRetentionService(Options.Create(options), new FileSystem()).Purge();

        Assert.False(Directory.Exists(Path.Combine(logPath, "2020", "01", "05")));
        Assert.True(File.Exists(Path.Combine(logPath, recent.ToString("yyyy"), recent.ToString("MM"), recent.ToString("dd"), "data")));
    }

    [Fact]
    public void A_long_log_message_is_split_into_parts_within_the_maximum_length()
    {
        var text = new string('x', 65_000);

        // 65,000 characters of one letter must come out as exactly three parts, none longer than
        // the maximum part length.
        var parts = new LogMessage(LogLevel.Information, "Tests", 1, text, null) { Timestamp = DateTime.UtcNow }.SplitForStorage();

        Assert.Equal(3, parts.Count);
        Assert.All(parts, part => Assert.True(part.Message.Length <= LogMessageChunking.MaximumMessagePartLength));
        // Each part starts with a header ending in "] "; dropping everything up to it and joining
        // the rest must give back the original text, so no character is lost or repeated at the
        // cuts.
        Assert.Equal(text, string.Concat(parts.Select(part => part.Message[(part.Message.IndexOf("] ") + 2)..])));
    }

    static readonly Guid SensorA = new("00000000-0000-0000-0000-000000000001"), SensorB = new("88888888-0000-0000-0000-000000000001"), SensorC = new("ffffffff-0000-0000-0000-000000000001");

    // Writes log entries of sensors for days of January 2024 into two database files, one after the
    // other, then purges the logs down to the total size less the given amount. Keys sort by sensor
    // before time, so each file holds the series of several sensors.
    static async Task<(RocksDbStorage Storage, long Limit)> PurgeRocksDbLogs((Guid Sensor, int From, int To, int PerDay)[][] files, Func<long, long> limitOf)
    {
        // The size limit is left unset here and filled in only after the data is written, once the
        // total is known.
        var options = new TableStorageOptions { Path = Path.Combine(Path.GetTempPath(), "storage-tests", Guid.NewGuid().ToString("N")), LogRetention = new RetentionOptions() };
        var storage = new RocksDbStorage(Options.Create(options));
        // A fixed seed makes every run write the same message bytes.
        var random = new Random(1);
        long size = 0;
        foreach (var file in files)
        {
            foreach (var (sensor, from, to, perDay) in file)
                for (var day = from; day <= to; day++)
                    await storage.Insert(LogMessage.HandlerInfo.CreatePacket(sensor, Enumerable.Range(0, perDay).Select(i => (IStorageEntity)new LogMessage
                    {
                        // Entry i falls on second i of the day, so perDay must stay under 60 for
                        // the DateTime to be valid, and day must be a day of January.
                        Timestamp = new DateTime(2024, 1, day, 0, 0, i, DateTimeKind.Utc),
                        Message = Convert.ToBase64String(random.GetItems(Enumerable.Range(0, 256).Select(x => (byte)x).ToArray(), 2000)),
                    })));
            // Measured after each file, but only the total after the last one feeds limitOf.
            size = storage.GetDatabaseSizeBytes(DatabaseCategory.Log);
        }
        var limit = limitOf(size);
        options.LogRetention.SizeLimit = limit.ToString();

        storage.PurgeLogs();
        return (storage, limit);
    }

    [Fact]
    public async Task RocksDb_size_purge_of_several_sensors_brings_the_storage_within_its_limit_and_keeps_the_newest_data()
    {
        try
        {
            // The older file holds sensor A's days 1 to 10 and B's day 2; going down to half must take it all.
            var (storage, limit) = await PurgeRocksDbLogs([[(SensorA, 1, 10, 50), (SensorB, 2, 2, 10)], [(SensorB, 11, 12, 50), (SensorC, 11, 12, 50)]], size => size / 2);
            Assert.True(storage.GetDatabaseSizeBytes(DatabaseCategory.Log) <= limit);
            // The database is closed through a static call before the second run opens a new
            // storage, and again in finally so a failed assertion doesn't leave it open.
            RocksDbStorage.CloseDatabase();

            // The older file holds sensor A's days 1 to 12; going down a little takes days 1 to 4, not A's day 12.
            (storage, limit) = await PurgeRocksDbLogs([[(SensorA, 1, 12, 50), (SensorB, 1, 1, 10)], [(SensorB, 3, 4, 20), (SensorC, 3, 4, 20)]], size => size - 100_000);
            Assert.True(storage.GetDatabaseSizeBytes(DatabaseCategory.Log) <= limit);
            // Sensor A's day 12 holds 50 entries, and all of them must survive the purge.
            Assert.Equal(50, (await storage.Select(LogMessage.HandlerInfo, SensorA, new DateTime(2024, 1, 12, 0, 0, 0, DateTimeKind.Utc), null)).Count());
        }
        finally
        {
            RocksDbStorage.CloseDatabase();
        }
    }

    [Fact]
    public async Task A_log_call_whose_arguments_do_not_fill_its_format_is_stored_as_the_format_failed_message()
    {
        ITableStorage storage = CreateFileStorage();
        var from = DateTime.UtcNow.AddSeconds(-1);
        // The filter admits every category and level, so the warning reaches storage.
        using var provider = new TableStorageLoggerProvider((name, level) => true, false, new ServiceCollection().AddSingleton(storage).BuildServiceProvider());

        // The template has two placeholders but gets only one argument.
        provider.CreateLogger("Tests").LogWarning("{Asset} moved to {Zone}", "A-1");

        // Storage is written after the call returns, so this polls until an error-level entry with
        // the format-failure prefix appears, with 10 as the limit.
        await ClientOnBackEnd.Until(() => storage.GetLogs(from, DateTime.UtcNow.AddSeconds(1)).GetAwaiter().GetResult()
            .Any(m => m.LogLevel == LogLevel.Error && m.Message.StartsWith("MESSAGE CANNOT BE FORMATTED")), 10);
    }
}
