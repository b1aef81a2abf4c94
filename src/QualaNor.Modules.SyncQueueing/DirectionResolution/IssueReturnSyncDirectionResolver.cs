/*
 * Decides the sync direction of IssueReturnRecord changes from whether the record is open. Open
 * records sync both ways and closed ones go one way to the host. The full sync filter always
 * includes both sensor results and, for host-to-client syncs only, keeps just the open records.
 */
using System.Linq.Expressions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.SensorTypes;
using QualaNor.Modules.SyncQueueing.Extensions;
using QualaNor.Modules.SyncQueueing.Options;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore;

namespace QualaNor.Modules.SyncQueueing.DirectionResolution;

public class IssueReturnSyncDirectionResolver
{
	public SyncDirection GetSyncDirection(EntityEntry entityEntry)
	{
		if (entityEntry.Entity is not IssueReturnRecord issueReturnRecord)
		{
			throw new InvalidOperationException($"Entity type {entityEntry.Metadata.ClrType.FullName} is not supported for custom sync direction logic.");
		}
		// A modification counts as open if the record was open before or is open now, e.g.
		// original IsOpen true and current false still gives TwoWay; deletions use the original
		// values, and any other state throws.
		var isOpen = entityEntry.State switch
		{
			EntityState.Added => issueReturnRecord.IsOpen,
			EntityState.Modified => ((IssueReturnRecord)entityEntry.OriginalValues.ToObject()).IsOpen || issueReturnRecord.IsOpen,
			EntityState.Deleted => ((IssueReturnRecord)entityEntry.OriginalValues.ToObject()).IsOpen,
			_ => throw new NotSupportedException($"Entity state {entityEntry.State} is not supported for custom sync direction logic.")
		};
		var syncDirection = isOpen ? SyncDirection.TwoWay : SyncDirection.OneWayToHost;
		return syncDirection;
	}

	public IQueryable<IssueReturnRecord> ApplyFullSyncFilter(IQueryable<IssueReturnRecord> query, SyncOperationDirection syncOperationDirection)
	{
		query = query
			.Include(m => m.IssueResult)
			.Include(m => m.ReturnResult);

		// Every direction other than HostToClient gets all records, open or closed.
		if (syncOperationDirection != SyncOperationDirection.HostToClient)
		{
			return query;
		}

		return query.Where(r => r.IsOpen);
	}
}
