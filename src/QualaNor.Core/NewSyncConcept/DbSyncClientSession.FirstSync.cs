using QualaNor.Core.Database;
using QualaNor.Core.DbModels;

namespace QualaNor.Core.NewSyncConcept;

public partial class DbSyncClientSession
{
    /// <summary>
    /// The first sync of a client: a full exchange with the host (no previous sync narrows it),
    /// recorded on the occurrence that started it.
    /// </summary>
    private async Task FirstSync(CancellationToken cancellationToken)
    {
        SyncOccurrence syncOccurrence;
        using (CoreDbContext dbContext = new(this.AuthContext))
        {
            syncOccurrence = dbContext.SyncOccurrences.First(m => m.SyncState == SyncState.Running);
        }

        await this.Run(syncOccurrence, false, cancellationToken).ConfigureAwait(false);
    }
}
