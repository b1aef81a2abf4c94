/*
 * Syncs the SimulationSensorConfigurations table through the generic DbSet sync processor, passing
 * the CoreDbContext to the base, which exposes it as db.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Simulation;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors
{
    public class SimulationSensorConfigurationSyncProcessor : DbSetSyncProcessor<SimulationSensorConfiguration>
    {
        public SimulationSensorConfigurationSyncProcessor(CoreDbContext dbContext) : base(dbContext)
        {
        }

        protected override IQueryable<SimulationSensorConfiguration> DbSet => db.SimulationSensorConfigurations;

        /// <summary>
        /// The comparer keys on ID alone and is built once per processor instance.
        /// </summary>
        protected override ISyncEqualityComparer<SimulationSensorConfiguration> EntityComparer { get; } =
            new EntityEqualityComparer<SimulationSensorConfiguration>(m => new { m.ID });
    }
}
