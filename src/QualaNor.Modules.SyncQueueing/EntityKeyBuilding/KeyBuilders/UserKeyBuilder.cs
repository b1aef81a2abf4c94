/*
 * Keys a User by the SHA-256 hash of the email address, or of the ID when the email is null; it
 * calls HashConverter directly, without SkipFileInfo.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.DataIntegration.Converters;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Abstractions;

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders;

public class UserKeyBuilder : SyncEntryKeyBuilder<User>
{

	public override byte[] GenerateKey(CoreDbContext dbContext, User entity) => HashConverter.Sha256Convert(entity.EmailAddress ?? (object)entity.ID);
}
