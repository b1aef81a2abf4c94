/*
 * Syncs the UserQualifications table through the generic DbSet sync processor with a key of
 * UserId, TypeId and DateQualified.
 */
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class UserQualificationSyncProcessor : DbSetSyncProcessor<DbModels.UserQualification>
{
    public UserQualificationSyncProcessor(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override IQueryable<DbModels.UserQualification> DbSet => db.UserQualifications;

    /// <summary>
    /// The same user and type qualified on another DateQualified counts as a separate record.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.UserQualification> EntityComparer { get; } =
        new EntityEqualityComparer<DbModels.UserQualification>(m => new { m.UserId, m.TypeId, m.DateQualified });
}
