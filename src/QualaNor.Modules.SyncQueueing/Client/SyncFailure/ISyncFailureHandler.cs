/*
 * Records sync outcomes. OnError takes the client and host payloads with the exception, and
 * OnSuccess takes the completed entry.
 */
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Client.SyncFailure;

public interface ISyncFailureHandler
{
	void OnError(SyncChangePayload clientSyncChangePayload,
		SyncChangePayload hostSyncChangePayload, Exception exception);

	void OnSuccess(SyncChangeEntryBase syncEntry);
}
