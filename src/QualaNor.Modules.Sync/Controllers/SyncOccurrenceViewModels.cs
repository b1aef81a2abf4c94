/*
 * Defines the JavaScript row model for the sync occurrence list. It pairs an occurrence with its
 * client, a failure count, and the pending queue counts of both the client and the host.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.Sync.Controllers
{
    [JSViewModel]
    public class SyncOccurrenceRowViewModel
    {
        public SyncOccurrence SyncOccurrence { get; set; }
        public SyncClient SyncClient { get; set; }
        public int FailureCount { get; set; }
        /// <summary>
        /// Each side's pending items are split into new, modify and delete counts.
        /// </summary>
        public SyncQueueCountViewModel ClientQueueCount { get; set; }
        public SyncQueueCountViewModel HostQueueCount { get; set; }
    }

    /// <summary>
    /// Pending queue items of one side of a sync, by change type.
    /// </summary>
    [JSViewModel]
    public class SyncQueueCountViewModel
    {
        public int NewCount { get; set; }
        public int ModifyCount { get; set; }
        public int DeleteCount { get; set; }
    }
}
