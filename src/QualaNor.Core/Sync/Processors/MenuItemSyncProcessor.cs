/*
 * Syncs menu items through the DbSetSyncProcessor base, reading them through the context's generic
 * Set call. Items are matched by ID, and the change list is reordered before use.
 */
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using QualaNor.Modules;
using QualaNor.Observable.Models;

namespace QualaNor.Core.Sync.Processors;

public class MenuItemSyncProcessor : DbSetSyncProcessor<MenuItem>
{
    protected override ISyncEqualityComparer<MenuItem> EntityComparer { get; } = new EntityEqualityComparer<MenuItem>(m => new { m.ID });

    public MenuItemSyncProcessor(CoreDbContext dbContext)
        : base(dbContext)
    { }

    protected override IQueryable<MenuItem> DbSet => db.Set<MenuItem>();

    /// <summary>
    /// The sort key is false for GroupMenuItem entries and true for all others, and false sorts
    /// first, so group entries come before every other menu item in the query result.
    /// </summary>
    protected override IQueryable<ChangeEntry> GetNewAndModifiedQuery(Guid? syncSourceId, DateTimeOffset? from, DateTimeOffset to) => base.GetNewAndModifiedQuery(syncSourceId, from, to).OrderBy(m => !(m.Entity is GroupMenuItem));
}
