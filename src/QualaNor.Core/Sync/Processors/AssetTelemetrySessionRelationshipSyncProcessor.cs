/*
 * Plugs the asset-to-telemetry-session link rows of the core database context into the generic
 * set-based sync processor, telling it which set to read and how to tell two link rows apart.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class AssetTelemetrySessionRelationshipSyncProcessor : DbSetSyncProcessor<AssetTelemetrySessionRelationship>
{
	/// <summary>
	/// The key is the pair of foreign keys, built as an anonymous object whose equality checks both
	/// members, so a row for asset 5 and session 9 matches another 5/9 row but not a 5/10 row.
	/// </summary>
	protected override ISyncEqualityComparer<AssetTelemetrySessionRelationship> EntityComparer { get; } = new EntityEqualityComparer<AssetTelemetrySessionRelationship>(
	                                                                                                                                                                         m => new {
	                                                                                                                                                                              m.AssetId,
	                                                                                                                                                                              m.TelemetrySessionId
	                                                                                                                                                                             }
	                                                                                                                                                                        );

	public AssetTelemetrySessionRelationshipSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<AssetTelemetrySessionRelationship> DbSet => db.AssetTelemetrySessionRelationships;
}
