/*
 * Syncs instrument move records through the DbSetSyncProcessor base, reading from the
 * InstrumentMoveRecords set.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using System.Linq;

namespace QualaNor.Core.Sync.Processors;

public class InstrumentMoveRecordSyncProcessor : DbSetSyncProcessor<InstrumentMoveRecord>
{
    /// <summary>
    /// The key is the AssetId and BatchMoveRecordId pair, so one asset within one batch move counts
    /// as a single record on both sides.
    /// </summary>
    protected override ISyncEqualityComparer<InstrumentMoveRecord> EntityComparer { get; } = new EntityEqualityComparer<InstrumentMoveRecord>(m => new { m.AssetId, m.BatchMoveRecordId });

    public InstrumentMoveRecordSyncProcessor(CoreDbContext dbContext)
        : base(dbContext)
    { }

    protected override IQueryable<InstrumentMoveRecord> DbSet => db.InstrumentMoveRecords;
}
