/*
 * Builds a byte-array key for a syncable entity of EntityClrType. It can use the database context
 * to compute the key.
 */
using Sylenix.Observable.Interfaces;
using QualaNor.Modules.SyncQueueing;
using QualaNor.Core.Database;
// ReSharper disable InconsistentNaming

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Interfaces;

public interface ISyncEntryKeyBuilder
{
	Type EntityClrType { get; }
	byte[] GenerateEntityKey(CoreDbContext dbContext, ISyncableEntity entity);
}
