/*
 * Client-side proxy for a database sync session over a caller-supplied SignalR HubConnection. The
 * constructor registers one callback per host message, and each callback re-raises its payload as
 * a .NET event. Dispose removes those registrations. Outgoing calls invoke hub methods named after
 * IDbSyncHostSession members and return the host's ApiResponse unchanged, so callers handle
 * failures themselves, for example with ThrowOnFailure.
 */
using Sylenix.CS.EventArguments;
using Sylenix.CS.Universal.Classes;
using Microsoft.AspNetCore.SignalR.Client;
using QualaNor.Core.NewSyncConcept;
using QualaNor.Core.Sync;
using QualaNor.Core.Sync.Processors.Abstractions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QualaNor.Core.SignalR.HubProxies;
public class DbSyncClient : IDisposable
{
	#region Event Declarations

	/// <summary>
	/// DbSyncClientExtensions.WaitForHostSyncSummary awaits the first of these events.
	/// </summary>
	public const string HOST_SUMMARY_RECEIVED = "HostSummaryReceived";
	public event EventHandler<EventArgs<SyncSessionSummary>>? HostSummaryReceived;

	public const string HOST_TO_CLIENT_UPDATE_RECEIVED = "HostToClientUpdateReceived";
	public event EventHandler<EventArgs<DbSetSyncResponse>>? HostToClientUpdateReceived;

	public const string HOST_TO_CLIENT_COMPLETION = "HostToClientUpdateReceived";
	public event EventHandler<EventArgs<SyncStepCompletionArgs>>? HostStepCompletionReceived;

	public const string SYNC_ERROR_RECEIVED = "SyncErrorReceived";
	public event EventHandler<EventArgs<ApiResponse>>? SyncErrorReceived;

	#endregion

	/// <summary>
	/// Owned by the caller: Dispose removes this class's callbacks but never stops or disposes the
	/// connection.
	/// </summary>
	protected readonly HubConnection connection;

	#region Event Callbacks

	/// <summary>
	/// Holds the handles returned by HubConnection.On; disposing a handle removes that callback
	/// from the connection.
	/// </summary>
	private readonly List<IDisposable> disposables = new List<IDisposable>();

	#endregion

	#region Constructors

	public DbSyncClient(HubConnection connection)
	{
		this.connection = connection;
		// Callbacks are active from construction on, so events can fire before the caller has
		// subscribed any handler.
		disposables.AddRange(
		[
			this.connection.On<SyncSessionSummary>(nameof(HOST_SUMMARY_RECEIVED), OnHostSummaryReceived),
			this.connection.On<DbSetSyncResponse>(nameof(HOST_TO_CLIENT_UPDATE_RECEIVED), OnHostToClientUpdateReceived),
			this.connection.On<SyncStepCompletionArgs>(nameof(HOST_TO_CLIENT_COMPLETION), OnHostCompletion),
			this.connection.On<ApiResponse>(nameof(SYNC_ERROR_RECEIVED), OnSyncErrorReceived)
		]);
	}

	#endregion

	public void Dispose()
	{
		foreach (var disposable in disposables)
		{
			disposable.Dispose();
		}
	}

	#region Event Handlers

	private void OnHostSummaryReceived(SyncSessionSummary summary)
	{
		// With no subscribers the null-conditional invoke drops the message.
		HostSummaryReceived?.Invoke(this, new EventArgs<SyncSessionSummary>(summary));
	}

	private void OnSyncErrorReceived(ApiResponse apiResponse)
	{
		SyncErrorReceived?.Invoke(this, new EventArgs<ApiResponse>(apiResponse));
	}

	private void OnHostToClientUpdateReceived(DbSetSyncResponse update)
	{
		HostToClientUpdateReceived?.Invoke(this, new EventArgs<DbSetSyncResponse>(update));
	}

	private void OnHostCompletion(SyncStepCompletionArgs args)
	{
		HostStepCompletionReceived?.Invoke(this, new EventArgs<SyncStepCompletionArgs>(args));
	}

	#endregion

	#region Methods

	public async Task<ApiResponse<StartSyncSessionResponse>> StartSyncSession(StartSyncSessionRequest request, CancellationToken cancellationToken)
	{
		// Because the wire name comes from the interface member, renaming that member changes the
		// hub method name here too.
		var method = nameof(IDbSyncHostSession.StartSyncSession);  // Use interface methods as method names.

		// A failure the host reports inside ApiResponse comes back as a normal result. Transport
		// errors and cancellation surface as exceptions from InvokeAsync.
		var result = await connection.InvokeAsync<ApiResponse<StartSyncSessionResponse>>(method, request, cancellationToken).ConfigureAwait(false);
		return result;
	}

	public async Task<ApiResponse> TransmitChanges(Guid syncSessionId, ISyncEntry[] clientSyncEntries, CancellationToken cancellationToken)
	{
		var method = nameof(IDbSyncHostSession.TransmitChanges); // Use interface methods as method names.

		// The whole entry array goes out in one invocation, together with the session ID.
		var result = await connection.InvokeAsync<ApiResponse>(method, syncSessionId, clientSyncEntries, cancellationToken).ConfigureAwait(false);
		return result;
	}

	public async Task<ApiResponse> SendChangeResponse(ISyncEntry clientSyncEntry, Core.DbModels.SyncFailure? syncFailure, CancellationToken cancellationToken)
	{
		var method = nameof(IDbSyncHostSession.SendChangeResponse); // Use interface methods as method names.

		// Only the entry's ID and the optional failure are sent, not the entry itself.
		var clientResponse = new NewSyncConcept.DbSyncHostSession.ClientResponse
		{
			SyncEntryId = clientSyncEntry.ID,
			SyncFailure = syncFailure
		};

		var result = await connection.InvokeAsync<ApiResponse>(method, clientResponse, cancellationToken).ConfigureAwait(false);

		return result;
	}

	public async Task<ApiResponse> FinishedSendingClientChanges(DbSetTransmissionCompleteMessage message, CancellationToken cancellationToken)
	{
		var method = nameof(IDbSyncHostSession.FinishedSendingClientChanges); // Use interface methods as method names.

		var result = await connection.InvokeAsync<ApiResponse>(method, message, cancellationToken).ConfigureAwait(false);

		return result;
	}

	public async Task<ApiResponse> ClientSummary(SyncSessionSummary clientSummary, CancellationToken cancellationToken)
	{
		var method = nameof(IDbSyncHostSession.ClientSummary); // Use interface methods as method names.

		var result = await connection.InvokeAsync<ApiResponse>(method, clientSummary, cancellationToken).ConfigureAwait(false);

		return result;
	}

	#endregion
}

// CRUD class to hold step completion information that can be serialized and sent via SignalR.
public class SyncStepCompletionArgs
{
	/// <summary>
	/// null! only silences the nullable warning; the property stays null until it is assigned.
	/// </summary>
	public string SyncProcessorFullName { get; set; } = null!;
	public SyncStep SyncStep { get; set; }
}
