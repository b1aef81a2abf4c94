/*
 * Syncs companies through the generic set-based processor, matching rows by company name.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class CompanySyncProcessor : DbSetSyncProcessor<Company>
{
	/// <summary>
	/// A company is found by name, not by ID, so a renamed company no longer matches the row with
	/// its old name.
	/// </summary>
	protected override ISyncEqualityComparer<Company> EntityComparer { get; } = new EntityEqualityComparer<Company>(
	                                                                                                                m => new { m.Name }
	                                                                                                               );

	public CompanySyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<Company> DbSet => db.Companies;
}
