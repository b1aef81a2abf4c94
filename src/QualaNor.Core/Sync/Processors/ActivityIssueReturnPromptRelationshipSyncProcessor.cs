/*
 * Syncs the link rows between activities and issue-return prompts through the DbSet-based
 * processor. It reads them from ActivityIssueReturnPromptRelationships and identifies each link by
 * the pair of ids it connects.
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
    public class ActivityIssueReturnPromptRelationshipSyncProcessor : DbSetSyncProcessor<ActivityIssueReturnPromptRelationship>
    {
        /// <summary>
        /// Both ids must match for two links to compare equal, so the same prompt linked to two
        /// activities gives two distinct entities.
        /// </summary>
        protected override ISyncEqualityComparer<ActivityIssueReturnPromptRelationship> EntityComparer { get; }
            = new EntityEqualityComparer<ActivityIssueReturnPromptRelationship>(m => new { m.ActivityId, m.ActivityIssueReturnPromptId });

        public ActivityIssueReturnPromptRelationshipSyncProcessor(CoreDbContext dbContext)
            : base(dbContext)
        { }

        protected override IQueryable<ActivityIssueReturnPromptRelationship> DbSet => db.ActivityIssueReturnPromptRelationships;
    }
}
