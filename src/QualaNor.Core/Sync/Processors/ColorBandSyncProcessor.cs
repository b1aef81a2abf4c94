/*
 * Syncs color bands through the generic set-based processor, matching each band by its ID.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class ColorBandSyncProcessor : DbSetSyncProcessor<ColorBand>
{
	/// <summary>
	/// Bands are keyed by ID rather than by any content field, so ID equality alone decides a
	/// match.
	/// </summary>
	protected override ISyncEqualityComparer<ColorBand> EntityComparer { get; } = new EntityEqualityComparer<ColorBand>(
	                                                                                                                   m => new { m.ID }
	                                                                                                                  );

	public ColorBandSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<ColorBand> DbSet => db.ColorBands;
}
