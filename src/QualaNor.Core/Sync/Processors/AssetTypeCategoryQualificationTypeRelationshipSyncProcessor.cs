/*
 * Binds the asset-type-category to qualification-type link table to the generic set-based sync
 * processor, supplying the context set it works on and the key that identifies a link.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class AssetTypeCategoryQualificationTypeRelationshipSyncProcessor : DbSetSyncProcessor<AssetTypeCategoryQualificationTypeRelationship>
{
	/// <summary>
	/// A link is identified only by its two ids, so rows with the same category and qualification
	/// type give equal keys whatever else they hold: category 2 with qualification type 7 matches
	/// any other 2/7 row. The comparer is built once, when the processor instance is constructed.
	/// </summary>
	protected override ISyncEqualityComparer<AssetTypeCategoryQualificationTypeRelationship> EntityComparer { get; } = new EntityEqualityComparer<AssetTypeCategoryQualificationTypeRelationship>(
	                                                                                                                                                                                                       m => new {
	                                                                                                                                                                                                            m.AssetTypeCategoryId,
	                                                                                                                                                                                                            m.QualificationTypeId
	                                                                                                                                                                                                           }
	                                                                                                                                                                                                      );

	public AssetTypeCategoryQualificationTypeRelationshipSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<AssetTypeCategoryQualificationTypeRelationship> DbSet => db.AssetTypeCategoryQualificationTypeRelationships;
}
