/*
 * Decides the sync direction of AssetStateRelationship rows from the managed flag of their asset
 * state. Relationships to managed states go one way to the client, and all others sync both ways.
 * The full sync filter leaves out relationships to managed states.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Extensions;
using QualaNor.Modules.SyncQueueing.Options;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore;
using Microsoft.Linq.Translations;

namespace QualaNor.Modules.SyncQueueing.DirectionResolution;

public class AssetStateRelationshipSyncDirectionResolver
{
	public SyncDirection GetSyncDirection(EntityEntry entityEntry, CoreDbContext db)
	{
		if ( entityEntry.Entity is not AssetStateRelationship assetStateRelationship)
		{
			throw new InvalidOperationException($"Entity type {entityEntry.Metadata.ClrType.FullName} is not supported for custom sync direction logic.");
		}
		// If no state has this ID, Find returns null and the next line throws a
		// NullReferenceException.
		var state = db.AssetStates.Find(assetStateRelationship.StateId)!;
		
		var syncDirection = state.IsManaged ? SyncDirection.OneWayToClient : SyncDirection.TwoWay;
		return syncDirection;
	}

	public IQueryable<AssetStateRelationship> ApplyFullSyncFilter(IQueryable<AssetStateRelationship> query, CoreDbContext coreDbContext)
	{
		// The managed state IDs stay an unexecuted query, so the filter below is built from it
		// instead of from a loaded list.
		var managedStateIds = coreDbContext.AssetStates.AsNoTracking().Where(s => s.IsManaged).Select(s => s.ID)
			.WithTranslations();

		return query.Where(r => !managedStateIds.Contains(r.StateId));
	}
}
