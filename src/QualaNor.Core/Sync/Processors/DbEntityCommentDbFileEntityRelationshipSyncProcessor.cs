/*
 * Syncs the links between comments and attached files through the generic set-based processor,
 * naming the set to read and the pair of ids that identifies a link.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class DbEntityCommentDbFileEntityRelationshipSyncProcessor : DbSetSyncProcessor<DbEntityCommentDbFileEntityRelationship>
{
	/// <summary>
	/// The key is the comment id and file id together, so one comment can have many files and one
	/// file can sit on many comments: comment 6 with file 20 matches another 6/20 row but not 6/21.
	/// </summary>
	protected override ISyncEqualityComparer<DbEntityCommentDbFileEntityRelationship> EntityComparer { get; } = new EntityEqualityComparer<DbEntityCommentDbFileEntityRelationship>(
	                                                                                                                                                                                     m => new {
	                                                                                                                                                                                          m.CommentId,
	                                                                                                                                                                                          m.FileId
	                                                                                                                                                                                         }
	                                                                                                                                                                                    );

	public DbEntityCommentDbFileEntityRelationshipSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<DbEntityCommentDbFileEntityRelationship> DbSet => db.DbEntityCommentDbFileEntityRelationships;
}
