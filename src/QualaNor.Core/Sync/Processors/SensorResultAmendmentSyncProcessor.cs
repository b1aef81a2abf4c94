/*
 * Syncs the SensorResultAmendments table through the generic DbSet sync processor, with
 * CoreDbContext passed to the base and records keyed by ID.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors
{
    public class SensorResultAmendmentSyncProcessor : DbSetSyncProcessor<SensorResultAmendment>
    {
        public SensorResultAmendmentSyncProcessor(CoreDbContext dbContext) : base(dbContext)
        {
        }

        protected override IQueryable<SensorResultAmendment> DbSet => db.SensorResultAmendments;

        /// <summary>
        /// Single-member anonymous key: matching depends on ID only.
        /// </summary>
        protected override ISyncEqualityComparer<SensorResultAmendment> EntityComparer { get; } =
            new EntityEqualityComparer<SensorResultAmendment>(m => new { m.ID });
    }
}
