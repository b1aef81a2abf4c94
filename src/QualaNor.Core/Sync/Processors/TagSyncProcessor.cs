/*
 * Syncs the Tags table through the generic DbSet sync processor, identifying tags by their Value.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class TagSyncProcessor : DbSetSyncProcessor<Tag>
{
    public TagSyncProcessor(CoreDbContext dbContext) : base(dbContext)
    {
    }

    protected override IQueryable<Tag> DbSet => db.Tags;

    /// <summary>
    /// Tags with equal Value are one record to the comparer.
    /// </summary>
    protected override ISyncEqualityComparer<Tag> EntityComparer { get; } =
        new EntityEqualityComparer<Tag>(m => new { m.Value });
}
