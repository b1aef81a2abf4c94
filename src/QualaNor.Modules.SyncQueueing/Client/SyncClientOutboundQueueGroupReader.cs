/*
 * Reads the client's outbound change queue for one domain as groups, ordered by the lowest change
 * number in each group, so the base DatabaseQueueReader receives ClientChangeEntryGroup batches
 * instead of single entries. Each read opens its own short-lived database context with full access
 * to the configured domain.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Abstractions;
using QualaNor.Core.Sync.Interfaces;
using IAuthContext = QualaNor.Authentication.IAuthContext;

namespace QualaNor.Modules.SyncQueueing.Client;

public class SyncClientOutboundQueueGroupReader : DatabaseQueueReader<OutboundClientChangeEntry, ClientChangeEntryGroup>, ISyncClientOutboundQueueGroupReader
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="SyncClientOutboundQueueGroupReader"/> class.
    /// </summary>
    /// <param name="syncConfig">The synchronization configuration.</param>
    public SyncClientOutboundQueueGroupReader(ISyncConfig syncConfig)
    {
        this.syncConfig = syncConfig;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Returns at most take groups. The array is materialized before the context is disposed, so
    /// callers get detached, untracked data.
    /// </summary>
    protected override IReadOnlyCollection<ClientChangeEntryGroup> ReadNext(int take)
    {
        using (var syncClientDbContext = new CoreDbContext(AuthContext.GetFullDomainAccess(syncConfig.DomainId)))
        {
            syncClientDbContext.ChangeTracker.QueryTrackingBehavior = QueryTrackingBehavior.NoTracking;

            // Grouping happens before ordering and Take, so take limits groups, not entries.
            // Ordering by MinChangeNo puts the group holding the oldest pending change first.
            var queueEntryGroups = syncClientDbContext.SyncClientOutboundQueue
                                                      .AsNoTracking()
                                                      .GroupByEntityId()
                                                      .OrderBy(m => m.MinChangeNo)
                                                      .Take(take)
                                                      .ToArray();

            return queueEntryGroups;
        }
    }

    #endregion

    #region Private fields

    private readonly ISyncConfig syncConfig;

    #endregion
}
