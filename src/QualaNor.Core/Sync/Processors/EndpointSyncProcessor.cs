/*
 * Ties endpoints to the do-nothing processor base, qualifying the entity type with its namespace
 * and supplying only the set.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Sync.Processors.Abstractions;

namespace QualaNor.Core.Sync.Processors;

public class EndpointSyncProcessor : DoNothingSyncProcessor<DbModels.Abstract.Endpoint>
{
	public EndpointSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<DbModels.Abstract.Endpoint> DbSet => db.Endpoints;
}
