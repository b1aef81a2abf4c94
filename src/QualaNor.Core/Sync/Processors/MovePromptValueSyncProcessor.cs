/*
 * Syncs move prompt values through the DbSetSyncProcessor base, reading from the MovePromptValues
 * set.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.MovePrompts.Abstractions;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using System.Linq;

namespace QualaNor.Core.Sync.Processors
{
    public class MovePromptValueSyncProcessor : DbSetSyncProcessor<MovePromptValue>
    {
        /// <summary>
        /// A value is identified by its batch move record, move record and prompt together, giving
        /// at most one matched value per prompt within each record pairing.
        /// </summary>
        protected override ISyncEqualityComparer<MovePromptValue> EntityComparer { get; } = new EntityEqualityComparer<MovePromptValue>(m => new { m.BatchMoveRecordId, m.MoveRecordId, m.MovePromptId });

        public MovePromptValueSyncProcessor(CoreDbContext dbContext)
            : base(dbContext)
        { }

        protected override IQueryable<MovePromptValue> DbSet => db.MovePromptValues;
    }
}
