/*
 * Data shapes for opening a sync session: the request carries the session id, the client, its sync
 * window and an optional previous occurrence. The response returns the session id and an optional
 * host window.
 */
using QualaNor.Core.Classes;
using QualaNor.Core.DbModels;
using System;

namespace QualaNor.Core.NewSyncConcept;

public class StartSyncSessionRequest
{
    public Guid SessionId { get; set; }
    public SyncClient ClientInfo { get; set; }
    public DateTimeOffsetRange ClientSyncWindow { get; set; }
    public SyncOccurrence? PreviousSyncOccurrence { get; set; }
}

public class StartSyncSessionResponse
{
    public Guid SessionId { get; set; }
    public DateTimeOffsetRange? HostSyncWindow { get; set; }
}
