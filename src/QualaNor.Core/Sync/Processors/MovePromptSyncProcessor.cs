/*
 * Syncs move prompts through the DbSetSyncProcessor base, reading from the MovePrompts set.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.MovePrompts.Abstractions;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class MovePromptSyncProcessor : DbSetSyncProcessor<MovePrompt>
{
    /// <summary>
    /// Prompts match on Name, IsPerInstrument and BatchMoveChecklistId together, so the same name
    /// in another checklist is a separate prompt.
    /// </summary>
    protected override ISyncEqualityComparer<MovePrompt> EntityComparer { get; } = new EntityEqualityComparer<MovePrompt>(m => new { m.Name, m.IsPerInstrument, m.BatchMoveChecklistId });

    public MovePromptSyncProcessor(CoreDbContext dbContext)
        : base(dbContext)
    { }

    protected override IQueryable<MovePrompt> DbSet => db.MovePrompts;
}
