/*
 * Syncs issue/return prompts through the DbSetSyncProcessor base, reading from the
 * IssueReturnPrompts set.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class IssueReturnPromptSyncProcessor : DbSetSyncProcessor<IssueReturnPrompt>
{
    /// <summary>
    /// Prompts are matched by Name alone, so renaming a prompt on one side stops it matching its
    /// counterpart.
    /// </summary>
    protected override ISyncEqualityComparer<IssueReturnPrompt> EntityComparer { get; } = new EntityEqualityComparer<IssueReturnPrompt>(m => new { m.Name });
    public IssueReturnPromptSyncProcessor(CoreDbContext dbContext)
        : base(dbContext)
    { }

    protected override IQueryable<IssueReturnPrompt> DbSet => db.IssueReturnPrompts;
}
