using Sylenix.Logging;
using QualaNor.TableStorage.Retention;

namespace QualaNor.Mvc.Services;

/// <summary>
/// Runs retention once for the host's lifetime.
/// </summary>
public class TableStorageRetentionBackgroundService : BackgroundService
{
    private readonly ITableStorageRetentionService retentionService;

    /// <summary>
    /// Resolved on each access rather than stored.
    /// </summary>
    private static ILogger log => LogHelper.GetLogger<TableStorageRetentionBackgroundService>();

    public TableStorageRetentionBackgroundService(ITableStorageRetentionService retentionService)
    {
        this.retentionService = retentionService;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        log.Info("Starting table storage retention service.");
        // The stop message is only logged if retention returns without throwing.
        await retentionService.ExecuteAsync(stoppingToken).ConfigureAwait(false);
        log.Info("Table storage retention service stopped.");
    }
}
