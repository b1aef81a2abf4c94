/*
 * Syncs capability-to-role assignments through the generic set-based processor, keyed on the role
 * and capability ids.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class CapabilityRoleSyncProcessor : DbSetSyncProcessor<CapabilityRole>
{
	/// <summary>
	/// An assignment is the pair itself: role 4 with capability 12 equals any other 4/12 row, so
	/// one role can hold many capabilities and one capability many roles, but each pair has one
	/// key.
	/// </summary>
	protected override ISyncEqualityComparer<CapabilityRole> EntityComparer { get; } = new EntityEqualityComparer<CapabilityRole>(
	                                                                                                                              m => new {
	                                                                                                                                   m.RoleId,
	                                                                                                                                   m.CapabilityId
	                                                                                                                                  }
	                                                                                                                             );

	public CapabilityRoleSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<CapabilityRole> DbSet => db.CapabilityRoles;
}
