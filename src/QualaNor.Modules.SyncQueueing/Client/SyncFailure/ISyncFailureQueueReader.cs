/*
 * Queue reader over sync failures that can also find an existing failure by entity ID.
 */
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Interfaces;

namespace QualaNor.Modules.SyncQueueing.Client.SyncFailure;

public interface ISyncFailureQueueReader : IQueueReader<SyncEntryFailure>
{
    bool TryGetFailureForEntity(Guid EntityId, out SyncEntryFailure? syncEntryFailure);
}
