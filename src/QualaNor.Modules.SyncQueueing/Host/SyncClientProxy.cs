/*
 * Declares five string constants that name notifications: host changes, full sync start, a built
 * full sync queue, disconnect requests and statistics updates. The class has no other members.
 */
using Microsoft.AspNetCore.SignalR;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Messages;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;
using QualaNor.Modules.SyncQueueing.Models;

namespace QualaNor.Modules.SyncQueueing.Host
{
    public class SyncClientProxy
    {
        public const string HOST_CHANGE_NOTIFICATION = "HostChangeOccurred";
        public const string FULL_SYNC_NOTIFICATION = "FullSyncInitiated";
        public const string DISCONNECT_NOTIFICATION = "DisconnectRequested";
        public const string HOST_FULL_SYNC_QUEUE_BUILT_NOTIFICATION = "HostFullSyncQueueBuilt";
        public const string HOST_STATISTICS_UPDATE = "HostStatisticsUpdated";
    }
}
