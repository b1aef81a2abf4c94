/*
 * Syncs move operation rules through the DbSetSyncProcessor base, reading from the
 * MoveOperationRules set.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class MoveOperationRuleSyncProcessor : DbSetSyncProcessor<MoveOperationRule>
{
    /// <summary>
    /// A rule matches only when its Name, MoveType and AssetTypeId all agree, so the same name can
    /// exist per move and asset type.
    /// </summary>
    protected override ISyncEqualityComparer<MoveOperationRule> EntityComparer { get; } = new EntityEqualityComparer<MoveOperationRule>(m => new { m.Name, m.MoveType, m.AssetTypeId });

    public MoveOperationRuleSyncProcessor(CoreDbContext dbContext) : base(dbContext)
    { }

    protected override IQueryable<MoveOperationRule> DbSet => db.MoveOperationRules;
}
