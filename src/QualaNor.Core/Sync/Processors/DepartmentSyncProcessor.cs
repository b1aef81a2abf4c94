/*
 * Syncs departments through the generic set-based processor, matching departments by name.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class DepartmentSyncProcessor : DbSetSyncProcessor<Department>
{
	/// <summary>
	/// Name is the whole key, so two departments with the same name yield equal keys whatever their
	/// other fields, since no other field, such as a parent id, is part of it.
	/// </summary>
	protected override ISyncEqualityComparer<Department> EntityComparer { get; } = new EntityEqualityComparer<Department>(
	                                                                                                                      m => new { m.Name }
	                                                                                                                     );

	public DepartmentSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<Department> DbSet => db.Departments;
}
