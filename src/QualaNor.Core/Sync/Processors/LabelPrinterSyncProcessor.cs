/*
 * Points the DoNothingSyncProcessor base at the LabelPrinters set and adds no sync rules of its
 * own.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions;

namespace QualaNor.Core.Sync.Processors;

public class LabelPrinterSyncProcessor : DoNothingSyncProcessor<LabelPrinter>
{
    public LabelPrinterSyncProcessor(CoreDbContext dbContext)
        : base(dbContext)
    { }

    protected override IQueryable<LabelPrinter> DbSet => db.LabelPrinters;
}
