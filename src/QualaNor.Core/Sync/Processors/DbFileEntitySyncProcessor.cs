/*
 * Syncs stored file entities through the generic set-based processor, matching each file by its
 * ID.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class DbFileEntitySyncProcessor : DbSetSyncProcessor<DbFileEntity>
{
	protected override ISyncEqualityComparer<DbFileEntity> EntityComparer { get; } = new EntityEqualityComparer<DbFileEntity>(
	                                                                                                                          m => new { m.ID }
	                                                                                                                         );

	public DbFileEntitySyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	/// <summary>
	/// The context names this set Files, so this property maps DbFileEntity rows onto it.
	/// </summary>
	protected override IQueryable<DbFileEntity> DbSet => db.Files;
}
