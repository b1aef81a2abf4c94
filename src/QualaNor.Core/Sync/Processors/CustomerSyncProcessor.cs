/*
 * Syncs customers through the scope sync processor base rather than the plain set-based one,
 * matching customers by name.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class CustomerSyncProcessor : ScopeSyncProcessor<Customer>
{
	/// <summary>
	/// Name alone is the key, so two customers with the same name produce equal keys, and a renamed
	/// customer no longer matches its earlier row.
	/// </summary>
	protected override ISyncEqualityComparer<Customer> EntityComparer { get; } = new EntityEqualityComparer<Customer>(
	                                                                                                                 m => new { m.Name }
	                                                                                                                );

	public CustomerSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<Customer> DbSet => db.Customers;
}
