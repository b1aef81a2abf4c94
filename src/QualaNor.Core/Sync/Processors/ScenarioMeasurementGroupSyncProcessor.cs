/*
 * Supplies the generic DbSet sync processor with the ScenarioMeasurementGroups table from
 * CoreDbContext and a comparer for its records.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors
{
    public class ScenarioMeasurementGroupSyncProcessor : DbSetSyncProcessor<ScenarioMeasurementGroup>
    {
        public ScenarioMeasurementGroupSyncProcessor(CoreDbContext dbContext) : base(dbContext)
        {
        }

        protected override IQueryable<ScenarioMeasurementGroup> DbSet => db.ScenarioMeasurementGroups;

        /// <summary>
        /// Only ID goes into the key projection, so two rows count as the same entity when their
        /// IDs match.
        /// </summary>
        protected override ISyncEqualityComparer<ScenarioMeasurementGroup> EntityComparer { get; } =
            new EntityEqualityComparer<ScenarioMeasurementGroup>(m => new { m.ID });
    }
}
