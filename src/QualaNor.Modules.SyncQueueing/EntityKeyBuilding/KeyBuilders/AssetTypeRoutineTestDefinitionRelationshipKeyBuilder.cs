/*
 * Builds the sync key for an asset-type-routine-test-definition link by hashing AssetTypeId and
 * RoutineTestDefinitionId. The key is fixed by that pair, and the database context goes unused.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Abstractions;

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders
{
    public class AssetTypeRoutineTestDefinitionRelationshipKeyBuilder : SyncEntryKeyBuilder<AssetTypeRoutineTestDefinitionRelationship>
    {
        public override byte[] GenerateKey(CoreDbContext dbContext, AssetTypeRoutineTestDefinitionRelationship entity)
        {
            return Sha256Convert(entity.AssetTypeId, entity.RoutineTestDefinitionId);
        }
    }
}
