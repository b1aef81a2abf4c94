/*
 * Exposes a settable, nullable SignalR HubConnectionState, so implementers can leave it null.
 */
using Microsoft.AspNetCore.SignalR.Client;

namespace QualaNor.Core.DbModels;

public interface ISyncClientConnectionInfo
{
    public HubConnectionState? ClientToHostConnectionState { get; set; }
}
