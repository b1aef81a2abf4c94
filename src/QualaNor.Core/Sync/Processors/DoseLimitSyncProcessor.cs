/*
 * Syncs dose limits through the generic set-based processor, matching limits by name and period.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class DoseLimitSyncProcessor : DbSetSyncProcessor<DoseLimit>
{
	/// <summary>
	/// Including Period lets one limit name exist once per period, so a "Whole body" limit for two
	/// different periods gives two distinct keys, while a repeat of the same name and period gives
	/// one.
	/// </summary>
	protected override ISyncEqualityComparer<DoseLimit> EntityComparer { get; } = new EntityEqualityComparer<DoseLimit>(
	                                                                                                                   m => new {
	                                                                                                                        m.Name,
	                                                                                                                        m.Period
	                                                                                                                       }
	                                                                                                                  );

	public DoseLimitSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<DoseLimit> DbSet => db.DoseLimits;
}
