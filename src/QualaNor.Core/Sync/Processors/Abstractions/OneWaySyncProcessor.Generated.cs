/*
 * Limits a processor to the single direction given by SyncOperationDirection. Changes are fetched
 * and counted only when the call matches that direction: HostToClient needs a sync source id, and
 * ClientToHost needs none. Otherwise the results are empty. When entries are paired, an entity
 * present on the side that must not supply data raises InvalidOperationException before the base
 * merge runs.
 */
using Sylenix.Observable.Interfaces;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using QualaNor.Core.Sync.Processors.Abstractions;
using QualaNor.Core.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Core.Sync.Processors.Abstractions;

public abstract class OneWaySyncProcessor<TEntity> : DbSetSyncProcessor<TEntity>
	where TEntity : class, ISyncableEntity
{
	protected override ISyncEqualityComparer<TEntity> EntityComparer { get; } = new EntityEqualityComparer<TEntity>(m => new
	{
        m.ID
	});

	protected abstract SyncOperationDirection SyncOperationDirection { get; }

	public OneWaySyncProcessor(CoreDbContext dbContext)
		: base(dbContext)
	{
	}

	public override IEnumerable<ISyncEntry> GetChanges(Guid? syncSourceId, DateTimeOffset? from, DateTimeOffset to)
	{
		if ((SyncOperationDirection == SyncOperationDirection.HostToClient && syncSourceId.HasValue)
			|| (SyncOperationDirection == SyncOperationDirection.ClientToHost && !syncSourceId.HasValue))
		{
			return base.GetChanges(syncSourceId, from, to);
		}

		return Enumerable.Empty<ISyncEntry>();
	}

	public override TableSyncSummary CountChanges(Guid? syncSourceId, DateTimeOffset? from, DateTimeOffset to)
	{
		try
		{
			// Deleted rows are hidden by the context unless this flag is set, so it is raised for
			// GetDeletedQuery to see them. The finally block sets it back to false even if
			// counting throws.
			db.IncludeDeleted = true;

			// Uses the same direction test as GetChanges, so the counts match what would actually
			// be fetched.
			var continueQuery = (SyncOperationDirection == SyncOperationDirection.HostToClient && syncSourceId.HasValue)
				|| (SyncOperationDirection == SyncOperationDirection.ClientToHost && !syncSourceId.HasValue);

			var newAndModifiedQuery = continueQuery
				? GetNewAndModifiedQuery(syncSourceId, from, to)
				: Enumerable.Empty<ChangeEntry>();

			// Counts are grouped by change type, and a type with no rows has no group, which is
			// why the lookups below fall back to 0. For example, changes New, New, Modify give
			// AddedCount 2 and ModifiedCount 1.
			var grouped = newAndModifiedQuery.GroupBy(m => m.ChangeType);

			var counts = grouped
				.Select(m => new
				{
					ChangeType = m.Key,
					Count = m.Count()
				})
				.ToArray();

			var deletedQuery = continueQuery
				? GetDeletedQuery(syncSourceId, from, to)
				: Enumerable.Empty<ChangeEntry>();

			var result = new TableSyncSummary
			{
				SyncProcessorFullName = FullName,
				EntityClrTypeFullName = EntityClrType.FullName,
				AddedCount = counts.FirstOrDefault(m => m.ChangeType == SyncChangeType.New)?.Count ?? 0,
				ModifiedCount = counts.FirstOrDefault(m => m.ChangeType == SyncChangeType.Modify)?.Count ?? 0,
				DeletedCount = deletedQuery.Count()
			};

			return result;
		}
		finally
		{
			db.IncludeDeleted = false;
		}
	}

	protected override ISyncEntry<TEntity> ProcessPair(ISyncEntry<TEntity> clientEntry, ISyncEntry<TEntity> hostEntry)
	{
		// With ClientToHost only the client may hold the entity, so a host entity means both sides
		// have one. The HostToClient branch checks the mirror case.
		if (SyncOperationDirection == SyncOperationDirection.ClientToHost && hostEntry.Entity != null)
		{
			throw new InvalidOperationException(string.Format(LocalizedText.OneWaySyncProcessor_ProcessPair_ClientToHost_Exception, EntityClrType.Name));
		}
		else if (SyncOperationDirection == SyncOperationDirection.HostToClient && clientEntry.Entity != null)
		{
			throw new InvalidOperationException(string.Format(LocalizedText.OneWaySyncProcessor_ProcessPair_HostToClient_Exception, EntityClrType.Name));
		}

		return base.ProcessPair(clientEntry, hostEntry);
	}
}
