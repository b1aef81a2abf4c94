/*
 * Reads one chunk of a single entity set from the database for a full sync of one domain. Each
 * call opens its own scope with full access to that domain and builds a read-only query over the
 * set for TEntity. For three entity types it first applies a direction filter. An orderer then
 * orders the query relative to the reference entity, and at most chunkSize rows are loaded into an
 * array.
 */
using Sylenix.Observable.Interfaces;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Linq.Translations;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Core.Sync.Extensions;
using QualaNor.Modules.SyncQueueing;
using QualaNor.Modules.SyncQueueing.DirectionResolution;
using QualaNor.Modules.SyncQueueing.Ordering.EntityOrderers;
using QualaNor.Modules.SyncQueueing.Ordering.Interfaces;
using QualaNor.SensorTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Modules.SyncQueueing.FullSync;

public class DbSetReader<TEntity>(IEntityOrdererResolver entityOrdererResolver, IServiceScopeFactory serviceScopeFactory) : IDbSetReader
	where TEntity : class, ISyncableEntity
{
	private readonly IEntityOrdererResolver entityOrdererResolver = entityOrdererResolver ?? throw new ArgumentNullException(nameof(entityOrdererResolver));
	private readonly IServiceScopeFactory serviceScopeFactory = serviceScopeFactory ?? throw new ArgumentNullException(nameof(serviceScopeFactory));

	public async Task<IReadOnlyCollection<ISyncableEntity>> ReadNextChunk(
		Guid domainId,
		IEntityType entityType,
		SyncOperationDirection syncOperationDirection,
		ISyncableEntity reference,
		int chunkSize,
		CancellationToken cancellationToken)
	{
		// The scope and its CoreDbContext live only for this call; the rows are loaded into an
		// array before the scope is disposed.
		using var query = serviceScopeFactory.CreateAuthScope(AuthContext.GetFullDomainAccess(domainId));
		var dbContext = query.ServiceProvider.GetService<CoreDbContext>();

		dbContext.ChangeTracker.AutoDetectChangesEnabled = false;

		var dbSet = dbContext.Set<TEntity>();

		// Rows are not tracked, so the returned entities are detached and stay usable after the
		// context is disposed.
		IQueryable<TEntity> data = dbSet.AsNoTracking();

		// Only these three types get a direction filter; each branch narrows to the concrete type,
		// filters, then casts back so data keeps its TEntity static type. Any other type is read
		// unfiltered.
		if (entityType.ClrType == typeof(IssueReturnRecord))
		{
			var directionResolver = new IssueReturnSyncDirectionResolver();

			data = directionResolver.ApplyFullSyncFilter(data.OfType<IssueReturnRecord>(), syncOperationDirection).Cast<TEntity>();
		}
		else if (entityType.ClrType == typeof(AssetStateRelationship))
		{
			var directionResolver = new AssetStateRelationshipSyncDirectionResolver();

			data = directionResolver.ApplyFullSyncFilter(data.OfType<AssetStateRelationship>(), dbContext).Cast<TEntity>();
		}
		else if (entityType.ClrType == typeof(SensorResult))
		{
			var directionResolver = new SensorResultSyncDirectionResolver();

			data = directionResolver.ApplyFullSyncFilter(data.OfType<SensorResult>(), dbContext, syncOperationDirection).Cast<TEntity>();
		}

		// The return value is ignored: on a miss entityOrderer is left null, which the next two
		// steps handle.
		entityOrdererResolver.TryGet(entityType.ClrType, out IEntityOrderer entityOrderer);

		// A self-referencing type must have a registered orderer; the default orderer is only
		// accepted for other types.
		if (entityType.IsSelfReferencing() && entityOrderer is null)
		{
			throw new NotSupportedException(
				$"No orderer registered for self-referencing type '{entityType.ClrType.Name}'.");
		}

		entityOrderer ??= new DefaultEntityOrderer<TEntity>();

		// Apply is not typed to TEntity, so its result is cast back through object to the
		// queryable the rest of the method needs.
		var dataQuery = (IQueryable<TEntity>)(object)entityOrderer.Apply(data, reference);

		// The ordering applied above decides which rows fall within the first chunkSize taken
		// here.
		var dbResult = await dataQuery
			.Take(chunkSize)
			.WithTranslations()
			.ToArrayAsync(cancellationToken)
			.ConfigureAwait(false);

		return dbResult;
	}
}
