/*
 * Keys an asset by hashing its type, unique code, serial number and disable date through the
 * shared HashConverter. Disabling an asset therefore changes its key.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Abstractions;
using QualaNor.DataIntegration.Converters;

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders
{
	public class AssetKeyBuilder : SyncEntryKeyBuilder<Asset>
	{
		public override byte[] GenerateKey(CoreDbContext dbContext, Asset entity)
		{
            return HashConverter.Sha256Convert(entity.AssetTypeId,entity.UniqueCode,entity.SerialNo,entity.DateDisabled);
		}
	}
}
