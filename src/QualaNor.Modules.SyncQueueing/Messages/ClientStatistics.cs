/*
 * Snapshot of a domain's sync backlog: the number of entries in its client outbound queue and the
 * number of failure records that are not Resolved. CreateAsync runs both counts one after the
 * other in a single context limited to that domain.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.SyncQueueing.Messages;

public class ClientStatistics
{
    public int PendingChangeCount { get; set; }
    public int UnresolvedFailureCount { get; set; }

    /// <summary>
    /// Counts the domain's outbound queue and its sync entry failures that are not resolved.
    /// </summary>
    public static async Task<ClientStatistics> CreateAsync(Guid domainId)
    {
        // Disposed only after both awaited counts finish.
        using var dbContext = new CoreDbContext(AuthContext.GetFullDomainAccess(domainId));

        return new ClientStatistics
        {
            PendingChangeCount = await dbContext.SyncClientOutboundQueue.CountAsync().ConfigureAwait(false),
            UnresolvedFailureCount = await dbContext.SyncEntryFailures.CountAsync(m => m.State != SyncEntryFailureState.Resolved).ConfigureAwait(false),
        };
    }
}
