using Microsoft.EntityFrameworkCore;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Extensions;

/// <summary>
/// Provides extension methods for working with sync change payloads.
/// </summary>
public static class SyncChangePayloadExtensions
{
    /// <summary>
    /// Creates an entity info object from the specified synchronization change payload.
    /// </summary>
    /// <param name="syncChangePayload">The synchronization change payload containing the change entry information to be used for entity creation.</param>
    /// <returns>An <see cref="EntityInfo"/> instance populated with the change type, entity id, entity clr type name, entity
    /// key, change number and entity data.</returns>
    public static EntityInfo CreateEntityInfo(this SyncChangePayload syncChangePayload)
    {
        // The entity reference is shared with the payload, so changes made through the info object
        // show up in the payload too.
        return new EntityInfo
        {
            EntityId = syncChangePayload.ChangeEntry.EntityId,
            EntityKey = syncChangePayload.ChangeEntry.EntityKey,
            Entity = syncChangePayload.Entity,
            ChangeNo = syncChangePayload.ChangeEntry.ChangeNo,
            EntityClrTypeFullName = syncChangePayload.ChangeEntry.EntityClrTypeFullName,
            ChangeType = syncChangePayload.ChangeEntry.ChangeType
        };
    }
}
