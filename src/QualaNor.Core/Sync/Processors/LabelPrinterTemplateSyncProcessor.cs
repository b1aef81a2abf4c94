/*
 * Points the DoNothingSyncProcessor base at the LabelPrinterTemplates set; this processor defines
 * no comparer or conflict handling.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions;
using System.Linq;

namespace QualaNor.Core.Sync.Processors;

public class LabelPrinterTemplateSyncProcessor : DoNothingSyncProcessor<LabelPrinterTemplate>
{
    public LabelPrinterTemplateSyncProcessor(CoreDbContext dbContext)
        : base(dbContext)
    { }

    protected override IQueryable<LabelPrinterTemplate> DbSet => db.LabelPrinterTemplates;
}
