/*
 * Base class for client-side sync processors. It applies host changes to its own CoreDbContext and
 * hands conflicts with pending outbound client changes to an ISyncConflictResolver. It also pushes
 * client changes to the host over SignalR and retries recorded sync failures. The context sees
 * deleted rows, runs with full system access and suppressed validation, and is shared with the
 * failure handler; Dispose releases it. ProcessFailure keeps the failure record in a separate
 * context, so its retry count and state are saved even after the main context's pending changes
 * are cleared.
 */
using Sylenix.Logging;
using Sylenix.Observable.Interfaces;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using QualaNor.Authentication;
using QualaNor.Core;
using QualaNor.Core.Authentication;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using QualaNor.Core.Extensions;
using QualaNor.Modules.SyncQueueing.Client;
using QualaNor.Modules.SyncQueueing.Client.SyncFailure;
using QualaNor.Modules.SyncQueueing.Extensions;
using QualaNor.Modules.SyncQueueing.Messages;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Abstractions;



public abstract class SyncChangeProcessor : IDisposable
{
	protected readonly ISignalRSyncClientService signalRSyncClient;
	protected readonly ISyncFailureHandler syncFailureHandler;
	protected readonly ISyncFailureQueueReader failureQueueReader;
	protected readonly ISyncConflictResolver syncConflictResolver;
	protected readonly CoreDbContext db;
	/// <summary>
	/// Static and resolved on each access; every subclass logs under this base type.
	/// </summary>
	private static ILogger log => LogHelper.GetLogger<SyncChangeProcessor>();

	/// <summary>
	/// A failure whose RetryCount reaches this value is logged as abandoned; e.g. the third failed
	/// retry takes RetryCount from 2 to 3 and logs an error instead of a warning.
	/// </summary>
	public const int MAX_RETRY_ATTEMPTS = 3;

	protected SyncChangeProcessor(ISignalRSyncClientService signalRSyncClient, ISyncFailureQueueReader syncFailureQueueReader, ISyncConflictResolver syncConflictResolver)
	{
		this.syncConflictResolver = syncConflictResolver;
		this.signalRSyncClient = signalRSyncClient;
		failureQueueReader = syncFailureQueueReader;
		db = new CoreDbContext(AuthContext.FullSystemAccess)
		{
			IncludeDeleted = true
		};
		db.DisableSyncChangeTracking();
		db.DisableDoseSummaryMiddleware();
		db.SaveChangesOptions.SuppressValidation = true;
		// The failure handler works on the same context, so its writes are saved together with
		// applied changes.
		syncFailureHandler = new SyncFailureHandler(db);
	}

	public void Dispose()
	{
		db.Dispose();
	}

	/// <summary>
	/// With no conflicting outbound entry, the host change is applied directly and nothing is saved
	/// here. Otherwise the resolver decides the outcome. Saving is left to the caller, as
	/// ProcessFailure does.
	/// </summary>
	protected async Task ProcessHostChange(SyncChangePayload hostChangePayload, CancellationToken cancellationToken,
		Action<SyncChangePayload>? onClientChangePayload = null)
	{
		var hostChange = hostChangePayload.ChangeEntry;
		ClientSyncChangePayload? clientChangePayload = null;

		OutboundClientChangeEntry? clientChange = null;
		try
		{
			clientChange = db.SyncClientOutboundQueue.GetConflictingClientEntry(hostChangePayload);

			if (clientChange == null)
			{
				db.ApplyChange(hostChangePayload);
				return;
			}

			var change = db.FindChangeEntity(clientChange);
			clientChangePayload = new ClientSyncChangePayload(clientChange, change);
			syncConflictResolver.ResolveConflict(hostChangePayload, db, clientChangePayload);
		}
		finally
		{
			// The finally block runs on success and on exceptions alike. The callback gets null
			// when no conflict was found, or when the lookup threw before a payload was built.
			onClientChangePayload?.Invoke(clientChangePayload);

			// The conflicting outbound entry is removed even when the resolver throws, so it is
			// not pushed to the host later. The removal is only tracked until the context is
			// saved.
			if (clientChangePayload != null)
			{
				log.Trace(m => m("Removing conflicting client change {0} from the client's local database so that it doesn't get applied to the host later.", clientChange));
				db.SyncClientOutboundQueue.Remove(clientChange);
			}
		}
	}

	/// <summary>
	/// Loads the entity the outbound entry refers to and pairs it with the entry.
	/// </summary>
	protected ClientSyncChangePayload CreateClientSyncChangePayload(OutboundClientChangeEntry clientChangeEntry)
	{
		var clientChange = db.FindChangeEntity(clientChangeEntry);
		var clientChangePayload = new ClientSyncChangePayload(clientChangeEntry, clientChange);
		return clientChangePayload;
	}

