/*
 * Builds the sync key for an asset-state link by hashing AssetId and StateId. The key follows the
 * linked pair rather than any row identifier, and the context is not read.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Abstractions;

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders
{
    public class AssetStateRelationshipKeyBuilder : SyncEntryKeyBuilder<AssetStateRelationship>
    {
        public override byte[] GenerateKey(CoreDbContext dbContext, AssetStateRelationship entity)
        {
            return Sha256Convert(entity.AssetId, entity.StateId);
        }
    }
}
