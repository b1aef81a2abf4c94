/*
 * Syncs asset types through the generic set-based processor, keyed on the type's name.
 */
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using QualaNor.SensorTypes;

namespace QualaNor.Core.Sync.Processors;

public class AssetTypeSyncProcessor : DbSetSyncProcessor<AssetType>
{
	/// <summary>
	/// Name is the sole key member, so renaming an asset type changes its key and it no longer
	/// matches the row under its old name.
	/// </summary>
	protected override ISyncEqualityComparer<AssetType> EntityComparer { get; } = new EntityEqualityComparer<AssetType>(
	                                                                                                                   m => new { m.Name }
	                                                                                                                  );

	public AssetTypeSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<AssetType> DbSet => db.AssetTypes;
}
