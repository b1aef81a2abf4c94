/*
 * Syncs batch move records through the generic set-based processor, identifying a record by batch
 * number and move type.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class BatchMoveRecordSyncProcessor : DbSetSyncProcessor<BatchMoveRecord>
{
	/// <summary>
	/// The same batch number may appear once per move type, and a second record with an equal batch
	/// number and equal move type yields an equal key, so the comparer cannot tell the two apart.
	/// </summary>
	protected override ISyncEqualityComparer<BatchMoveRecord> EntityComparer { get; } = new EntityEqualityComparer<BatchMoveRecord>(
	                                                                                                                               m => new {
	                                                                                                                                    m.BatchNo,
	                                                                                                                                    m.MoveType
	                                                                                                                                   }
	                                                                                                                              );

	public BatchMoveRecordSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<BatchMoveRecord> DbSet => db.BatchMoveRecords;
}
