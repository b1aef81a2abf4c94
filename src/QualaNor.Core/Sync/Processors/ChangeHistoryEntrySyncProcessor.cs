/*
 * Registers the change history set with the do-nothing processor base, which receives the context
 * and the set but no key comparer here.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions;

namespace QualaNor.Core.Sync.Processors;

public class ChangeHistoryEntrySyncProcessor : DoNothingSyncProcessor<ChangeHistoryEntry>
{
	public ChangeHistoryEntrySyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<ChangeHistoryEntry> DbSet => db.ChangeHistory;
}
