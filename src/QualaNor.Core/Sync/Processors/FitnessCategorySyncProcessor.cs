/*
 * Syncs fitness categories through the DbSetSyncProcessor base, reading from the FitnessCategories
 * set.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class FitnessCategorySyncProcessor : DbSetSyncProcessor<FitnessCategory>
{
    /// <summary>
    /// Categories are matched on Code only, so the ID and other fields do not decide a match.
    /// </summary>
    protected override ISyncEqualityComparer<FitnessCategory> EntityComparer { get; } = new EntityEqualityComparer<FitnessCategory>(m => new { m.Code });

    public FitnessCategorySyncProcessor(CoreDbContext dbContext)
        : base(dbContext)
    { }

    protected override IQueryable<FitnessCategory> DbSet => db.FitnessCategories;
}
