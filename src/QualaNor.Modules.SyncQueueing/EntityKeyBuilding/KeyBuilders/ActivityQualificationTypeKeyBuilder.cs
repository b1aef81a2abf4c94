/*
 * Builds the sync key for an activity-qualification-type link by hashing ActivityId and
 * QualificationTypeId. Two rows holding the same pair get the same key, and the context goes
 * unused.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Abstractions;

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders
{
    public class ActivityQualificationTypeKeyBuilder : SyncEntryKeyBuilder<ActivityQualificationType>
    {
        public override byte[] GenerateKey(CoreDbContext dbContext, ActivityQualificationType entity)
        {
            return Sha256Convert(entity.ActivityId, entity.QualificationTypeId);
        }
    }
}
