/*
 * Syncs entity tags through the generic set-based processor, identifying a tag assignment by the
 * tag id and the entity ids it carries.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class DbEntityTagSyncProcessor : DbSetSyncProcessor<DbEntityTag>
{
	/// <summary>
	/// The key holds the tag id plus one id per kind of tagged entity, and anonymous-type equality
	/// requires every member to match, with null equal to null: tag 3 on asset 10 with the user,
	/// company and department ids left null matches another such row but not tag 3 on user 10.
	/// </summary>
	protected override ISyncEqualityComparer<DbEntityTag> EntityComparer { get; } = new EntityEqualityComparer<DbEntityTag>(
	                                                                                                                       m => new {
	                                                                                                                            m.TagId,
	                                                                                                                            m.AssetId,
	                                                                                                                            m.UserId,
	                                                                                                                            m.CompanyId,
	                                                                                                                            m.DepartmentId
	                                                                                                                           }
	                                                                                                                      );

	public DbEntityTagSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<DbEntityTag> DbSet => db.DbEntityTags;
}
