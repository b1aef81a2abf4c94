/*
 * Base class for per-type builders that turn a syncable entity into a byte key. The untyped
 * interface method checks the runtime type and passes the entity to the typed GenerateKey that
 * subclasses implement.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.DataIntegration.Converters;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Interfaces;
using Sylenix.Observable.Interfaces;
using Sylenix.Observable.Models;

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Abstractions;

public abstract class SyncEntryKeyBuilder<TEntity> : ISyncEntryKeyBuilder
	where TEntity : ISyncableEntity
{
	public Type EntityClrType => typeof(TEntity);

	public abstract byte[] GenerateKey(CoreDbContext dbContext, TEntity entity);

	/// <summary>
	/// Throws ArgumentException for any other entity type, e.g. a Tag given to a User builder.
	/// </summary>
	byte[] ISyncEntryKeyBuilder.GenerateEntityKey(CoreDbContext dbContext, ISyncableEntity entity)
	{
		if (entity is not TEntity dbModel)
		{
			throw new ArgumentException($"This sync entry key builder cannot generate a key for the given entity ({entity.GetType().Name}) because it is not of the expected type ({typeof(TEntity).Name}).", nameof(entity));
		}
		return GenerateKey(dbContext, dbModel);
	}

	/// <summary>
	/// Hashes the given values with SHA-256 using HashOptions.SkipFileInfo.
	/// </summary>
	protected byte[] Sha256Convert(params object?[] items) =>
		HashConverter.Sha256Convert(HashOptions.SkipFileInfo, items);
}
