/*
 * Syncs custom resources through the generic set-based processor, matching rows by their Key
 * property.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class CustomResourceSyncProcessor : DbSetSyncProcessor<CustomResource>
{
	/// <summary>
	/// Key is the only member, so two resources with equal keys but different contents are treated
	/// as the same resource.
	/// </summary>
	protected override ISyncEqualityComparer<CustomResource> EntityComparer { get; } = new EntityEqualityComparer<CustomResource>(
	                                                                                                                              m => new { m.Key }
	                                                                                                                             );

	public CustomResourceSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<CustomResource> DbSet => db.CustomResources;
}
