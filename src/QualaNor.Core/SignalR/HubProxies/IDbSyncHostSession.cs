using System;
using Sylenix.CS.Universal.Classes;
using QualaNor.Core.NewSyncConcept;
using QualaNor.Core.Sync;

namespace QualaNor.Core.SignalR.HubProxies;

/// <summary>
/// The sync host's hub methods; DbSyncClient calls them by these names.
/// </summary>
public interface IDbSyncHostSession
{
    ApiResponse<StartSyncSessionResponse> StartSyncSession(StartSyncSessionRequest request);
    ApiResponse TransmitChanges(Guid syncSessionId, ISyncEntry[] clientSyncEntries);
    ApiResponse FinishedSendingClientChanges(DbSetTransmissionCompleteMessage message);
    ApiResponse ClientSummary(SyncSessionSummary clientSummary);
    ApiResponse SendChangeResponse(DbSyncHostSession.ClientResponse clientResponse);
}
