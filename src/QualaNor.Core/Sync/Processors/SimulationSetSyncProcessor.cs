/*
 * Syncs the SimulationSets table through the generic DbSet sync processor and identifies each set
 * by its ID.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors
{
    public class SimulationSetSyncProcessor : DbSetSyncProcessor<SimulationSet>
    {
        public SimulationSetSyncProcessor(CoreDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Read from the base's db context on every access, since the property is
        /// expression-bodied.
        /// </summary>
        protected override IQueryable<SimulationSet> DbSet => db.SimulationSets;

        protected override ISyncEqualityComparer<SimulationSet> EntityComparer { get; } =
            new EntityEqualityComparer<SimulationSet>(m => new { m.ID });
    }
}
