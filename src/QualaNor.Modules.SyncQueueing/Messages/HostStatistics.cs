/*
 * Reports whether host sync is paused, along with the full-sync queue's status.
 */
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.SyncQueueing.Messages;

public class HostStatistics
{
    public bool IsSyncPaused { get; set; }
    public FullSyncQueueStatus FullSyncQueueStatus { get; set; }
}
