/*
 * Connects the asset-type to routine-test-definition link table to the generic set-based sync
 * processor, naming the set to read and the composite key used to match rows.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class AssetTypeRoutineTestDefinitionRelationshipSyncProcessor : DbSetSyncProcessor<AssetTypeRoutineTestDefinitionRelationship>
{
	/// <summary>
	/// Both ids form the key, so an asset type may appear in many rows and so may a test
	/// definition, but the pair must match for two rows to count as the same link: 3/11 matches
	/// 3/11 but not 3/12 or 4/11.
	/// </summary>
	protected override ISyncEqualityComparer<AssetTypeRoutineTestDefinitionRelationship> EntityComparer { get; } = new EntityEqualityComparer<AssetTypeRoutineTestDefinitionRelationship>(
	                                                                                                                                                                                               m => new {
	                                                                                                                                                                                                    m.AssetTypeId,
	                                                                                                                                                                                                    m.RoutineTestDefinitionId
	                                                                                                                                                                                                   }
	                                                                                                                                                                                              );

	public AssetTypeRoutineTestDefinitionRelationshipSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<AssetTypeRoutineTestDefinitionRelationship> DbSet => db.AssetTypeRoutineTestDefinitionRelationships;
}
