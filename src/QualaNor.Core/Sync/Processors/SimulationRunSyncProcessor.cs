/*
 * Hands the SimulationRuns table to the do-nothing sync processor base; only the source query is
 * supplied, with no matching key.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions;

namespace QualaNor.Core.Sync.Processors
{
    public class SimulationRunSyncProcessor : DoNothingSyncProcessor<SimulationRun>
    {
        public SimulationRunSyncProcessor(CoreDbContext dbContext) : base(dbContext)
        {
        }

        protected override IQueryable<SimulationRun> DbSet => db.SimulationRuns;
    }
}
