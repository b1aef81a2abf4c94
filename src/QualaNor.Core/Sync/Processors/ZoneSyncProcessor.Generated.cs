/*
 * Syncs zones, matched by name, customer and facility. New and modified changes are ordered by
 * depth in the parent hierarchy, then by sync modification date. A zone's depth is one more than
 * its parent's, so parents come before their children within the first ten levels.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Processors.Abstractions;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace QualaNor.Core.Sync.Processors;

public class ZoneSyncProcessor : DbSetSyncProcessor<Zone>
{

	protected override ISyncEqualityComparer<Zone> EntityComparer { get; } = new EntityEqualityComparer<Zone>(m => new
	{
		m.Name,
		m.CustomerId,
		m.FacilityId
	});

	public ZoneSyncProcessor(CoreDbContext dbContext)
		: base(dbContext)
	{
	}

	protected override IQueryable<Zone> DbSet => db.Zones;

	protected override IQueryable<ChangeEntry> GetNewAndModifiedQuery(Guid? syncSourceId, DateTimeOffset? from, DateTimeOffset to)
	{
		var result = base.GetNewAndModifiedQuery(syncSourceId, from, to);

		result = result
			.OrderBy(PARENT_COUNT_SELECTOR)
			.ThenBy(m => m.Entity.DateSyncModified);

		return result;
	}

	/// <summary>
	/// Counts parent links, capped at 10. Example: a zone whose parent has no parent gives 1, and
	/// any chain of ten or more links gives 10.
	/// </summary>
	private static readonly Expression<Func<ChangeEntry, int>> PARENT_COUNT_SELECTOR = m => m.Entity.Parent == null ? 0 :
		m.Entity.Parent.Parent == null ? 1 :
		m.Entity.Parent.Parent.Parent == null ? 2 :
		m.Entity.Parent.Parent.Parent.Parent == null ? 3 :
		m.Entity.Parent.Parent.Parent.Parent.Parent == null ? 4 :
		m.Entity.Parent.Parent.Parent.Parent.Parent.Parent == null ? 5 :
		m.Entity.Parent.Parent.Parent.Parent.Parent.Parent.Parent == null ? 6 :
		m.Entity.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent == null ? 7 :
		m.Entity.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent == null ? 8 :
		m.Entity.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent == null ? 9 : 10;
}
