/*
 * Syncs the UserMedicals table through the generic DbSet sync processor, keyed by ID; DbModels
 * resolves through the enclosing QualaNor.Core namespace.
 */
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class UserMedicalSyncProcessor : DbSetSyncProcessor<DbModels.UserMedical>
{
    public UserMedicalSyncProcessor(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override IQueryable<DbModels.UserMedical> DbSet => db.UserMedicals;

    /// <summary>
    /// Records pair by ID alone.
    /// </summary>
    protected override ISyncEqualityComparer<DbModels.UserMedical> EntityComparer { get; } =
        new EntityEqualityComparer<DbModels.UserMedical>(m => new { m.ID });
}
