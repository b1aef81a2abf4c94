/*
 * Syncs the TelemetrySessions table through the generic DbSet sync processor, keyed by ID.
 */
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

/// <summary>
/// The type is written DbModels.TelemetrySession because this file imports no DbModels namespace;
/// the qualifier resolves from the enclosing QualaNor.Core namespace.
/// </summary>
public class TelemetrySessionSyncProcessor : DbSetSyncProcessor<DbModels.TelemetrySession>
{
    public TelemetrySessionSyncProcessor(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override IQueryable<DbModels.TelemetrySession> DbSet => db.TelemetrySessions;

    protected override ISyncEqualityComparer<DbModels.TelemetrySession> EntityComparer { get; } =
        new EntityEqualityComparer<DbModels.TelemetrySession>(m => new { m.ID });
}
