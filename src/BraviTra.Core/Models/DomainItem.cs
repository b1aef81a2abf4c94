/*
 * A plain data holder pairing an optional ID with an optional SignalR hub connection state.
 */
using Microsoft.AspNetCore.SignalR.Client;

namespace BraviTra.Core.Models;

public class DomainItem
{
    public Guid? ID { get; set; }

    public HubConnectionState? ClientToHostConnectionState { get; set; }
}
