/*
 * Runs a loop that keeps freeing disk space under the configured storage path. Each pass reads the
 * options and lets the subclass supply the retention settings and top-level folders. It then
 * deletes bucket folders past the age limit, and after that keeps deleting folders while the
 * policy reports usage as too high. Between passes it waits for the purge interval, or for five
 * seconds when no policy is set or a pass fails.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Sylenix;
using Sylenix.CS.Universal.Classes;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using QualaNor.TableStorage.Extensions;
using QualaNor.TableStorage.Retention;
using System.Collections.Generic;
using System.Linq;
using System.IO.Abstractions;

namespace QualaNor.TableStorage.CouchbaseLite.Retention.Abstractions;

/// <summary>
/// Retention service for Couchbase Lite storage file systems that applies retention policies
/// to reclaim disk space by purging buckets based on age and size constraints.
/// </summary>
public abstract class RetentionService : ITableStorageRetentionService
{
    private readonly IOptions<TableStorageOptions> tableStorageOptionsAccessor;
    protected readonly IFileSystem fileSystem;

    /// <summary>
    /// The logger is looked up by runtime type, so each subclass logs under its own type.
    /// </summary>
    private ILogger log => LogHelper.GetLogger(GetType());

    public RetentionService(IOptions<TableStorageOptions> tableStorageOptionsAccessor, IFileSystem fileSystem)
    {
        this.tableStorageOptionsAccessor = tableStorageOptionsAccessor;
        this.fileSystem = fileSystem;
    }

    #region ITableStorageRetentionService implementation

    public async Task ExecuteAsync(CancellationToken cancellationToken)
    {
        log.Info("Service started.");

        while (!cancellationToken.IsCancellationRequested)
        {
            // Value is read at the start of each pass rather than once in the constructor.
            var tableStorageOptions = tableStorageOptionsAccessor.Value;

            try
            {
                RetentionOptions? retentionOptions = GetRetentionOptions(tableStorageOptions);;
                if (retentionOptions != null)
                {
                    Purge(tableStorageOptions);
                    // On cancellation this delay throws OperationCanceledException. The filtered
                    // catch below handles it, and the loop condition then ends the loop.
                    await Task.Delay(retentionOptions.PurgeInterval, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    log.Trace("No retention policy configured; skipping purge.");
                    await Task.Delay(TimeSpan.FromSeconds(5), cancellationToken).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
            {
                // Only cancellation of this service's own token reaches this handler. Any other
                // cancellation falls through to the general handler.
                log.Warn("Service has been cancelled.");
            }
            catch (Exception ex)
            {
                log.Error("An error occurred during retention purge execution.", ex);
                // Any failure in a pass, including an unparsable folder name, is logged here, and
                // the loop retries after a short wait.
                await Task.Delay(TimeSpan.FromSeconds(5), cancellationToken).ConfigureAwait(false);
            }
        }

        log.Info("Service stopped.");
    }

    #endregion ITableStorageRetentionService implementation

    #region RetentionService

    protected abstract RetentionOptions GetRetentionOptions(TableStorageOptions tableStorageOptions);

    protected abstract IEnumerable<string> GetDirectoryPaths(string directoryPath);

    /// <summary>
    /// Runs a single pass with the current options, outside the loop and its error handling.
    /// </summary>
    internal void Purge()
    {
        var tableStorageOptions = tableStorageOptionsAccessor.Value;
        Purge(tableStorageOptions);
    }

    private void Purge(TableStorageOptions tableStorageOptions)
    {
        log.Info(m => m("Purge starting for path: {0}", tableStorageOptions.Path));

        // The same sequence goes to every helper call. For telemetry it is a lazy query, so each
        // enumeration scans the folder again.
        var directoryPaths = GetDirectoryPaths(tableStorageOptions.Path);
        var retentionOptions = GetRetentionOptions(tableStorageOptions);
        var policy = new RetentionPolicy(retentionOptions);

        // Usage is measured once here and then reduced by each deleted folder's size, instead of
        // being measured again.
        long currentUsageBytes = fileSystem.CalculateDirectorySize(directoryPaths);
        long totalDiskCapacityBytes = fileSystem.GetTotalDiskCapacityBytes(tableStorageOptions.Path);

        log.Debug(m => m("Retention policy evaluation: current {0} / capacity {1}",
            currentUsageBytes.ToFriendlyString(),
            totalDiskCapacityBytes.ToFriendlyString()));

        // Buckets whose data is all older than DaysLimit days are deleted first, oldest first,
        // whatever the usage. A DaysLimit of zero or less, or none, skips this step.
        if (retentionOptions.DaysLimit > 0)
        {
            // DaysLimit is in days. For example, 30 puts the cutoff 30 days before now.
            DateTime cutoffUtc = DateTime.UtcNow.AddDays(-retentionOptions.DaysLimit.Value);
            IDirectoryInfo? expiredDirectory;
            // A candidate is fetched again after each deletion. The loop stops when none is left
            // or when the current candidate's data ends after the cutoff.
            while ((expiredDirectory = fileSystem.GetDirectoryToDelete(directoryPaths)) != null && GetDataEndUtc(expiredDirectory) <= cutoffUtc)
            {
                // The size is measured before deletion, because the folder is gone afterwards.
                long sizeBytes = fileSystem.CalculateDirectorySize(expiredDirectory.FullName);
                expiredDirectory.Delete(recursive: true);
                currentUsageBytes -= sizeBytes;

                log.Info(m => m("Deleted directory {0} older than {1} days, freed {2}.",
                    expiredDirectory.FullName,
                    retentionOptions.DaysLimit,
                    sizeBytes.ToFriendlyString()));
            }
        }

        while (policy.ShouldPurgeForSize(currentUsageBytes, totalDiskCapacityBytes))
        {
            var directoryToDelete = fileSystem.GetDirectoryToDelete(directoryPaths);
            // Without this break the loop would never end when the policy still wants space but
            // nothing is left to delete.
            if (directoryToDelete == null)
            {
                log.Debug(m => m("No more directories to delete."));
                break;
            }

            long sizeBytes = fileSystem.CalculateDirectorySize(directoryToDelete.FullName);

            log.Debug(m => m("Deleting directory {0} ({1}) to free space.", directoryToDelete.FullName, sizeBytes.ToFriendlyString()));
            directoryToDelete.Delete(recursive: true);
            currentUsageBytes -= sizeBytes;

            log.Info(m => m("Deleted directory {0}, freed {1}. Updated usage: {2}",
                directoryToDelete.FullName,
                sizeBytes.ToFriendlyString(),
                currentUsageBytes.ToFriendlyString()));
        }

        log.Info(m => m("Purge finished for {0}. Next purge will occur in {1}. Final usage: {2} / {3}",
            tableStorageOptions.Path,
            retentionOptions.PurgeInterval.ToFriendlyString("0"),
            currentUsageBytes.ToFriendlyString(),
            totalDiskCapacityBytes.ToFriendlyString()));
    }

    /// <summary>
    /// When the data of a dated bucket folder ends: yyyy/MM folders (average buckets) hold a month,
    /// yyyy/MM/dd folders a day, and a folder that holds nothing any more counts from its start.
    /// </summary>
    private static DateTime GetDataEndUtc(IDirectoryInfo directory)
    {
        // Walks up from the folder, collecting at most three numeric names and inserting each one
        // at the front. A path ending in Y/M/D gives [Y, M, D]. For Y/M the walk stops at the
        // non-numeric handler folder, giving [Y, M].
        var parts = new List<int>();
        for (var d = directory; parts.Count < 3 && int.TryParse(d?.Name, out int part); d = d.Parent)
            parts.Insert(0, part);

        // If the folder's own name is not a number, parts stays empty and parts[0] throws. An
        // out-of-range month or day throws in the DateTime constructor.
        var startUtc = new DateTime(parts[0], parts.Count > 1 ? parts[1] : 1, parts.Count > 2 ? parts[2] : 1, 0, 0, 0, DateTimeKind.Utc);
        // An empty folder counts as ending at its start, so it expires as soon as its start passes
        // the cutoff.
        if (!directory.EnumerateFileSystemInfos().Any())
            return startUtc;
        // A month folder ends one month after its start and a day folder one day after it. A lone
        // year folder ends one year after its start.
        return parts.Count switch { 1 => startUtc.AddYears(1), 2 => startUtc.AddMonths(1), _ => startUtc.AddDays(1) };
    }

    #endregion RetentionService
}
