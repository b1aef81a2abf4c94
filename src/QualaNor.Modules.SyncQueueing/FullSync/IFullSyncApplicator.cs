/*
 * Builds the full-sync queue of one sync client in a domain and rebuilds the client's outbound
 * queue for a domain.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;

namespace QualaNor.Modules.SyncQueueing.FullSync;

public interface IFullSyncApplicator
{
	Task BuildFullSyncQueueForClient(Guid domainId, SyncClient syncClient, CancellationToken cancellationToken);
	Task RebuildClientOutboundQueue(Guid domainId, CancellationToken cancellationToken);
}
