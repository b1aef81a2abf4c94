/*
 * Syncs activities through the DbSet-based processor, matching them by code and asset type, and by
 * name only when no code is set.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using System.Linq;

namespace QualaNor.Core.Sync.Processors
{
    public class ActivitySyncProcessor : DbSetSyncProcessor<Activity>
    {
        /// <summary>
        /// Name takes part only when ActivityCode is null or empty. Two uncoded activities named
        /// "Drill" with the same AssetTypeId compare equal; coded activities "A1" with different
        /// names also compare equal, because the name slot becomes null.
        /// </summary>
        protected override ISyncEqualityComparer<Activity> EntityComparer { get; }
            = new EntityEqualityComparer<Activity>(m => new { ActivityNameOrNull = string.IsNullOrEmpty(m.ActivityCode) ? m.Name : null, m.ActivityCode, m.AssetTypeId });
        
        public ActivitySyncProcessor(CoreDbContext dbContext)
            : base(dbContext)
        { }

        protected override IQueryable<Activity> DbSet => db.Activities;
    }
}
