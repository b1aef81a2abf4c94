/*
 * Matches client entries with host entries of one entity type and returns the resulting
 * SyncEntryPair items as a read-only collection.
 */
using Sylenix.Observable.Interfaces;
using System.Collections.Generic;

namespace QualaNor.Core.Sync;

public interface ISyncEntryPairer<TEntity> where TEntity : class, ISyncableEntity
{
    IReadOnlyCollection<SyncEntryPair<TEntity>> Pair(
        IEnumerable<ISyncEntry<TEntity>> clientEntries,
        IEnumerable<ISyncEntry<TEntity>> hostEntries);
}