	protected async Task PushClientChangeToHost(ClientSyncChangePayload clientChangePayload, CancellationToken cancellationToken)
	{
		// Wraps the single payload in a one-element collection so both push paths share one send.
		await PushClientChangesToHost([clientChangePayload], cancellationToken).ConfigureAwait(false);
	}

	protected async Task PushClientChangesToHost(IReadOnlyCollection<ClientSyncChangePayload> clientChangePayloads, CancellationToken cancellationToken)
	{
		log.Trace(m => m("Pushing {0} changes to the host...", clientChangePayloads.Count));
		await signalRSyncClient.SendChanges(clientChangePayloads, cancellationToken).ConfigureAwait(false);
		log.Trace(m => m("Pushed {0} changes to the host.", clientChangePayloads.Count));
	}

	protected async Task ProcessFailure(Guid syncEntryFailureId, CancellationToken cancellationToken)
	{
		// A separate context keeps the failure record's updates apart from the main context, whose
		// changes may be cleared below.
		using var failureDb = new CoreDbContext(AuthContext.FullSystemAccess);
		var syncEntryFailure = failureDb.SyncEntryFailures.First(m => m.ID == syncEntryFailureId);
		// Incremented before the attempt, so failed attempts count too; the first retry sets it to
		// 1.
		syncEntryFailure.RetryCount += 1;

		try
		{
			// Both infos present means a conflict to resolve. Host only means the host change is
			// reapplied, and client only means the client change is pushed again. With neither, no
			// branch runs and the failure is still marked Resolved.
			if (syncEntryFailure.HostEntityInfo != null && syncEntryFailure.ClientEntityInfo != null)
			{
				log.Trace(m => m("Resolving {0} sync failure as a sync conflict. (failureId: {1})",
					syncEntryFailure, syncEntryFailure.ID));
				var hostChange = syncEntryFailure.HostEntityInfo.AsChangeEntry<HostChangeEntry>();
				var hostChangePayload = new HostSyncChangePayload(hostChange, syncEntryFailure.HostEntityInfo.Entity);
				
				var clientChange = syncEntryFailure.ClientEntityInfo.AsChangeEntry<OutboundClientChangeEntry>();
				var clientChangePayload = CreateClientSyncChangePayload(clientChange);
				syncConflictResolver.ResolveConflict(hostChangePayload, db, clientChangePayload);
			}
			else if (syncEntryFailure.HostEntityInfo != null)
			{
				log.Trace(m => m("Reprocessing {0} sync failure as a host change. (failureId: {1})",
					syncEntryFailure, syncEntryFailure.ID));
				var hostChange = syncEntryFailure.HostEntityInfo.AsChangeEntry<HostChangeEntry>();
				var hostChangePayload = new HostSyncChangePayload(hostChange, syncEntryFailure.HostEntityInfo.Entity);
				await ProcessHostChange(hostChangePayload, cancellationToken).ConfigureAwait(false);
			}
			else if (syncEntryFailure.ClientEntityInfo != null)
			{
				log.Trace(m => m("Reprocessing {0} sync failure as a client change . (failureId: {1})",
					syncEntryFailure, syncEntryFailure.ID));
				var clientChange = syncEntryFailure.ClientEntityInfo.AsChangeEntry<OutboundClientChangeEntry>();
				var clientChangePayload = CreateClientSyncChangePayload(clientChange);
				await PushClientChangeToHost(clientChangePayload, cancellationToken).ConfigureAwait(false);
			}

			log.Info(m => m("Successfully processed a sync failure for a '{0}' change entry. (failureId: {1})",
				syncEntryFailure.EntityTypeName, syncEntryFailure.ID));
			// Saving before the state change means Resolved is set only if the applied changes
			// persist.
			db.SaveChanges();
			syncEntryFailure.State = SyncEntryFailureState.Resolved;
		}
		catch (Exception exception) when (!exception.IsTransientNetworkFailure())
		{
			syncEntryFailure.ExceptionInfo = ExceptionInfo.FromException(exception);
			// Discards the main context's partial changes so a later SaveChanges on the shared
			// context does not persist them.
			db.ChangeTracker.Clear();

			// Only logging differs here; the failure's State is left as it was either way.
			if (syncEntryFailure.RetryCount >= MAX_RETRY_ATTEMPTS)
			{
				log.Error(m =>
					m("A sync failure for a '{0}' change entry has been abandoned after {1} attempts. (failureId: {2})",
						syncEntryFailure.EntityTypeName, MAX_RETRY_ATTEMPTS, syncEntryFailure.ID));
			}
			else
			{
				log.Warn(m => m("Reprocessing a sync failure for a '{0}' change entry failed attempt {1} of {2}. (failureId: {3})",
					syncEntryFailure.EntityTypeName, syncEntryFailure.RetryCount, MAX_RETRY_ATTEMPTS, syncEntryFailure.ID));
			}
		}

		// Persists the retry count plus either the Resolved state or the exception info.
		failureDb.SaveChanges();
    }
}
