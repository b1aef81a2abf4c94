/*
 * Fallback key builder for any syncable entity that hashes only the entity's ID. The builder
 * factory hands it out when no registered builder matches a type.
 */
using Sylenix.Observable.Interfaces;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Abstractions;

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders
{
    public class DefaultSyncEntryKeyBuilder : SyncEntryKeyBuilder<ISyncableEntity>
    {
        public override byte[] GenerateKey(CoreDbContext dbContext, ISyncableEntity entity)
        {
            return Sha256Convert(entity.ID);
        }
    }
}
