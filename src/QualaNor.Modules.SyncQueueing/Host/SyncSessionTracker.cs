/*
 * Keeps the active sync sessions in a thread-safe dictionary keyed by SignalR connection id. The
 * hub adds a session on connect and removes it on disconnect. Other code can list the sessions or
 * check whether a given client server id is already connected.
 */
using System.Collections.Generic;
using System.Linq;
using Sylenix.CS.Universal.Concurrency;
using QualaNor.Modules.Sync.Host;

namespace QualaNor.Modules.SyncQueueing.Host;

public class SyncSessionTracker : ISyncSessionTracker
{
    private readonly ThreadSafeDictionary<string, SyncHostSession> syncSessions = new ThreadSafeDictionary<string, SyncHostSession>();

	public SyncHostSession this[string connectionId] => syncSessions[connectionId];
	public IReadOnlyCollection<SyncHostSession> CurrentSessions => (IReadOnlyCollection<SyncHostSession>)(object)syncSessions.Values;

	public void Add(string connectionId, SyncHostSession syncSession)
	{
		syncSessions.Add(connectionId, syncSession);
	}

	/// <summary>
	/// Scans every session and compares the ids with ordinal string equality; a null serverId
	/// matches a session whose ConnectedClientServerId is null.
	/// </summary>
	public bool ContainsClientServerId(string serverId)
	{
		return syncSessions.Values.Any(m => m.ConnectedClientServerId == serverId);
	}

	/// <summary>
	/// Returns false when no session is registered for connectionId.
	/// </summary>
	public bool TryRemove(string connectionId, out SyncHostSession syncSession)
	{
		return syncSessions.TryRemove(connectionId, out syncSession);
	}
}
