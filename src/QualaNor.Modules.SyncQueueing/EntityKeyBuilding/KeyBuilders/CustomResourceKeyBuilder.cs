/*
 * Keys a custom resource by hashing only its Key property. Two resources with the same Key value
 * produce the same sync key.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Abstractions;

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders
{
    public class CustomResourceKeyBuilder : SyncEntryKeyBuilder<CustomResource>
    {
        public override byte[] GenerateKey(CoreDbContext dbContext, CustomResource entity)
        {
            return Sha256Convert(entity.Key);
        }
    }
}
