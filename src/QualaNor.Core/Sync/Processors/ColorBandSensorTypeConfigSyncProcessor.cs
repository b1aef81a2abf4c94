/*
 * Syncs color band sensor type config rows through the generic set-based processor, matching rows
 * by their ID.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class ColorBandSensorTypeConfigSyncProcessor : DbSetSyncProcessor<ColorBandSensorTypeConfig>
{
	/// <summary>
	/// Keying on ID alone means a row matches only the row with the same identifier, and two rows
	/// with identical contents but different IDs stay distinct keys.
	/// </summary>
	protected override ISyncEqualityComparer<ColorBandSensorTypeConfig> EntityComparer { get; } = new EntityEqualityComparer<ColorBandSensorTypeConfig>(
	                                                                                                                                                   m => new { m.ID }
	                                                                                                                                                  );

	public ColorBandSensorTypeConfigSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<ColorBandSensorTypeConfig> DbSet => db.ColorBandSensorTypeConfigs;
}
