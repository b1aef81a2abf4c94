/*
 * Defines the view models exposed to JavaScript for the sync failure list rows and the failure
 * overview. Both carry the failure together with its occurrence, its client, and the entity as it
 * exists on the client and on the host.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Interfaces;
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.Sync.Controllers
{
    [JSViewModel]
    public class SyncFailureIndexRowViewModel
    {
        public SyncFailure SyncFailure { get; set; }
        public SyncOccurrence SyncOccurrence { get; set; }
        public SyncClient SyncClient { get; set; }
        /// <summary>
        /// This is typed as the interface, so any syncable entity type can be shown.
        /// </summary>
        public ISyncableEntity ClientEntity { get; set; }
        public ISyncableEntity HostEntity { get; set; }
    }

    [JSViewModel]
    public class SyncFailureOverviewViewModel
    {
        public SyncFailure SyncFailure { get; set; }
        public SyncOccurrence SyncOccurrence { get; set; }
        public SyncClient SyncClient { get; set; }
        public ISyncableEntity ClientEntity { get; set; }
        public ISyncableEntity HostEntity { get; set; }
    }
}
