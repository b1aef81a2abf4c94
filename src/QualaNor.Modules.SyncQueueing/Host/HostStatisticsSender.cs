/*
 * Pushes a HostStatistics snapshot to one sync client whenever a save changes that client's
 * IsSyncAllowed or FullSyncQueueStatus, and also on demand through SendStatistics. The
 * SavedChanges subscription lasts from construction until Dispose.
 */
using Sylenix.Logging;
using Sylenix.Observable.EntityFramework;
using Sylenix.Observable.EventArguments;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Messages;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace QualaNor.Modules.SyncQueueing.Host;

public class HostStatisticsSender : IDisposable
{
    private readonly HostToClientMessenger messenger;
    private readonly Guid syncClientId;

    private static ILogger log
    {
        get { return LogHelper.GetLogger<HostStatisticsSender>(); }
    }

    public HostStatisticsSender(HostToClientMessenger messenger, Guid syncClientId)
    {
        this.messenger = messenger;
        this.syncClientId = syncClientId;

        EfObservableDbTracker.SavedChanges += this.EfObservableDbTracker_SavedChanges;
    }

    public void Dispose()
    {
        EfObservableDbTracker.SavedChanges -= this.EfObservableDbTracker_SavedChanges;
    }

    /// <summary>
    /// Re-reads the row with full system access instead of using the saved entity; Single throws if
    /// the ID matches no row or several rows. IsSyncPaused is the inverse of IsSyncAllowed, so
    /// IsSyncAllowed false is reported as paused.
    /// </summary>
    public async Task SendStatistics()
    {
        using var dbContext = new CoreDbContext(AuthContext.FullSystemAccess);
        var syncClient = dbContext.SyncClients.Single(x => x.ID == this.syncClientId);
        var hostStatistics = new HostStatistics { IsSyncPaused = !syncClient.IsSyncAllowed, FullSyncQueueStatus = syncClient.FullSyncQueueStatus };

        await this.messenger.SendHostStatistics(syncClient, hostStatistics).ConfigureAwait(continueOnCapturedContext: false);
    }

    /// <summary>
    /// The handler is async void, so the try/catch is what keeps a failure from escaping where no
    /// caller can observe it.
    /// </summary>
    private async void EfObservableDbTracker_SavedChanges(object sender, Sylenix.Observable.EventArguments.SavedChangesEventArgs e)
    {
        try
        {
            var syncClients = e.ModifiedItems.Where(m =>
                                                    {
                                                        // Both the current and the original entity must be
                                                        // SyncClient. For example, IsSyncAllowed going from
                                                        // true to false, or FullSyncQueueStatus going from
                                                        // Pending to QueueBuilding, selects the row, while a
                                                        // save that changes neither is dropped.
                                                        if (m.Entity is SyncClient modifiedSyncClient &&
                                                            m.OriginalEntity is SyncClient originalSyncClient)
                                                        {
                                                            return modifiedSyncClient.IsSyncAllowed != originalSyncClient.IsSyncAllowed ||
                                                                   modifiedSyncClient.FullSyncQueueStatus != originalSyncClient.FullSyncQueueStatus;
                                                        } /* else */

                                                        return false;
                                                    })
                                .Select(m => m.Entity)
                                .Cast<SyncClient>();

            // The query is deferred and runs here; only a match on this sender's client ID sends
            // statistics.
            if (syncClients.Any(m => m.ID == this.syncClientId))
            {
                // An appropriate change was made, send an update to the client.
                await this.SendStatistics().ConfigureAwait(continueOnCapturedContext: false);
            }
        }
        catch (Exception ex)
        {
            log.Error("An error occurred when sending host statistics to the client.", ex);
        }
    }
}
