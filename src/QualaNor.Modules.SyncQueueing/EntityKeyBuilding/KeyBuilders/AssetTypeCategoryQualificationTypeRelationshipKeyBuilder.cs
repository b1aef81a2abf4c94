/*
 * Builds the sync key for an asset-type-category-qualification-type link by hashing
 * AssetTypeCategoryId and QualificationTypeId. The key is independent of the row's own identifier,
 * and the context goes unused.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Abstractions;

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders
{
    public class AssetTypeCategoryQualificationTypeRelationshipKeyBuilder : SyncEntryKeyBuilder<AssetTypeCategoryQualificationTypeRelationship>
    {
        public override byte[] GenerateKey(CoreDbContext dbContext, AssetTypeCategoryQualificationTypeRelationship entity)
        {
            return Sha256Convert(entity.AssetTypeCategoryId, entity.QualificationTypeId);
        }
    }
}
