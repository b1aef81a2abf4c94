/*
 * Keys a Tag by the SHA-256 hash of its value together with its deletion date, so the deletion
 * date is part of the key.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Abstractions;

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders;

public class TagKeyBuilder : SyncEntryKeyBuilder<Tag>
{

	public override byte[] GenerateKey(CoreDbContext dbContext, Tag entity) => Sha256Convert(entity.Value, entity.DateDeleted);
}
