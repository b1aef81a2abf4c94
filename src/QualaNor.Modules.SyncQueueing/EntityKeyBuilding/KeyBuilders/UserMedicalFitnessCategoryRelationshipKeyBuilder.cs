/*
 * Keys a user-medical-to-fitness-category link by hashing its user medical ID and fitness category
 * ID, so the same pair always gives the same key.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Abstractions;

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders;

public class UserMedicalFitnessCategoryRelationshipKeyBuilder : SyncEntryKeyBuilder<UserMedicalFitnessCategoryRelationship>
{

	public override byte[] GenerateKey(CoreDbContext dbContext, UserMedicalFitnessCategoryRelationship entity) => Sha256Convert(entity.UserMedicalId, entity.FitnessCategoryId);
}
