/*
 * Syncs display settings through the generic set-based processor, matching each settings row by
 * the customer and facility it applies to.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class DisplaySettingsSyncProcessor : DbSetSyncProcessor<DisplaySettings>
{
	/// <summary>
	/// The pair acts as the key, so there is one match per customer and facility combination:
	/// customer 1 at facility 5 matches another 1/5 row but not 1/6, and if either id can be null,
	/// a null matches only another null.
	/// </summary>
	protected override ISyncEqualityComparer<DisplaySettings> EntityComparer { get; } = new EntityEqualityComparer<DisplaySettings>(
	                                                                                                                                m => new {
	                                                                                                                                     m.CustomerId,
	                                                                                                                                     m.FacilityId
	                                                                                                                                    }
	                                                                                                                               );

	public DisplaySettingsSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<DisplaySettings> DbSet => db.DisplaySettings;
}
