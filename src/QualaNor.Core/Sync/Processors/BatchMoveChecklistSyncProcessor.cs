/*
 * Syncs batch move checklists through the generic set-based processor, matching rows by name
 * together with the asset type they belong to.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class BatchMoveChecklistSyncProcessor : DbSetSyncProcessor<BatchMoveChecklist>
{
	/// <summary>
	/// The two-part key lets the same checklist name exist for different asset types: "Intake" for
	/// asset type 1 and "Intake" for asset type 2 are distinct, while two "Intake"/1 rows give one
	/// key.
	/// </summary>
	protected override ISyncEqualityComparer<BatchMoveChecklist> EntityComparer { get; } = new EntityEqualityComparer<BatchMoveChecklist>(
	                                                                                                                                     m => new {
	                                                                                                                                          m.Name,
	                                                                                                                                          m.AssetTypeId
	                                                                                                                                         }
	                                                                                                                                    );

	public BatchMoveChecklistSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<BatchMoveChecklist> DbSet => db.BatchMoveChecklists;
}
