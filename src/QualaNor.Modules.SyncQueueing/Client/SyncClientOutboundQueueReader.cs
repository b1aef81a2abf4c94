/*
 * Reads single outbound client change entries for the configured domain in ascending change-number
 * order, giving the base DatabaseQueueReader an ungrouped view of the queue table.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Abstractions;
using QualaNor.Core.Sync.Interfaces;

namespace QualaNor.Modules.SyncQueueing.Client;

public class SyncClientOutboundQueueReader : DatabaseQueueReader<OutboundClientChangeEntry, OutboundClientChangeEntry>, ISyncClientOutboundQueueReader
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="SyncClientOutboundQueueReader"/> class.
    /// </summary>
    /// <param name="syncConfig">The synchronization configuration.</param>
    public SyncClientOutboundQueueReader(ISyncConfig syncConfig)
    {
        this.syncConfig = syncConfig;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Opens a fresh context per call with full access to the configured domain. Returns up to take
    /// entries as a materialized array, so nothing depends on the context after disposal.
    /// </summary>
    protected override IReadOnlyCollection<OutboundClientChangeEntry> ReadNext(int take)
    {
        using (var syncClientDbContext = new CoreDbContext(AuthContext.GetFullDomainAccess(syncConfig.DomainId)))
        {
            syncClientDbContext.ChangeTracker.QueryTrackingBehavior = QueryTrackingBehavior.NoTracking;

            // Ordering by ChangeNo before Take makes each batch start with the oldest pending
            // change.
            var queueEntries = syncClientDbContext.SyncClientOutboundQueue
                                                  .AsNoTracking()
                                                  .OrderBy(m => m.ChangeNo)
                                                  .Take(take)
                                                  .ToArray();

            return queueEntries;
        }
    }

    #endregion

    #region Private fields

    private readonly ISyncConfig syncConfig;

    #endregion
}
