/*
 * Syncs asset type categories through the generic set-based processor, matching rows by name
 * alone.
 */
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using QualaNor.SensorTypes;

namespace QualaNor.Core.Sync.Processors;

public class AssetTypeCategorySyncProcessor : DbSetSyncProcessor<AssetTypeCategory>
{
	/// <summary>
	/// As an anonymous value, the key compares the string ordinally and case-sensitively, so
	/// "Pumps" and "pumps" form different keys.
	/// </summary>
	protected override ISyncEqualityComparer<AssetTypeCategory> EntityComparer { get; } = new EntityEqualityComparer<AssetTypeCategory>(
	                                                                                                                                    m => new { m.Name }
	                                                                                                                                   );

	public AssetTypeCategorySyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<AssetTypeCategory> DbSet => db.AssetTypeCategories;
}
