/*
 * Before a save, finds each modified tracked entity that implements ISyncableEntity and builds its
 * sync key twice, from its original values and from its current values. The key builder comes from
 * the factory by the entry's CLR type, and the same builder and context produce both keys. When
 * the key bytes differ, every row with that entity's ID in the client outbound queue, the host
 * change history, or both (depending on the node's sync role) gets the new key. A node that is
 * neither client nor host skips all of this.
 */
using Sylenix.Logging;
using Sylenix.Observable.EntityFramework.Extensions;
using Sylenix.Observable.Interfaces;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Database;
using QualaNor.Core.Database.Sanitization.EntitySanitizers.Interfaces;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Interfaces;
using QualaNor.Modules.SyncQueueing.Interfaces;

namespace QualaNor.Modules.SyncQueueing.Sanitizers;

public class EntityKeySanitizer(
    ISyncEntryKeyBuilderFactory keyBuilderFactory,
    ISyncRoleReader syncRoleReader) : IEntitySanitizer
{
    /// <summary>
    /// The expression-bodied property asks LogHelper for the logger on every access.
    /// </summary>
    private static ILogger log => LogHelper.GetLogger<EntityKeySanitizer>();

    public void Sanitize(CoreDbContext dbContext, SaveRequest saveRequest)
    {
        bool isClient = syncRoleReader.IsClient();
        bool isHost = syncRoleReader.IsHost();
        if (!isClient && !isHost)
        {
            return;
        }

        // ToList takes a snapshot, so entities that the queue queries below load into the change
        // tracker are not visited by this loop.
        List<EntityEntry> modifiedEntries = dbContext.ChangeTracker.Entries()
            .Where(m => m.IsModified() && m.Entity is ISyncableEntity).ToList();

        foreach (EntityEntry entry in modifiedEntries)
        {
            // ToObject builds a separate instance from the values as loaded, so the old key
            // reflects the entity before its pending changes.
            ISyncableEntity originalEntity = (ISyncableEntity)entry.OriginalValues.ToObject();
            ISyncEntryKeyBuilder keyBuilder = keyBuilderFactory.GetKeyBuilder(entry.Metadata.ClrType);

            byte[] oldKey = keyBuilder.GenerateEntityKey(dbContext, originalEntity);
            byte[] newKey = keyBuilder.GenerateEntityKey(dbContext, (ISyncableEntity)entry.Entity);

            // SequenceEqual compares the bytes, not the array references, so two distinct arrays
            // both holding {1, 2} count as unchanged.
            if (!oldKey.SequenceEqual(newKey))
            {
                log.Debug(m => m("An entity key change was detected for entity type {0}. Old key: {1}, new key: {2}.", entry.Metadata.ClrType.FullName, oldKey, newKey));

                // These branches are independent; a node that reports both roles updates both
                // tables for the same entity.
                if (isClient)
                {
                    // Rows are matched by entity ID rather than by the old key, so every row for
                    // this entity gets the new key.
                    var outdatedClientOutboundQueueEntries = dbContext.SyncClientOutboundQueue
                        .Where(m => m.EntityId == originalEntity.ID)
                        .ToArray();
                    if (outdatedClientOutboundQueueEntries.Length > 0)
                    {
                        foreach (OutboundClientChangeEntry outboundQueueEntry in outdatedClientOutboundQueueEntries)
                        {
                            outboundQueueEntry.EntityKey = newKey;
                        }

                        log.Debug(m => m("Updated keys for {0} entries in the client outbound queue.", outdatedClientOutboundQueueEntries.Length));
                    }
                    else
                    {
                        log.Debug(m => m("No entries in the client outbound queue required key updates."));
                    }
                }

                if (isHost)
                {
                    var outdatedHostChangeHistoryEntries = dbContext.SyncHostChangeHistory
                        .Where(m => m.EntityId == originalEntity.ID)
                        .ToArray();
                    if (outdatedHostChangeHistoryEntries.Length > 0)
                    {
                        foreach (HostChangeEntry hostChangeEntry in outdatedHostChangeHistoryEntries)
                        {
                            hostChangeEntry.EntityKey = newKey;
                        }

                        log.Debug(m => m("Updated keys for {0} entries in the host change history.", outdatedHostChangeHistoryEntries.Length));
                    }
                    else
                    {
                        log.Debug(m => m("No entries in the host change history required key updates."));
                    }
                }
            }
        }
    }
}
