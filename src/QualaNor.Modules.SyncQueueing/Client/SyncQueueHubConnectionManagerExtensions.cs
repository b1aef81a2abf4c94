using System;
using Microsoft.AspNetCore.SignalR.Client;
using QualaNor.Modules.SyncQueueing.Messages;

namespace QualaNor.Modules.SyncQueueing.Client;

public static class SyncQueueHubConnectionManagerExtensions
{
    /// <summary>
    /// Handles the host's notifications (HostToClientMessenger): a full sync started, a change or
    /// a built full-sync queue waiting, and new host statistics.
    /// </summary>
    public static void BeginListeningForHostNotifications(this SyncQueueHubConnectionManager connectionManager,
        Action onHostFullSyncRebuilt,
        Action onHostChangeAvailable,
        Action<HostStatistics> onHostStatisticsUpdated)
    {
        connectionManager.Connection.On("FullSyncInitiated", onHostFullSyncRebuilt);
        connectionManager.Connection.On("HostChangeOccurred", onHostChangeAvailable);
        connectionManager.Connection.On("HostFullSyncQueueBuilt", onHostChangeAvailable);
        connectionManager.Connection.On("HostStatisticsUpdated", onHostStatisticsUpdated);
    }
}
