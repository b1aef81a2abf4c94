/*
 * Pairs a sync change entry with its entity and keeps the matching sync failure record up to date.
 * The client and host subclasses first refresh their own side's EntityInfo through
 * UpdateEntityInfo. Then they call UpdateSyncFailure here, which loads the failure row by ID in a
 * new full-system-access context. It copies both entity infos onto that row, sets RetryCount to
 * zero and saves.
 */
using Sylenix.Logging;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Resources;
using System;
using System.Linq;
using System.Text.Json;
using static Sylenix.Logging.LogHelper;
using static QualaNor.Modules.SyncQueueing.Extensions.SyncChangePayloadExtensions;

namespace QualaNor.Modules.SyncQueueing.Messages.Abstractions;

public abstract class SyncChangePayload
{
    static ILogger log => GetLogger<SyncChangePayload>();

    protected SyncChangePayload(SyncChangeEntryBase changeEntry, object entity)
    {
        // A change entry is required; the entity may be null.
        ChangeEntry = changeEntry ?? throw new ArgumentNullException(nameof(changeEntry));
        Entity = entity;
    }

    public SyncChangeEntryBase ChangeEntry { get; }

    public object Entity { get; }

    public override string ToString()
    {
        return ChangeEntry?.ToString() ?? base.ToString();
    }

    public virtual void UpdateSyncFailure(SyncEntryFailure syncEntryFailure)
    {
        // We need to update the DB record with the entity info.
        using (var db = new CoreDbContext(AuthContext.FullSystemAccess))
        {
            // First throws if no failure row has this ID.
            var entry = db.SyncEntryFailures.First(x => x.ID == syncEntryFailure.ID);
            entry.ClientEntityInfo = syncEntryFailure.ClientEntityInfo;
            entry.HostEntityInfo = syncEntryFailure.HostEntityInfo;
            // Each refresh starts the stored retry count again at zero.
            entry.RetryCount = 0;
            db.SaveChanges();
        }
    }

    protected EntityInfo UpdateEntityInfo(EntityInfo entityInfo, EntityInfo otherEntityInfo)
    {
        // Null means the failure record belongs to another entity: both infos exist with different
        // EntityIds and the change's key differs from the other side's key. For example, ids 5 and
        // 7 with keys [1] and [2] give null. The same ids with different keys go on to
        // CreateEntityInfo.
        var differentEntities = entityInfo != null && otherEntityInfo != null && otherEntityInfo.EntityId != entityInfo.EntityId;
        var differentKeys = otherEntityInfo != null && !ChangeEntry.EntityKey.SequenceEqual(otherEntityInfo.EntityKey);
        if (differentEntities && differentKeys)
        {
            log.Trace(m => m("Change entity key {0} differs from failure record entity key {1}. ", ChangeEntry.EntityKey, entityInfo.EntityKey));
            return null;
        }

        // Built from this payload by the extension method, not from either passed info.
        var result = this.CreateEntityInfo();

        return result;
    }
}
