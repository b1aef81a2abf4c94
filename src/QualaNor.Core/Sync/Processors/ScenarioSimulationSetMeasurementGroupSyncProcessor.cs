/*
 * Connects the ScenarioSimulationSetMeasurementGroups table to the generic DbSet sync processor,
 * which receives the CoreDbContext through the constructor and reads it as db.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors
{
    public class ScenarioSimulationSetMeasurementGroupSyncProcessor : DbSetSyncProcessor<ScenarioSimulationSetMeasurementGroup>
    {
        public ScenarioSimulationSetMeasurementGroupSyncProcessor(CoreDbContext dbContext) : base(dbContext)
        {
        }

        protected override IQueryable<ScenarioSimulationSetMeasurementGroup> DbSet => db.ScenarioSimulationSetMeasurementGroups;

        /// <summary>
        /// The key projection holds only ID, so no other column decides whether two records match.
        /// </summary>
        protected override ISyncEqualityComparer<ScenarioSimulationSetMeasurementGroup> EntityComparer { get; } =
            new EntityEqualityComparer<ScenarioSimulationSetMeasurementGroup>(m => new { m.ID });
    }
}
