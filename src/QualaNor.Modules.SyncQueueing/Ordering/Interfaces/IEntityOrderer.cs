/*
 * Applies the ordering for EntityType to a query, optionally using a reference entity.
 */
using Sylenix.Observable.Interfaces;
using QualaNor.Core.Database;

namespace QualaNor.Modules.SyncQueueing.Ordering.Interfaces;

public interface IEntityOrderer
{
	Type EntityType { get; }
	IQueryable Apply(IQueryable source, ISyncableEntity? reference);
}
