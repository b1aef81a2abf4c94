/*
 * Deletes outbound client change entries from the queue of the configured domain, each call in its
 * own database context and save. The Remove extension routes a single entry through RemoveRange,
 * so both paths share the same delete logic.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Interfaces;
using IAuthContext = QualaNor.Authentication.IAuthContext;

namespace QualaNor.Modules.SyncQueueing.Client;

public static class SyncClientOutboundQueueWriterExtensions
{
    #region Public methods

    public static void Remove(this ISyncClientOutboundQueueWriter writer, OutboundClientChangeEntry syncChangeEntry)
    {
        writer.RemoveRange(new[] { syncChangeEntry });
    }

    #endregion
}

public class SyncClientOutboundQueueWriter : ISyncClientOutboundQueueWriter
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="SyncClientOutboundQueueWriter"/> class.
    /// </summary>
    /// <param name="syncConfig">The synchronization configuration.</param>
    public SyncClientOutboundQueueWriter(ISyncConfig syncConfig)
    {
        this.syncConfig = syncConfig;
    }

    #endregion

    #region Public methods

    public void RemoveRange(IEnumerable<OutboundClientChangeEntry> syncChangeEntries)
    {
        using (var syncClientDbContext = new CoreDbContext(AuthContext.GetFullDomainAccess(syncConfig.DomainId)))
        {
            syncClientDbContext.ChangeTracker.QueryTrackingBehavior = QueryTrackingBehavior.NoTracking;
            // Entries are attached to this new context in the Deleted state, so this context need
            // not have loaded them. SaveChanges then deletes them all in one call.
            syncClientDbContext.SyncClientOutboundQueue.RemoveRange(syncChangeEntries);
            syncClientDbContext.SaveChanges();
        }
    }

    #endregion

    #region Private fields

    private readonly ISyncConfig syncConfig;

    #endregion
}
