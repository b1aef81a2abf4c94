/*
 * Syncs the SimulationMeasurementConfigs table through the generic DbSet sync processor; the
 * entity type comes from the DbModels.Simulation namespace.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Simulation;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class SimulationMeasurementConfigSyncProcessor : DbSetSyncProcessor<SimulationMeasurementConfig>
{
    public SimulationMeasurementConfigSyncProcessor(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override IQueryable<SimulationMeasurementConfig> DbSet => db.SimulationMeasurementConfigs;

    /// <summary>
    /// Records pair by ID; changing this projection changes which rows sync treats as the same.
    /// </summary>
    protected override ISyncEqualityComparer<SimulationMeasurementConfig> EntityComparer { get; } =
        new EntityEqualityComparer<SimulationMeasurementConfig>(m => new { m.ID });
}
