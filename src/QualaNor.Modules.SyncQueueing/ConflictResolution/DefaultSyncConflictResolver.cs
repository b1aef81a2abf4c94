/*
 * Resolves a sync conflict for one entity type by letting the host's version win. Resolve casts
 * both payload entities to TEntity, rejects any non-null entity of another type, then switches on
 * the pair of client and host change types and applies the host outcome to the client's dbContext.
 */
using Sylenix.Observable.Interfaces;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.SyncQueueing.ConflictResolution.Abstractions;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;

namespace QualaNor.Modules.SyncQueueing.ConflictResolution;

/// <summary>
/// The default conflict resolver that simply lets the host entity win.
/// </summary>
/// <typeparam name="TEntity"></typeparam>
public class DefaultSyncConflictResolver<TEntity> : SyncConflictResolver where TEntity : class, ISyncableEntity {
    /// <inheritdoc />
    public override Type EntityClrType => typeof (TEntity);

    /// <inheritdoc />
    protected override void Resolve (CoreDbContext dbContext, SyncChangePayload clientChangePayload, SyncChangePayload hostChangePayload) {
        var clientEntity = clientChangePayload.Entity as TEntity;
        var hostEntity = hostChangePayload.Entity as TEntity;

        // A null entity is accepted and simply skipped by the switch cases below; only a non-null
        // entity of a different CLR type is rejected.
        if ((clientChangePayload.Entity != null && clientEntity == null) || (hostChangePayload.Entity != null && hostEntity == null)) {
            var message = $"The {nameof (DefaultSyncConflictResolver<TEntity>)} cannot be used to resolve conflicts between {clientChangePayload.Entity?.GetType().Name ?? "<NULL>"} client entities and {hostChangePayload.Entity?.GetType().Name ?? "<NULL>"} host entities.";
            throw new InvalidOperationException (message);
        }

        // The nine Insert/Update/Delete pairings are listed, so only a change type outside those
        // three reaches the default branch.
        switch ((clientChangePayload.ChangeEntry.ChangeType, hostChangePayload.ChangeEntry.ChangeType)) {
            case (ChangeType.Insert, ChangeType.Insert):
            case (ChangeType.Insert, ChangeType.Update):
            case (ChangeType.Update, ChangeType.Insert):
                // Both entities are required here; if either payload has no entity, nothing is
                // changed.
                if (clientEntity != null && hostEntity != null) {
                    // Matching IDs mean both sides hold the same row, so Overwrite is used;
                    // differing IDs go to Replace.
                    if (clientEntity.ID == hostEntity.ID) {
                        dbContext.Overwrite (clientEntity, hostEntity);
                    }
                    else {
                        dbContext.Replace (clientEntity, hostEntity);
                    }
                }
                break;
            case (ChangeType.Update, ChangeType.Update):
                if (clientEntity != null && hostEntity != null) {
                    dbContext.Overwrite (clientEntity, hostEntity);
                }
                break;
            // The host deleted what the client updated, so the client's row is removed.
            case (ChangeType.Update, ChangeType.Delete):
                if (clientEntity != null) { 
                    dbContext.Remove (clientEntity); 
                }
                break;
            // The client deleted a row that the host still has, so the host's entity is added
            // back.
            case (ChangeType.Delete, ChangeType.Insert):
            case (ChangeType.Delete, ChangeType.Update):
                if (hostEntity != null) {
                    dbContext.Add (hostEntity);
                }
                break;
            // Client insert against a host delete, or deletes on both sides, need no change.
            case (ChangeType.Insert, ChangeType.Delete):
            case (ChangeType.Delete, ChangeType.Delete):
                break;
            default:
                throw new NotSupportedException ($"Resolving conflicts of type {clientChangePayload.ChangeEntry.ChangeType} (client) and {hostChangePayload.ChangeEntry.ChangeType} (host) for entities of type '{EntityClrType.Name}' is not supported.");
        }
    }
}
