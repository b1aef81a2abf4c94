/*
 * Points the DoNothingSyncProcessor base at the Modules set, supplying only the query source for
 * module rows.
 */
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Processors.Abstractions;
using QualaNor.Modules;
using System.Linq;

namespace QualaNor.Core.Sync.Processors;

public class ModuleSyncProcessor : DoNothingSyncProcessor<Modules.Module>
{
    public ModuleSyncProcessor(CoreDbContext dbContext)
        : base(dbContext)
    { }

    protected override IQueryable<Modules.Module> DbSet => db.Modules;
}
