/*
 * Syncs the UserMedicalFitnessCategoryRelationships table through the generic DbSet sync
 * processor, matching each link row by its pair of IDs.
 */
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class UserMedicalFitnessCategoryRelationshipSyncProcessor : DbSetSyncProcessor<DbModels.UserMedicalFitnessCategoryRelationship>
{
    public UserMedicalFitnessCategoryRelationshipSyncProcessor(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override IQueryable<DbModels.UserMedicalFitnessCategoryRelationship> DbSet => db.UserMedicalFitnessCategoryRelationships;

    /// <summary>
    /// FitnessCategoryId and UserMedicalId must both match; e.g. the same category for another
    /// UserMedicalId is a separate row.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.UserMedicalFitnessCategoryRelationship> EntityComparer { get; } =
        new EntityEqualityComparer<DbModels.UserMedicalFitnessCategoryRelationship>(m => new { m.FitnessCategoryId, m.UserMedicalId });
}
