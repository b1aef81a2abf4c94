/*
 * Benchmarks an ITableStorage with timed steps against the log-message handler and the empty
 * sensor id: a warm-up read, single inserts, bulk inserts of 1,000, 100,000 and 1,000,000 records
 * each followed by two selects, then counts and a range delete. Each step goes through RunTest,
 * which logs its elapsed time from the shared stopwatch and logs, rather than rethrows, any
 * exception, so later steps still run. Growth is reported as the storage folder's kilobyte size
 * minus its size at start. RunPerformanceTest sets the handler, sensor and stopwatch fields the
 * helpers read.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Sylenix.Logging;

namespace QualaNor.TableStorage
{
    public class TableStoragePerformanceTest
    {
        private static ILogger log => LogHelper.GetLogger(typeof(TableStoragePerformanceTest));
        private readonly ITableStorage tableStorage;
        private readonly int numberOfThreads;
        private readonly string storageFolder;
        private readonly int recordSizeInBytes;
        private static Random random = new Random();
        /// <summary>
        /// These fields are set by RunPerformanceTest and read by the private helpers, so the
        /// helpers depend on that call having started.
        /// </summary>
        private Stopwatch totalStopWatch;
        private HandlerInfo handlerInfo;
        private Guid sensorGuid;
        private long initialFolderSize;
        private const string CHARS = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        /// <summary>
        /// Maximum number of records sent in one Insert packet.
        /// </summary>
        private int batchSize;

        public TableStoragePerformanceTest(ITableStorage tableStorage,
            int numberOfThreads = 10,
            string storageFolder = ".", 
            int recordSizeInBytes = 1024,
            int batchSize = 100)
        {
            this.tableStorage = tableStorage;
            this.numberOfThreads = numberOfThreads;
            this.storageFolder = storageFolder;
            this.recordSizeInBytes = recordSizeInBytes;
            this.batchSize = batchSize;
        }

        public async Task<TimeSpan> RunPerformanceTest()
        {
            var version = tableStorage.GetType().Assembly.GetName().Version;
            log.Info(
$@"Starting performance test with tablestorage type {tableStorage.GetType().Name} version {version} on platform {Environment.OSVersion.VersionString}.");

            log.Info(
$@"Number of threads: {numberOfThreads}, storage folder {storageFolder}, record size in bytes: {recordSizeInBytes}");
            // Kilobytes, since GetDirectorySize divides by 1024; every later size report subtracts
            // this baseline.
            initialFolderSize = GetDirectorySize(storageFolder);
            log.Info(
$@"Initial folder size is {initialFolderSize}kb");

            totalStopWatch = Stopwatch.StartNew();
            handlerInfo = LogMessage.HandlerInfo;

            sensorGuid = Guid.Empty;
            // Reads once before any insert in this run, so that read's timing is logged apart from
            // the insert steps; ToArray forces the result to be enumerated.
            await RunTest(totalStopWatch, $"warm-up", $"(selecting single record from empty table).",
                            async () =>
                            {
                                var result = await tableStorage.GetMostRecent(handlerInfo, sensorGuid, 1).ConfigureAwait(false);
                                result.ToArray();
                            });

            await RunTest(totalStopWatch, $"single insert", $"(inserting single record, and getting database size).",
                            async () =>
                            {
                                // Each step uses its own year for timestamps so its records stay
                                // out of the other steps' key ranges.
                                var initialTimeStamp = new DateTime(2010, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                                await InsertRecords(initialTimeStamp, 1);
                            });

            log.Info(
$@"Database size {GetDirectorySize(storageFolder) - initialFolderSize}kb");

            // Each batch starts on a different year; the 2011 batch is the one the later 2011 to
            // 2012 count, select and delete steps target.
            await RunInsertAndSelectTest(1000, new DateTime(2011, 1, 1, 0, 0, 0, DateTimeKind.Utc));
            await RunInsertAndSelectTest(100 * 1000, new DateTime(2012, 1, 1, 0, 0, 0, DateTimeKind.Utc));
            await RunInsertAndSelectTest(1000 * 1000, new DateTime(2013, 1, 1, 0, 0, 0, DateTimeKind.Utc));

            await RunTest(totalStopWatch, $"single insert", $"(inserting single record, and getting database size).",
                            async () =>
                            {
                                var initialTimeStamp = new DateTime(2014, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                                await InsertRecords(initialTimeStamp, 1);
                            });

            log.Info(
$@"Database size {GetDirectorySize(storageFolder) - initialFolderSize}kb");

            await RunTest(totalStopWatch, $"count data range", $"",
                    async () =>
                    {
                        var from = new DateTime(2011, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                        var to = new DateTime(2012, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                        var count = await tableStorage.Count(handlerInfo, sensorGuid, from, to).ConfigureAwait(false);
                        // The count is only logged next to the expected value, not checked.
                        log.Info($"Counted {count} records, expected 1000");
                    });

            await RunTest(totalStopWatch, $"count all", $"",
                    async () =>
                    {
                        var from = new DateTime(2010, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                        // A null upper bound leaves the range open from the first 2010 insert
                        // onward.
                        var count = await tableStorage.Count(handlerInfo, sensorGuid, from, null).ConfigureAwait(false);
                        log.Info($"Counted {count} records");
                    });

            await RunTest(totalStopWatch, $"deleting date range", $"",
                    async () =>
                    {
                        var from = new DateTime(2011, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                        var to = new DateTime(2012, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                        // Targets the 2011 batch; the folder size logged next shows the effect of
                        // the delete.
                        await tableStorage.DeleteRange(handlerInfo, sensorGuid, from, to).ConfigureAwait(false);
                    });

            log.Info(
$@"Database size {GetDirectorySize(storageFolder) - initialFolderSize}kb");

            totalStopWatch.Stop();
            return totalStopWatch.Elapsed;
        }

        private async Task RunInsertAndSelectTest(int numberOfRecords, DateTime initialTimeStamp)
        {
            await RunTest(totalStopWatch, $"insert {numberOfRecords} records", $"",
                    async () =>
                    {
                        await InsertRecords(initialTimeStamp, numberOfRecords);
                    });

            log.Info(
$@"Database size {GetDirectorySize(storageFolder) - initialFolderSize}kb");

            // Queries the fixed 2011 to 2012 range whichever batch was just inserted, so each run
            // measures the same range on a larger table.
            await RunTest(totalStopWatch, $"selecting date range", $"",
                     async () =>
                     {
                         var from = new DateTime(2011, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                         var to = new DateTime(2012, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                         var results = (await tableStorage.Select(handlerInfo, sensorGuid, from, to).ConfigureAwait(false)).ToArray();
                         var numberOfItems = results.Length;
                         log.Info($"selected {numberOfItems} records");
                     });

            await RunTest(totalStopWatch, $"selecting last 1,000 records", $"",
                    async () =>
                    {
                        // Returns at most 1,000 of the newest records for the handler and sensor.
                        var results = (await tableStorage.GetMostRecent(handlerInfo, sensorGuid, 1000).ConfigureAwait(false)).ToArray();
                        var numberOfItems = results.Length;
                        log.Info($"selected {numberOfItems} records, expected 1000");
                    });
        }

        private async Task InsertRecords(DateTime initialTimeStamp, int numberOfRecords)
        {
            // Never starts more tasks than records, so one record with 10 threads gives one task.
            var taskCount = Math.Min(numberOfRecords, numberOfThreads);

            var tasks = Enumerable.Range(0, taskCount).Select(i =>
            {
                return Task.Run(async () => {
                    // Integer division: 1,000 records over 10 tasks gives 100 each; a remainder is
                    // not inserted.
                    var recordsPerThread = numberOfRecords / taskCount;
                    // One random payload per task, reused for all of its records.
                    var messageData = RandomString(recordSizeInBytes);
                    var insertStopWatch = Stopwatch.StartNew();
                    // Tasks are offset by i hours and records within a task by 1 ms, so keys stay
                    // apart while a task spans under an hour; 1,000,000 records over 10 tasks is
                    // 100,000 ms each.
                    var taskTimeStamp = initialTimeStamp.AddHours(i);
                    // Ceiling division: 100 records with batch size 30 give 4 batches of 30, 30,
                    // 30 and 10.
                    foreach (var j in Enumerable.Range(0, (recordsPerThread + batchSize - 1) / batchSize))
                    {
                        var packet = new MeasurementPacket
                        {
                            HandlerInfo = handlerInfo,
                            SensorID = sensorGuid,
                            Measurements = Enumerable.Range(0, Math.Min(batchSize, recordsPerThread - j * batchSize)).Select(k => new LogMessage
                                {
                                    Timestamp = taskTimeStamp.AddMilliseconds(j * batchSize + k),
                                    Message = messageData
                                })
                                .ToArray(),
                        };

                        await tableStorage.Insert(packet);
                        // Logs progress when j*batchSize is a multiple of 1,000, skipping the
                        // first batch; with batch size 100 that is every tenth batch.
                        if (((j * batchSize) % 1000) == 0 && j > 0)
                        {
                            log.Debug(m => m($"Task {i}: Inserted {j * batchSize}/{recordsPerThread} in {insertStopWatch.Elapsed.TotalSeconds}s..."));
                            insertStopWatch.Restart();
                        }
                    }
                });
            });

            await Task.WhenAll(tasks);
        }

        private static string RandomString(int length)
        {
            // Each of the length characters is drawn at random from the 36 letters and digits in
            // CHARS.
            return new string(Enumerable.Repeat(CHARS, length).Select(s => s[random.Next(s.Length)]).ToArray());
        }

        private static long GetDirectorySize(string directory)
        {
            // Includes files in all subfolders.
            string[] files = System.IO.Directory.GetFiles(directory, "*.*", System.IO.SearchOption.AllDirectories);

            long size = 0;

            foreach (string name in files)
            {
                FileInfo fi = new FileInfo(name);
                size += fi.Length;
            }

            // Truncates to whole kilobytes; 2,047 bytes gives 1.
            return size / 1024;
        }

        private static async Task RunTest(Stopwatch stopwatch, string name, string description, Func<Task> test)
        {
            log.Info($"+++++ Starting {name} {description}. +++++");
            // Each step's duration is the difference between two readings of the shared total
            // stopwatch.
            var testStartTime = stopwatch.Elapsed;

            try
            {
                await test();
            }
            catch (Exception ex)
            {
                log.Error($"Exception occurred when running task {name}", ex);
            }

            log.Info($"----- Completed {name}, in {stopwatch.Elapsed - testStartTime} -----");
        }
    }
}
