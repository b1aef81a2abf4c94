/*
 * Builds the sync key for an asset-telemetry-session link by hashing AssetId and
 * TelemetrySessionId. The key comes from that pair alone, and the database context is not
 * consulted.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Abstractions;

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders
{
    public class AssetTelemetrySessionRelationshipKeyBuilder : SyncEntryKeyBuilder<AssetTelemetrySessionRelationship>
    {
        public override byte[] GenerateKey(CoreDbContext dbContext, AssetTelemetrySessionRelationship entity)
        {
            return Sha256Convert(entity.AssetId, entity.TelemetrySessionId);
        }
    }
}
