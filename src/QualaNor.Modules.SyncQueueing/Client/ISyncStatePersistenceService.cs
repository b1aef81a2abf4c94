/*
 * Stores the SignalR connection state for a sync configuration and the full-sync queue status for
 * a domain.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Interfaces;

namespace QualaNor.Modules.SyncQueueing.Client;

public interface ISyncStatePersistenceService
{
	void PersistSyncConnectionState(ISyncConfig syncConfig, Microsoft.AspNetCore.SignalR.Client.HubConnectionState newState);
	void PersistFullSyncState(Guid domainId, FullSyncQueueStatus newState);
}
