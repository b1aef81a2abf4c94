/*
 * SignalR hub that sync clients connect to on this host. On connect it reads the client's identity
 * from request headers, builds a SyncClient description and a SyncHostSession, registers the
 * session in the tracker under the connection id, and starts it. On disconnect the session is
 * removed, stopped and disposed. The other hub methods look up the caller's session by connection
 * id and forward the call to it.
 */
using System.Collections.Generic;
using Sylenix.SignalR.MvcServer;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using QualaNor.Authentication;
using QualaNor.Core.SignalR.Hubs.Abstractions;
using QualaNor.Core.Sync;
using QualaNor.DataIntegration;
using QualaNor.Modules.SyncQueueing.FullSync;
using QualaNor.Modules.SyncQueueing.Messages;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;
using QualaNor.Modules.SyncQueueing.Resources;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http.Connections.Features;
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.SyncQueueing.Host;

public class SyncQueueHub : SignalRHub, ISyncQueueHub
{
	private readonly SyncSessionTracker syncSessionTracker;
	private readonly HostToClientMessenger messenger;

	public SyncQueueHub(SyncSessionTracker syncSessionTracker, HostToClientMessenger messenger)
	{
		this.syncSessionTracker = syncSessionTracker;
		this.messenger = messenger;
	}

	/// <summary>
	/// Hub instances are created per invocation, so the session is looked up in the tracker on
	/// every call rather than kept in a field.
	/// </summary>
	public SyncHostSession CallerSession => syncSessionTracker[Context.ConnectionId];

	public override async Task OnConnectedAsync()
	{
		await base.OnConnectedAsync().ConfigureAwait(false);

		var httpContext = Context.GetHttpContext();

		// The id values are read from request headers; a missing header throws and aborts the
		// connection.
		if (!httpContext.Request.Headers.TryGetValue("syncServerId", out StringValues syncServerId))
		{
			throw new NullReferenceException("The syncServerId query parameter is required.");
		}
		// Rejects a client that reports the same server id as this host.
		if (syncServerId == HostSyncManager.ServerId)
		{
			throw new InvalidOperationException(LocalizedText.SyncQueueHub_Exception_ConfigureSelfAsHost);
		}
		if (!httpContext.Request.Headers.TryGetValue("syncClientId", out StringValues clientId))
		{
			throw new NullReferenceException("The syncClientId query parameter is required.");
		}
		if (!httpContext.Request.Headers.TryGetValue("syncDomainId", out StringValues domainId))
		{
			throw new NullReferenceException("The syncDomainId query parameter is required.");
		}

		// Guid.Parse throws FormatException on a malformed client or domain id, so the connection
		// fails before any session is created.
		var clientIdParsed = Guid.Parse(clientId.ToString());
		var actualDomainId = Guid.Parse(domainId.ToString());
		var transportFeature = Context.Features.Get<IHttpTransportFeature>();

		// Optional headers fall back to "Unknown", so a client that omits them still connects.
		var syncClient = new SyncClient()
		{
			ID = clientIdParsed,
			MachineName = httpContext.Request.Headers.TryGetValue("machineName", out var machineName)
				? machineName
				: "Unknown",
			ApplicationVersion = httpContext.Request.Headers.TryGetValue("appVersion", out var appVersion)
				? appVersion
				: "Unknown",
			EfMigrationId = httpContext.Request.Headers.TryGetValue("efMigrationId", out var efMigrationId)
				? efMigrationId
				: "Unknown",
			TransportType = transportFeature?.TransportType
		};

		var syncHostSession = new SyncHostSession(this.Client, clientIdParsed, actualDomainId, Context.ConnectionId, messenger, syncServerId.ToString());

		// The session is registered before Start, so it can already be found by connection id
		// while it starts.
		syncSessionTracker.Add(Context.ConnectionId, syncHostSession);

		syncHostSession.Start(syncClient);
	}

	public override async Task OnDisconnectedAsync(Exception exception)
	{
		await base.OnDisconnectedAsync(exception).ConfigureAwait(false);

		// TryRemove skips connections that have no registered session; otherwise the session is
		// stopped before it is disposed.
		if(syncSessionTracker.TryRemove(Context.ConnectionId, out var syncHostSession))
		{
			syncHostSession.Stop();
			syncHostSession.Dispose();
		}
	}

	/// <summary>
	/// The methods below do nothing and return null when the caller has no session.
	/// </summary>
	public Task ReceiveClientStatistics(ClientStatistics clientStatistics)
	{
		return CallerSession?.ReceiveClientStatistics(clientStatistics);
	}

	public void ReceiveClientChanges(IReadOnlyCollection<SyncChangePayload> clientChanges)
	{
		CallerSession?.ReceiveClientChanges(clientChanges);
	}

	public IReadOnlyCollection<HostSyncChangePayload> GetNextChange(int take)
	{
		return CallerSession?.GetNextChange(take);
	}

	public void AcknowledgeChange(ChangeAcknowledgement changeAcknowledgement)
	{
		CallerSession?.AcknowledgeChange(changeAcknowledgement);
	}
}
