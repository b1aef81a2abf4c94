/*
 * Uses the base keyset ordering unchanged, sorting entities of any syncable type by ascending ID.
 */
using Sylenix.Observable.Interfaces;
using QualaNor.Modules.SyncQueueing.Ordering.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Ordering.EntityOrderers {
    public sealed class DefaultEntityOrderer<TEntity> 
        : EntityOrderer<TEntity>
    where TEntity : class, ISyncableEntity {

    }
}
