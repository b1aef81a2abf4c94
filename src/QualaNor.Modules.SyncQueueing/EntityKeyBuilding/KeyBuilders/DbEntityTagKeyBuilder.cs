/*
 * Keys an entity tag by hashing its AssetId and TagId. The same asset and tag pair always feeds
 * the same values into the hash.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Abstractions;

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders
{
    public class DbEntityTagKeyBuilder : SyncEntryKeyBuilder<DbEntityTag>
    {
        public override byte[] GenerateKey(CoreDbContext dbContext, DbEntityTag entity)
        {
            return Sha256Convert(entity.AssetId, entity.TagId);
        }
    }
}
