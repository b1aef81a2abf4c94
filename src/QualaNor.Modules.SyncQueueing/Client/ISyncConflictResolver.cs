/*
 * Resolves a conflict between an incoming host change and a pending client change. It applies the
 * outcome through the supplied database context.
 */
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Modules.SyncQueueing.Client.SyncFailure;
using QualaNor.Modules.SyncQueueing.Messages;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Client;

public interface ISyncConflictResolver
{
	public void ResolveConflict(SyncChangePayload hostChangePayload,
		CoreDbContext dbContext, ClientSyncChangePayload clientChangePayload
	);
}
