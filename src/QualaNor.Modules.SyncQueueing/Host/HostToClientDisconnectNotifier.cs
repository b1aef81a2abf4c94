/*
 * Sends a disconnect request to a sync client when a save marks it deleted. The SavedChanges
 * subscription is held from construction until Dispose.
 */
using Sylenix.Logging;
using Sylenix.Observable.EntityFramework;
using Sylenix.Observable.EventArguments;
using Microsoft.Extensions.Logging;
using QualaNor.Core.DbModels;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace QualaNor.Modules.SyncQueueing.Host;

public class HostToClientDisconnectNotifier : IDisposable
{
    private readonly HostToClientMessenger messenger;
    private static ILogger log
    {
        get { return LogHelper.GetLogger<HostToClientDisconnectNotifier>(); }
    }

    public HostToClientDisconnectNotifier(HostToClientMessenger messenger)
    {
        this.messenger = messenger;
        EfObservableDbTracker.SavedChanges += this.ObservableDbTracker_SavedChanges;
    }

    public void Dispose()
    {
        EfObservableDbTracker.SavedChanges -= this.ObservableDbTracker_SavedChanges;
    }

    private async void ObservableDbTracker_SavedChanges(object sender, SavedChangesEventArgs e)
    {
        try
        {
            // Only a change of IsDeleted from false to true counts, so saving an already deleted
            // client again sends nothing; the original entity is cast to SyncClient as well.
            var modifiedSyncClients = from item in e.ModifiedItems
                                      where item.Entity is SyncClient && ((SyncClient)item.Entity).IsDeleted &&
                                            !((SyncClient)item.OriginalEntity).IsDeleted
                                      select item;

            // Clients are notified one after another. An exception ends the loop in the catch
            // below, so later clients from the same save get no request. A client that is not
            // connected only produces a warning in the messenger.
            foreach (var modAndOriginalSyncClient in modifiedSyncClients)
            {
                var syncClient = (SyncClient)modAndOriginalSyncClient.Entity;
                await this.messenger.SendDisconnectNotification(syncClient).ConfigureAwait(continueOnCapturedContext: false);
            }
        }
        catch (Exception ex)
        {
            log.Error(m => m("An error occurred when sending a disconnect notification to the sync clients."), ex);
        }
    }
}
