/*
 * Client side of the SignalR sync channel. It exposes the hub connection and sends outbound client
 * changes and client statistics. It also pulls batches of host changes and acknowledges the
 * changes it has received.
 */
using Sylenix.Observable.Interfaces;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Hosting;
using Nito.AsyncEx;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Host;
using QualaNor.Modules.SyncQueueing.Messages;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Client;

public interface ISignalRSyncClientService
{
	HubConnection Connection { get; }
	Task SendChanges(IReadOnlyCollection<SyncChangePayload> clientChanges, CancellationToken cancellationToken);
	Task SendClientStatistics(ClientStatistics clientStatistics, CancellationToken cancellationToken);
	/// <summary>
	/// The take value sets how many host changes are requested in one batch.
	/// </summary>
	Task<IReadOnlyCollection<HostSyncChangePayload>> GetHostChange(int take, CancellationToken cancellationToken);
	Task AcknowledgeChange(ChangeAcknowledgement changeAcknowledgement, CancellationToken cancellationToken);
}
