/*
 * Syncs entity comments through the generic set-based processor, matching each comment by ID.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class DbEntityCommentSyncProcessor : DbSetSyncProcessor<DbEntityComment>
{
	protected override ISyncEqualityComparer<DbEntityComment> EntityComparer { get; } = new EntityEqualityComparer<DbEntityComment>(
	                                                                                                                               m => new { m.ID }
	                                                                                                                              );

	public DbEntityCommentSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	/// <summary>
	/// The context's set is named Comments rather than after the entity type, so this property is
	/// the place that ties the two together.
	/// </summary>
	protected override IQueryable<DbEntityComment> DbSet => db.Comments;
}
