/*
 * One row of the sync client list: a client and the number of host changes still pending for it.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.Sync.Controllers
{
    [JSViewModel]
    public class SyncClientIndexRowViewModel
    {
        public SyncClient? SyncClient { get; set; }
        public long PendingHostChangesCount { get; set; }
    }
}
