/*
 * Builds the sync key for an activity-to-issue-return-prompt link by hashing its ActivityId and
 * ActivityIssueReturnPromptId. The key depends on that pair alone and does not use the database
 * context.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Abstractions;

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders
{
    public class ActivityIssueReturnPromptRelationshipKeyBuilder : SyncEntryKeyBuilder<ActivityIssueReturnPromptRelationship>
    {
        public override byte[] GenerateKey(CoreDbContext dbContext, ActivityIssueReturnPromptRelationship entity)
        {
            return Sha256Convert(entity.ActivityId, entity.ActivityIssueReturnPromptId);
        }
    }
}
