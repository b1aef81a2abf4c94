/*
 * Provides one Purge call that reads the current options once and loops over batches of up to
 * BatchSize queue items. Each batch is removed and saved before the next query. At the end it logs
 * the total count and elapsed milliseconds, or a debug line when nothing was removed.
 */
namespace QualaNor.Modules.Sync.BackgroundServices;

using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Module.Sync.Options;
using Sylenix.Logging;
using QualaNor.Core.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
/// <summary>
/// Deletes queue items whose sync occurrence is no longer Running, in batches.
/// </summary>
public class SyncQueueItemPurger
{
    private static ILogger log => LogHelper.GetLogger<SyncQueueItemPurger>();
    private readonly CoreDbContext db;
    private readonly IOptionsMonitor<SyncQueueItemPurgerOptions> optionsMonitor;

    public SyncQueueItemPurger(CoreDbContext coreDbContext, IOptionsMonitor<SyncQueueItemPurgerOptions> optionsMonitor)
    {
        this.db = coreDbContext;
        this.optionsMonitor = optionsMonitor;
    }

    public async Task Purge(CancellationToken cancellationToken)
    {
        int purgedCount = 0;
        var stopwatch = Stopwatch.StartNew();

        var options = optionsMonitor.CurrentValue;

        while (true)
        {
            // Removed rows no longer match the filter, so each query returns further matching
            // items. With no ordering, which items make up a batch is up to the database.
            var syncQueueItems = db.SyncQueue
                .Where(m => m.SyncOccurrence.SyncState != SyncState.Running)
                .Take(options.BatchSize)
                .ToArray();

            if (syncQueueItems.Length == 0)
            {
                break;
            }

            var batchCount = syncQueueItems.Length;
            log.Trace(m => m("Purging a batch of {0:N0} sync queue items...", batchCount));
            db.RemoveRange(syncQueueItems);
            db.SaveChanges();
            log.Trace(m => m("Purged a batch of {0:N0} sync queue items.", batchCount));
            purgedCount += batchCount;

            // A short batch means the filter has run dry. For example, 250 matching items with a
            // BatchSize of 100 are removed as 100, 100 and 50, and the loop ends after the third
            // batch without a fourth query.
            if (syncQueueItems.Length < options.BatchSize)
            {
                break;
            }
        }

        if (purgedCount != 0)
        {
            log.Info(
                m => m(
                    "Purged {0:N0} sync queue items in {1:0.00}ms.",
                    purgedCount,
                    stopwatch.Elapsed.TotalMilliseconds
                )
            );
        }
        else
        {
            log.Debug(m => m("No sync queue items to purge."));
        }

        stopwatch.Stop();
    }
}
