/*
 * Syncs facilities through the ScopeSyncProcessor base rather than the plain DbSet base used by
 * most processors here. It reads rows from the Facilities set.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using System.Linq;

namespace QualaNor.Core.Sync.Processors
{
    public class FacilitySyncProcessor : ScopeSyncProcessor<Facility>
    {
        /// <summary>
        /// A facility is matched by its Name together with its CustomerId, so equal names under
        /// different customers stay separate.
        /// </summary>
        protected override ISyncEqualityComparer<Facility> EntityComparer { get; } = new EntityEqualityComparer<Facility>(m => new { m.Name, m.CustomerId });


        public FacilitySyncProcessor(CoreDbContext dbContext)
            : base(dbContext)
        { }


        protected override IQueryable<Facility> DbSet => db.Facilities;
    }
}
