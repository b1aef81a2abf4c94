/*
 * Syncs color band configurations through the generic set-based processor, matching rows by
 * configuration name.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class ColorBandConfigurationSyncProcessor : DbSetSyncProcessor<ColorBandConfiguration>
{
	/// <summary>
	/// Only the name forms the key, so two configurations sharing a name give equal keys and cannot
	/// be told apart, and a difference in any other field does not stop a match.
	/// </summary>
	protected override ISyncEqualityComparer<ColorBandConfiguration> EntityComparer { get; } = new EntityEqualityComparer<ColorBandConfiguration>(
	                                                                                                                                              m => new { m.Name }
	                                                                                                                                             );

	public ColorBandConfigurationSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<ColorBandConfiguration> DbSet => db.ColorBandConfigurations;
}
