/*
 * Trims the sync queue tables using completed sync occurrences. It deletes outbound client change
 * entries created before the latest completed sync with no sync client. It also moves each sync
 * client's host change pointer forward to the newest host change created before that client's
 * latest completed sync. Both methods work on the injected context and commit with synchronous
 * SaveChanges calls.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace QualaNor.Modules.SyncQueueing.BackgroundServices;

public class QueuePreparationService
{
    /// <summary>
    /// Number of outbound entries deleted per SaveChanges round; a batch shorter than this ends the
    /// purge loop.
    /// </summary>
    internal const int CHUNK_SIZE = 50;
    private readonly CoreDbContext dbContext;
    private static ILogger log => Sylenix.Logging.LogHelper.GetLogger<QueuePreparationService>();

    public QueuePreparationService(CoreDbContext coreDbContext)
    {
        dbContext = coreDbContext;
    }

    /// <summary>
    /// Deletes entries on the sync client outbound queue that have already been sent to the host using periodic sync.
    /// </summary>
    public async Task PurgeOutboundQueue()
    {
        OutboundClientChangeEntry[] itemsToPurge;
        var purgedCount = 0;
        // Takes the newest ClientTimestamp of a completed sync with no sync client. If none
        // exists, FirstOrDefault yields the default timestamp, so no entry can be older and
        // nothing is purged.
        var lastSyncOccurrenceTimeStamp = dbContext.SyncOccurrences
            .Where(m => m.SyncState == SyncState.RanToCompletion && m.SyncClientId == null)
            .OrderByDescending(m => m.ClientTimestamp)
            .Select(m => m.ClientTimestamp)
            .FirstOrDefault();
        // Repeats while a full chunk came back. For example, 120 eligible rows are deleted as 50,
        // 50 and 20, then the loop stops; exactly 100 rows take 50, 50 and then one empty query.
        do
        {
            // Re-queried on every pass because rows deleted by the previous SaveChanges no longer
            // match; with no ordering, which eligible rows form a chunk is unspecified.
            itemsToPurge = dbContext.SyncClientOutboundQueue
                .Where(m => m.DateCreated < lastSyncOccurrenceTimeStamp)
                .Take(CHUNK_SIZE)
                .ToArray();
            if (itemsToPurge.Length > 0)
            {
                log.Trace(m => m("Purging {0:N0} entries from the sync client outbound queue...", itemsToPurge.Length));
                dbContext.SyncClientOutboundQueue.RemoveRange(itemsToPurge);
                dbContext.SaveChanges();
                log.Trace(m => m("Purged {0:N0} entries from the sync client outbound queue.", itemsToPurge.Length));
                purgedCount += itemsToPurge.Length;
            }
        }
        while (itemsToPurge.Length == CHUNK_SIZE);

        if (purgedCount > 0)
        {
            log.Info(m => m("Purged {0:N0} entries from the sync client outbound queue that have already been sent to the host using periodic sync.", purgedCount));
        }
        else
        {
            log.Debug(m => m("No entries purged from the sync client outbound queue."));
        }
    }

    public async Task AdvanceSyncClientPointers()
    {
        // For each client, the query finds its latest completed sync, then the highest host
        // ChangeNo created strictly before it. It keeps only results that exist and exceed the
        // current pointer, so a pointer only moves forward. For example, a client at 10 whose
        // eligible maximum is 15 moves to 15; a maximum of 8 is skipped.
        var updates = dbContext.SyncClients
            .Select(client => new
            {
                Client = client,
                LastSuccessfulSync = dbContext.SyncOccurrences
                    .Where(o => o.SyncClientId == client.ID && o.SyncState == SyncState.RanToCompletion)
                    .Max(o => (DateTimeOffset?)o.ClientTimestamp),
            })
            .Select(m => new
            {
                m.Client,
                LastHostChangeNo = dbContext.SyncHostChangeHistory
                    .Where(h => m.LastSuccessfulSync != null && h.DateCreated < m.LastSuccessfulSync)
                    .Max(h => (long?)h.ChangeNo),
            })
            .Where(update => update.LastHostChangeNo != null
                && (update.Client.LastHostChangeNo == null || update.Client.LastHostChangeNo < update.LastHostChangeNo))
            .ToArray();

        // Returns before SaveChanges when no client needs a newer pointer.
        if (updates.Length == 0)
        {
            log.Debug(m => m("No sync clients found to advance the pointer for."));
            return;
        }
        foreach (var update in updates)
        {
            log.Info(m => m("Advancing pointer for sync client '{0}' to {1} on the host queue.", update.Client.ID, update.LastHostChangeNo));
            update.Client.LastHostChangeNo = update.LastHostChangeNo;
        }

        // A single SaveChanges commits every pointer change made in the loop.
        dbContext.SaveChanges();
    }
}
