/*
 * Tells connected sync clients that the host has new changes whenever a save adds HostChangeEntry
 * rows. The SavedChanges subscription is held from construction until Dispose.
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

public class HostToClientChangeNotifier : IDisposable
{
    private readonly HostToClientMessenger messenger;

    private static ILogger log
    {
        get { return LogHelper.GetLogger<HostToClientChangeNotifier>(); }
    }

    public HostToClientChangeNotifier(HostToClientMessenger messenger)
    {
        this.messenger = messenger;

        EfObservableDbTracker.SavedChanges += this.ObservableDbTracker_SavedChanges;
    }

    public void Dispose()
    {
        EfObservableDbTracker.SavedChanges -= this.ObservableDbTracker_SavedChanges;
    }

    /// <summary>
    /// The handler is async void, so the catch logs any failure rather than letting it escape
    /// unobserved.
    /// </summary>
    private async void ObservableDbTracker_SavedChanges(object sender, SavedChangesEventArgs e)
    {
        try
        {
            // A null NewItems becomes an empty sequence, and nothing is sent. The OfType result is
            // lazy and is enumerated again by the messenger for each session.
            var newHostChanges = e.NewItems?.OfType<HostChangeEntry>() ?? Array.Empty<HostChangeEntry>();

            if (newHostChanges.Any())
            {
                // New host changes were made, we need to send an update to the clients

                await this.messenger.SendHostChangeNotifications(newHostChanges).ConfigureAwait(continueOnCapturedContext: false);
            }
        }
        catch (Exception ex)
        {
            log.Error(m => m("An error occurred when sending a change notification to the sync clients."), ex);
        }
    }
}
