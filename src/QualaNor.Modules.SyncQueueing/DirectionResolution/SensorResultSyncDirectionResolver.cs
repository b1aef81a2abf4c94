/*
 * Makes a SensorResult sync both ways while any open IssueReturnRecord refers to it as its issue
 * or return result, and one way to the host otherwise. Pending changes in the change tracker are
 * judged first through IssueReturnSyncDirectionResolver. Only if none of them is open is the
 * database asked about the other records. A record changed in the current save is therefore judged
 * by its tracked state, not by its stored row.
 */
using System.Linq.Expressions;
using QualaNor.Core.Database;
using QualaNor.Modules.SyncQueueing.Extensions;
using QualaNor.Modules.SyncQueueing.Options;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore;
using Microsoft.Linq.Translations;
using QualaNor.Core.DbModels;
using QualaNor.SensorTypes;

namespace QualaNor.Modules.SyncQueueing.DirectionResolution;

public class SensorResultSyncDirectionResolver
{
	public SyncDirection GetSyncDirection(EntityEntry entityEntry, CoreDbContext db)
	{
		if (entityEntry.Entity is not SensorResult sensorResult)
		{
			throw new InvalidOperationException($"Entity type {entityEntry.Metadata.ClrType.FullName} is not supported for custom sync direction logic.");
		}
		var issueReturnResolver = new IssueReturnSyncDirectionResolver();
		// Only added, modified or deleted entries are checked here, matched on their current
		// result IDs; unchanged tracked records are left to the database query below.
		var trackedIssueReturnRecordEntries = db.ChangeTracker.Entries<IssueReturnRecord>()
			.Where(m => m.State is EntityState.Added or EntityState.Modified or EntityState.Deleted)
			.Where(m => m.Entity.IssueResultId == sensorResult.ID || m.Entity.ReturnResultId == sensorResult.ID)
			.ToList();
		var hasOpenRecord =
			trackedIssueReturnRecordEntries.Any(m => issueReturnResolver.GetSyncDirection(m) == SyncDirection.TwoWay);
		if (!hasOpenRecord)
		{
			// Records already judged from the tracker are left out of the query so their stored
			// values cannot override that result.
			var trackedIds = trackedIssueReturnRecordEntries.Select(m => m.Entity.ID).ToHashSet();
			hasOpenRecord = db.IssueReturnRecords.Where(m => m.IsOpen).WithTranslations()
				.Any(m => !trackedIds.Contains(m.ID) && (m.IssueResultId == sensorResult.ID || m.ReturnResultId == sensorResult.ID));
		}
		var syncDirection = hasOpenRecord ? SyncDirection.TwoWay : SyncDirection.OneWayToHost;
		return syncDirection;
	}

	public IQueryable<SensorResult> ApplyFullSyncFilter(IQueryable<SensorResult> query, CoreDbContext dbContext, SyncOperationDirection syncOperationDirection)
	{
		if (syncOperationDirection == SyncOperationDirection.ClientToHost)
		{
			return query;
		}

		// Client-to-host syncs send every result; other directions send only results referenced by
		// an open record through either result ID.
		return query.Where(sensorResult => dbContext.IssueReturnRecords.Where(m => m.IsOpen).Any(m => m.IssueResultId == sensorResult.ID || m.ReturnResultId == sensorResult.ID))
			.WithTranslations();
	}
}
