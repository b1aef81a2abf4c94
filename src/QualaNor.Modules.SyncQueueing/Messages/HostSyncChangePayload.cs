/*
 * Host-side payload: it rebuilds the failure record's HostEntityInfo, checked against
 * ClientEntityInfo, before the base class saves both.
 */
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Messages;

public class HostSyncChangePayload : SyncChangePayload
{
    public HostSyncChangePayload(SyncChangeEntryBase changeEntry, object entity) : base(changeEntry, entity)
    {
    }

    public override void UpdateSyncFailure(SyncEntryFailure syncEntryFailure)
    {
        // Must run before the base call, which writes this value to the stored row; a null result
        // clears it there.
        syncEntryFailure.HostEntityInfo = UpdateEntityInfo(syncEntryFailure.HostEntityInfo, syncEntryFailure.ClientEntityInfo);
        base.UpdateSyncFailure(syncEntryFailure);
    }
}
