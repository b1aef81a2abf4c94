/*
 * Calls the host hub exposes to sync clients. It receives client changes and statistics, accepts
 * change acknowledgements and returns the next batch of host changes for the requested take.
 */
using Microsoft.AspNetCore.SignalR;
using QualaNor.Core.DbModels;
using System.Linq.Expressions;
using System.Text.Json;
using Microsoft.Linq.Translations;
using QualaNor.Modules.SyncQueueing.Messages;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Host;

public interface ISyncQueueHub
{
	void ReceiveClientChanges(IReadOnlyCollection<SyncChangePayload> clientChanges);
	Task ReceiveClientStatistics(ClientStatistics clientStatistics);
	void AcknowledgeChange(ChangeAcknowledgement changeAcknowledgement);
	IReadOnlyCollection<HostSyncChangePayload> GetNextChange(int take);
}
