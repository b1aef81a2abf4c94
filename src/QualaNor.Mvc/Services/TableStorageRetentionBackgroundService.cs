/*
 * Hosted service that starts every injected table storage retention service together and waits
 * until all of them end.
 */
using Sylenix.Logging;
using QualaNor.TableStorage.Retention;

namespace QualaNor.Mvc.Services;

/// <summary>
/// Runs every registered retention service once for the host's lifetime, side by side.
/// </summary>
public class TableStorageRetentionBackgroundService : BackgroundService
{
    private readonly IEnumerable<ITableStorageRetentionService> retentionServices;

    /// <summary>
    /// Fetched anew on each access, not cached.
    /// </summary>
    private static ILogger log => LogHelper.GetLogger<TableStorageRetentionBackgroundService>();

    public TableStorageRetentionBackgroundService(IEnumerable<ITableStorageRetentionService> retentionServices)
    {
        this.retentionServices = retentionServices;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        log.Info("Starting table storage retention service.");
        // With no services this completes at once; if any fails, the exception surfaces after all
        // end and skips the stop message.
        await Task.WhenAll(retentionServices.Select(m => m.ExecuteAsync(stoppingToken))).ConfigureAwait(false);
        log.Info("Table storage retention service stopped.");
    }
}
