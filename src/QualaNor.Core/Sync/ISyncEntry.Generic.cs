/*
 * A typed sync entry whose Entity property hides the untyped base property with a TEntity.
 */
using Sylenix.Observable.Interfaces;

namespace QualaNor.Core.Sync;

public interface ISyncEntry<TEntity> : ISyncEntry where TEntity : ISyncableEntity
{
    new TEntity Entity { get; set; }
}
