/*
 * Sends SignalR hub messages to sync clients, finding each client's connection by looking up its
 * SyncClientId among the sessions in SyncSessionTracker. The two notifier classes,
 * HostStatisticsSender and FullSyncInitator call it with a SyncClient or with new host changes. A
 * missing session is an error only for the full-sync notification; the other sends log a warning
 * and return.
 */
using Sylenix.Logging;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Logging;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Messages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Modules.SyncQueueing.Host;

public class HostToClientMessenger
{
    /// <summary>
    /// Provides Clients.Client(connectionId), which targets one SignalR connection by its ID.
    /// </summary>
    private readonly IHubContext<SyncQueueHub> hubContext;
    private readonly SyncSessionTracker syncSessionTracker;
    private static ILogger log
    {
        get { return LogHelper.GetLogger<HostToClientMessenger>(); }
    }

    public HostToClientMessenger(IHubContext<SyncQueueHub> hubContext, SyncSessionTracker syncSessionTracker)
    {
        this.hubContext = hubContext;
        this.syncSessionTracker = syncSessionTracker;
    }

    /// <summary>
    /// A session is notified when at least one change came from another client. For example, with
    /// changes only from client A, A's session is skipped and B's is sent HostChangeOccurred, while
    /// a batch from both A and B notifies both. Sends are awaited one session at a time.
    /// </summary>
    public async Task SendHostChangeNotifications(IEnumerable<HostChangeEntry> newHostChanges)
    {
        foreach (var syncHostSession in syncSessionTracker.CurrentSessions)
        {
            if (newHostChanges.Any(change => change.SyncClientOriginatorId != syncHostSession.SyncClientId))
            {
                // A sync client made a change to a record on the host (the change didn't originate from the target
                // sync client), so send a notification to the client that a change has been made.
                var client = this.hubContext.Clients.Client(syncHostSession.ConnectionId);
                await client.SendAsync("HostChangeOccurred").ConfigureAwait(continueOnCapturedContext: false);
            }
        }
    }

    public async Task SendFullSyncNotification(SyncClient syncClient, CancellationToken cancellationToken)
    {
        // FirstOrDefault takes the first session with this client's ID if several exist. Throwing
        // here lets FullSyncInitator record QueueBuildFailed instead of building a queue for a
        // client that was never told.
        var syncHostSession = this.syncSessionTracker.CurrentSessions.FirstOrDefault(s => s.SyncClientId == syncClient.ID);
        if (syncHostSession == null)
        {
            throw new InvalidOperationException("The sync client is not connected. Starting a full-sync with a " +
                                                "disconnected client is not supported.");
        }

        var client = this.hubContext.Clients.Client(syncHostSession.ConnectionId);
        // This overload sends no arguments; the token only cancels the send.
        await client.SendAsync("FullSyncInitiated", cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task SendDisconnectNotification(SyncClient syncClient)
    {
        // A client that is not connected is skipped with a warning, so a deleted but offline
        // client gets no request.
        var syncHostSession = this.syncSessionTracker.CurrentSessions.FirstOrDefault(s => s.SyncClientId == syncClient.ID);
        if (syncHostSession == null)
        {
            log.Warn(m => m(
                         "Unable to send disconnect notification to '{0}' sync client because it is not connected. (syncClientId: {1})",
                         syncClient.MachineName, syncClient.ID));

            return;
        }

        var client = this.hubContext.Clients.Client(syncHostSession.ConnectionId);
        await client.SendAsync("DisconnectRequested").ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task SendHostFullSyncQueueBuiltNotification(SyncClient syncClient, CancellationToken cancellationToken)
    {
        // As on the disconnect path, a missing session only logs, and the queue status already
        // saved stays as it is.
        var syncHostSession = this.syncSessionTracker.CurrentSessions.FirstOrDefault(s => s.SyncClientId == syncClient.ID);
        if (syncHostSession == null)
        {
            log.Warn(m => m(
                         "Unable to send host full-sync queue built notification to '{0}' sync client because it is not connected. (syncClientId: {1})",
                         syncClient.MachineName, syncClient.ID));

            return;
        }

        var client = this.hubContext.Clients.Client(syncHostSession.ConnectionId);
        await client.SendAsync("HostFullSyncQueueBuilt").ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task SendHostStatistics(SyncClient syncClient, HostStatistics hostStatistics)
    {
        var syncHostSession = this.syncSessionTracker.CurrentSessions.FirstOrDefault(s => s.SyncClientId == syncClient.ID);
        if (syncHostSession == null)
        {
            log.Warn(m => m(
                         "Unable to send host statistics to '{0}' sync client because it is not connected. (syncClientId: {1})",
                         syncClient.MachineName, syncClient.ID));

            return;
        }

        var client = this.hubContext.Clients.Client(syncHostSession.ConnectionId);
        // The HostStatistics object is the single argument of the HostStatisticsUpdated call.
        await client.SendAsync("HostStatisticsUpdated", hostStatistics).ConfigureAwait(continueOnCapturedContext: false);
    }
}
