/*
 * Plugs the ScenarioPointPositionMeasurmentGroupValues table of CoreDbContext into the generic
 * DbSet sync processor, together with the comparer that pairs its records.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors
{
    public class ScenarioPointPositionMeasurmentGroupValueSyncProcessor : DbSetSyncProcessor<ScenarioPointPositionMeasurmentGroupValue>
    {
        public ScenarioPointPositionMeasurmentGroupValueSyncProcessor(CoreDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Expression-bodied, so it is read from the base class's db context each time it is
        /// accessed.
        /// </summary>
        protected override IQueryable<ScenarioPointPositionMeasurmentGroupValue> DbSet => db.ScenarioPointPositionMeasurmentGroupValues;

        protected override ISyncEqualityComparer<ScenarioPointPositionMeasurmentGroupValue> EntityComparer { get; } =
            new EntityEqualityComparer<ScenarioPointPositionMeasurmentGroupValue>(m => new { m.ID });
    }
}
