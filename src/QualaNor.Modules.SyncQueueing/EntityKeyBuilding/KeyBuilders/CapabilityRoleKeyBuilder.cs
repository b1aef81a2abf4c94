/*
 * Builds the sync key for a capability-role link by hashing CapabilityId and RoleId. The key rests
 * on the pair alone, and the context is not read.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Abstractions;

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders
{
    public class CapabilityRoleKeyBuilder : SyncEntryKeyBuilder<CapabilityRole>
    {
        public override byte[] GenerateKey(CoreDbContext dbContext, CapabilityRole entity)
        {
            return Sha256Convert(entity.CapabilityId, entity.RoleId);
        }
    }
}
