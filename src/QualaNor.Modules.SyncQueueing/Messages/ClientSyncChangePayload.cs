/*
 * Client-side payload: it rebuilds the failure record's ClientEntityInfo, checked against
 * HostEntityInfo, before the base class saves both.
 */
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Messages;

public class ClientSyncChangePayload : SyncChangePayload
{
    public ClientSyncChangePayload(SyncChangeEntryBase changeEntry, object entity) : base(changeEntry, entity)
    {
    }

    public override void UpdateSyncFailure(SyncEntryFailure syncEntryFailure)
    {
        // Must run before the base call, which writes this value to the stored row; a null result
        // clears it there.
        syncEntryFailure.ClientEntityInfo = UpdateEntityInfo(syncEntryFailure.ClientEntityInfo, syncEntryFailure.HostEntityInfo);
        base.UpdateSyncFailure(syncEntryFailure);
    }
}
