/*
 * Syncs the rows that tie activities to qualification types through the DbSet-based processor. It
 * reads them from ActivityQualificationTypes and identifies each row by its activity and
 * qualification type ids.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using System.Linq;

namespace QualaNor.Core.Sync.Processors
{
    public class ActivityQualificationTypeSyncProcessor : DbSetSyncProcessor<ActivityQualificationType>
    {
        /// <summary>
        /// Equality needs ActivityId and QualificationTypeId both to match, so each combination
        /// counts as one entity regardless of row ID.
        /// </summary>
        protected override ISyncEqualityComparer<ActivityQualificationType> EntityComparer { get; } 
            = new EntityEqualityComparer<ActivityQualificationType>(m => new { m.ActivityId, m.QualificationTypeId });

        public ActivityQualificationTypeSyncProcessor(CoreDbContext dbContext)
            : base(dbContext)
        { }

        protected override IQueryable<ActivityQualificationType> DbSet => db.ActivityQualificationTypes;
    }
}
